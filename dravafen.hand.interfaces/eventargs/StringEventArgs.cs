/*
 * Carries a single string Value for events such as UpgradeMessage and UpgradeFinished.
 */
using System;

namespace dravafen.hand.interfaces.eventargs
{
    public class StringEventArgs : EventArgs
    {
        public string Value { get; set; }
    }
}
