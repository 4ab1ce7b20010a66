/*
 * Each getter forwards a call with a null argument to the shared library instance and returns its
 * awaited dynamic result.
 */
using System;
using System.Threading.Tasks;
using EdgeJs;
using log4net;
using log4net.Config;
using dravafen.hand.interfaces;
using dravafen.hand.firmware;

namespace dravafen.hand.sharedlibraryconnector
{
    /// <summary>
    /// MESSAGES TO SHARED LIBRARY
    /// </summary>
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        public async Task<dynamic> getGlobalEMGTriggerAsync()
        {
            // The result is dynamic, so its shape is whatever the shared library returns; nothing
            // here checks it.
            return await libInstance.getGlobalEMGTrigger(null);
        }

        public async Task<dynamic> getGlobalGripFlags8Async()
        {
            return await libInstance.getGlobalGripFlags8(null);
        }

        public async Task<dynamic> getGlobalIdleReturnGripAsync()
        {
            // This follows the same forwarding pattern as the two getters above.
            return await libInstance.getGlobalIdleReturnGrip(null);
        }
    }
}
