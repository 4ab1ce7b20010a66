/*
 * Three private async getters each pass null as the only argument to a method on the shared
 * libInstance and return its awaited result as an untyped object.
 */
using System;
using EdgeJs;
using dravafen.hand.interfaces;
using System.Threading.Tasks;
using log4net;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        private async Task<object> GetCloseSmoothing()
        {
            return await libInstance.getCloseSmoothing(null);
        }

        private async Task<object> GetOpenSmoothing()
        {
            return await libInstance.getOpenSmoothing(null);
        }
        /// <summary>
        /// Like the smoothing getters, this applies no conversion, so callers must cast the
        /// returned object themselves.
        /// </summary>
        private async Task<object> GetBatteryExhaustedThreshold()
        {
            return await libInstance.getBatteryExhaustedThreshold(null);
        }
    }
}
