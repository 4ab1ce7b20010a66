/*
 * Pairs an integer Id with a string Value, the payload EditedCustomGripName delivers.
 */
using System;

namespace dravafen.hand.interfaces.eventargs
{
    public class IntStringEventArgs : EventArgs
    {
        public int Id { get; set; }
        public string Value { get; set; }
    }
}
