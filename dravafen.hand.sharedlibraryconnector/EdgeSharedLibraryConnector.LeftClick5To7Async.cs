/*
 * Adds three private async wrappers to the connector, each awaiting one call on the library
 * instance with a null argument and returning its result unchanged as an object.
 */
using EdgeJs;
using dravafen.hand.interfaces;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        /// <summary>
        /// Nothing here catches errors, so any exception from the awaited call reaches the caller.
        /// </summary>
        private async Task<object> GetMouseSensorForLeftClick5Async()
        {
            return await this.libInstance.getMouseSensorForLeftClick5(null);
        }

        private async Task<object> GetMouseSensorForLeftClick6Async()
        {
            return await this.libInstance.getMouseSensorForLeftClick6(null);
        }

        private async Task<object> GetMouseSensorForLeftClick7Async()
        {
            return await this.libInstance.getMouseSensorForLeftClick7(null);
        }
    }
}
