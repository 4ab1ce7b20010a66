/*
 * Exposes three getters of the shared library interface; each awaits the matching call on
 * libInstance with a null argument and returns its result unchanged as an object.
 */
using System;
using dravafen.hand.interfaces;
using EdgeJs;
using Microsoft.Win32;
using log4net;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        public async System.Threading.Tasks.Task<object> GetPatternChangeSpeed()
        {
            // Nothing here catches errors, so any failure from the awaited call reaches the caller
            // through the returned task.
            return await libInstance.getPatternChangeSpeed(null);
        }

        public async System.Threading.Tasks.Task<object> GetPatternChangeForce()
        {
            return await libInstance.getPatternChangeForce(null);
        }

        public async System.Threading.Tasks.Task<object> GetOpenDampen()
        {
            return await libInstance.getOpenDampen(null);
        }
    }
}
