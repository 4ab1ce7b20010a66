/*
 * Reads three global open settings, maximum speed, minimum speed and stall current, by awaiting
 * the matching libInstance member with a null argument and passing its untyped result straight
 * back.
 */
using System;
using System.Threading.Tasks;
using System.Management;

using EdgeJs;
using dravafen.hand.interfaces;
using dravafen.hand.firmware;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        /// <summary>
        /// The result comes back as a plain Object, so callers must cast or convert it themselves.
        /// </summary>
        public async Task<Object> getGlobalOpenMaxSpeed()
        {
            return await libInstance.getGlobalOpenMaxSpeed(null);
        }

        public async Task<Object> getGlobalOpenMinSpeed()
        {
            return await libInstance.getGlobalOpenMinSpeed(null);
        }

        public async Task<Object> getGlobalOpenStallCurrent()
        {
            return await libInstance.getGlobalOpenStallCurrent(null);
        }
    }
}
