/*
 * Carries up to two integers, Value and Value2; any field left unset stays zero.
 */
using System;

namespace dravafen.hand.interfaces.eventargs
{
    public class IntEventArgs : EventArgs
    {
        public int Value { get; set; }
        public int Value2 { get; set; }
    }
}
