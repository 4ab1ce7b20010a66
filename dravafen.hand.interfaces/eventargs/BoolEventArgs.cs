/*
 * Event argument carrying a single boolean Value to its subscribers.
 */
using System;

namespace dravafen.hand.interfaces.eventargs
{
    public class BoolEventArgs : EventArgs
    {
        public bool Value { get; set; }
    }
}
