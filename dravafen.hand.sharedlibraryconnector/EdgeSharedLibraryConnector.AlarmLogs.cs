/*
 * Exposes three alarm-log reads on the connector; each forwards a call with a null argument to
 * libInstance, awaits it and returns the result as a string.
 */
using System;
using System.Collections.Concurrent;
using EdgeJs;
using log4net;
using dravafen.hand.interfaces;
using System.Runtime.CompilerServices;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        public async System.Threading.Tasks.Task<string> getAlarmLog2()
        {
            // Whatever object the awaited call yields is turned into text by ToString, so callers
            // receive only its string form; the two methods below follow the same pattern.
            return (await libInstance.getAlarmLog2(null)).ToString();
        }

        public async System.Threading.Tasks.Task<string> getAlarmLog3()
        {
            return (await libInstance.getAlarmLog3(null)).ToString();
        }

        public async System.Threading.Tasks.Task<string> getAlarmLog4()
        {
            return (await libInstance.getAlarmLog4(null)).ToString();
        }
    }
}
