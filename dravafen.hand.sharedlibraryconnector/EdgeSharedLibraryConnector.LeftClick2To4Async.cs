/*
 * Wraps libInstance calls for the left click 2, 3 and 4 mouse sensors; each is awaited with null
 * input and its result is returned untyped as object.
 */
using System;
using System.Threading.Tasks;
using EdgeJs;
using dravafen.hand.interfaces;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        private async Task<object> GetMouseSensorForLeftClick2Async()
        {
            // Null is the only argument, so the call gets no input; any exception from the call
            // comes back through the awaited task to the caller.
            return await libInstance.getMouseSensorForLeftClick2(null);
        }

        private async Task<object> GetMouseSensorForLeftClick3Async()
        {
            return await libInstance.getMouseSensorForLeftClick3(null);
        }

        private async Task<object> GetMouseSensorForLeftClick4Async()
        {
            return await libInstance.getMouseSensorForLeftClick4(null);
        }
    }
}
