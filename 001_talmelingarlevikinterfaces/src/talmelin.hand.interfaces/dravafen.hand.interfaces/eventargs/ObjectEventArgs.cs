using System;

namespace dravafen.hand.interfaces.eventargs
{
    public class ObjectEventArgs : EventArgs
    {
        public object Value { get; set; }
    }
}
