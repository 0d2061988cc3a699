/*
 * Declares the disconnect event a draggable view raises, carrying OnDragViewDisconnectArgs.
 */
using CynoNo.AndroidPlot.Events;
using System;

namespace CynoNo.AndroidPlot.Abstraction
{
    public interface IDragView
    {
        event EventHandler<OnDragViewDisconnectArgs> DragViewDisconnectEvent;

    }
}
