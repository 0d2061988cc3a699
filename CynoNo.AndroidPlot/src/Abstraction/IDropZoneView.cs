/*
 * Declares the four events a drop-zone view raises: drops, touch-ups, transforms and drags, each
 * with its own argument type.
 */
using CynoNo.AndroidPlot.Events;
using System;

namespace CynoNo.AndroidPlot.Abstraction
{
    public interface IDropZoneView
    {
        event EventHandler<OnViewDropEventArgs> ViewDropEvent;

        event EventHandler<OnTouchUpEventArgs> TouchUpEvent;

        event EventHandler<OnViewTransformEventArgs> ViewTransformEvent;

        event EventHandler<OnViewDragEventArgs> ViewDragEvent;

    }
}
