/*
 * Forwards the getSensorSelect6, 7 and 8 requests to the matching methods on libInstance, awaiting
 * each call and returning its result as an object.
 */
using System;
using System.Dynamic;
using System.Threading.Tasks;
using dravafen.hand.firmware;

using EdgeJs;
using log4net;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : dravafen.hand.interfaces.ISharedLibraryInterface
    {
        /// <summary>
        /// Passes null as the only argument and returns the awaited value to the caller unchanged.
        /// </summary>
        async Task<object> getSensorSelect6(int bId)
        {
            return await libInstance.getSensorSelect6(null);
        }

        async Task<object> getSensorSelect7(int bId)
        {
            return await libInstance.getSensorSelect7(null);
        }

        async Task<object> getSensorSelect8(int bId)
        {
            return await libInstance.getSensorSelect8(null);
        }
    }
}
