/*
 * Exposes three sensor queries as awaitable calls, each forwarding to the same-named function on
 * libInstance with a null argument and returning its result untyped.
 */
using System;
using System.Threading.Tasks;

using EdgeJs;

using dravafen.hand.interfaces;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        public async Task<object> getSensorCount()
        {
            // No input is supplied, and the result stays typed as object, so callers must cast it.
            return await libInstance.getSensorCount(null);
        }

        public async Task<object> getOneSensorMode()
        {
            return await libInstance.getOneSensorMode(null);
        }

        public async Task<object> getOneSensorRegripTimer()
        {
            return await libInstance.getOneSensorRegripTimer(null);
        }
    }
}
