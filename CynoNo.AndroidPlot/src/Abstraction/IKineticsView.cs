/*
 * Declares three redraw entry points: new data, a pivot-only update, or everything.
 */
using System.Collections.Generic;

namespace CynoNo.AndroidPlot.Abstraction
{
    public interface IKineticsView
    {
       void InvalidateData(List<float> data);
       void InvalidateDataOnly(float currentPivot);
       void InvalidateAll();
    }
}
