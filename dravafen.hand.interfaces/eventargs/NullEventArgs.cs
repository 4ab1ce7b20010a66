/*
 * Empty event argument, used by events that signal only that something happened.
 */
using System;

namespace dravafen.hand.interfaces.eventargs
{
    public class NullEventArgs : EventArgs
    {
    }
}
