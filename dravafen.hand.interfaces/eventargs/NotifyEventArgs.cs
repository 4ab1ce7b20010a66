/*
 * Carries three strings named like RaiseNotification's parameters, for NotifyRaised subscribers.
 */
using System;

namespace dravafen.hand.interfaces.eventargs
{
    public class NotifyEventArgs : EventArgs
    {
        public string TitleResource { get; set; }
        public string MessageResource { get; set; }
        public string ButtonTextResource { get; set; }
    }
}
