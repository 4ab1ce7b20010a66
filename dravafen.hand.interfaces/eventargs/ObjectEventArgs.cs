/*
 * Carries one dynamic Value, so member access is bound at runtime and errors appear then.
 */
using System;

namespace dravafen.hand.interfaces.eventargs
{
    public class ObjectEventArgs : EventArgs
    {
        public dynamic Value { get; set; }
    }
}
