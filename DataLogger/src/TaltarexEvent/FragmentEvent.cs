/*
 * Defines three event payloads for fragment navigation: two hand over an IMajorFragment to show or
 * hide, and one names the source and destination fragments by tag for a switch.
 */
using System;
using DataLogger.TaltarexInterface;
using DataLogger.TaltarexGlobal;

namespace DataLogger.TaltarexEvent
{
    public class OnHideFragmentEventArgs : EventArgs
    {
        IMajorFragment currentFragment;

        public OnHideFragmentEventArgs(IMajorFragment frag)
        {
            currentFragment = frag;
        }

        public IMajorFragment HideMajorFragment
        {
            get { return currentFragment; }
        }
    }

    public class OnShowFragmentEventArgs : EventArgs
    {
        IMajorFragment currentFragment;

        public OnShowFragmentEventArgs(IMajorFragment frag)
        {
            currentFragment = frag;
        }

        public IMajorFragment ShowMajorFragment
        {
            get { return currentFragment; }
        }
    }

    public class OnSwitchFragmentEventArgs : EventArgs
    {
        string destinationTag, sourceTag;

        /// <summary>
        /// Arguments come source first, then destination; workout_fragment, for example, passes its
        /// own Tag and the homepage tag to go back home.
        /// </summary>
        public OnSwitchFragmentEventArgs(string source, string dest)
        {
            sourceTag = source;
            destinationTag = dest;
        }

        public string SourceFragmentTag
        {
            get { return sourceTag; }
        }

        public string DestinationFragmentTag
        {
            get { return destinationTag; }
        }
    }
}
