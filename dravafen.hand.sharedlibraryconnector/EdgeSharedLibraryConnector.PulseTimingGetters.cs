/*
 * Exposes three pulse-timing getters, each a thin async pass-through to the matching call on
 * libInstance.
 */
using EdgeJs;
using dravafen.hand.interfaces;
using System;
using System.Management;
using System.Net.Sockets;
using System.Threading.Tasks;
using log4net;
using log4net.Core;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {

        public async Task<object> getHoldOpenPeriod()
        {
            // Each getter passes null as the only argument and returns the awaited result as
            // object, so callers must cast or inspect it themselves.
            return await libInstance.getHoldOpenPeriod(null);
        }

        public async Task<object> getDoublePulsePeriod()
        {
            return await libInstance.getDoublePulsePeriod(null);
        }

        public async Task<object> getLongCoContraction()
        {
            return await libInstance.getLongCoContraction(null);
        }
    }
}
