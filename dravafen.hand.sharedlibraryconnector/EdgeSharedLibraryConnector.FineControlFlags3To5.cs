/*
 * Exposes fine control flags 3 to 5 by forwarding each getter to the same-named call on
 * libInstance, passing null and returning the awaited result unchanged.
 */
using EdgeJs;
using log4net;
using System;
using System.Management;
using System.Threading.Tasks;
using dravafen.hand.interfaces;
using System.Resources;
using Microsoft.CSharp.RuntimeBinder;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        public async Task<object> getFineControlFlag3()
        {
            // Null is the call's only argument. If the returned task faults, await rethrows its
            // exception to the caller, and flags 4 and 5 behave the same way.
            return await libInstance.getFineControlFlag3(null);
        }

        public async Task<object> getFineControlFlag4()
        {
            return await libInstance.getFineControlFlag4(null);
        }

        public async Task<object> getFineControlFlag5()
        {
            return await libInstance.getFineControlFlag5(null);
        }

    }
}
