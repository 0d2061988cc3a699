/*
 * Contract for main fragments: they raise switch, show and hide events, redraw from transform
 * results, run a self check and expose an identifying tag.
 */
using System;
using DataLogger.TaltarexEvent;
using SolmeLix.Transforms;

namespace DataLogger.TaltarexInterface
{
    public interface IMajorFragment
    {
        event EventHandler<OnSwitchFragmentEventArgs> SwitchFragment;
        event EventHandler<OnShowFragmentEventArgs> ShowFragment;
        event EventHandler<OnHideFragmentEventArgs> HideFragment;

        void InvalidateFragment(TransformData[] data);

        void SelfCheck();

        string MajorFragmentTag { get; }
    }
}
