using System;
using System.Threading.Tasks;
using EdgeJs;
using dravafen.hand.interfaces;
using System.Web;
using dravafen.hand.firmware;
using System.Management;

namespace dravafen.hand.sharedlibraryconnector
{
    /// <summary>
    /// Manages a the communication with an external shared library
    /// </summary>
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        /// <summary>
        /// Gets the limit close noise threshold.
        /// </summary>
        /// <returns>The limit close noise threshold.</returns>
        public async Task<object> GetAsyncLimitCloseNoiseThreshold()
        {
            // The library call takes a single argument and this getter has nothing to send, so
            // null is passed. The result is returned untyped, so callers must convert it
            // themselves.
            return await libInstance.getCloseNoiseThreshold(null);
        }

        /// <summary>
        /// Gets the limit open noise threshold.
        /// </summary>
        /// <returns>The limit open noise threshold.</returns>
        public async Task<object> GetAsyncLimitOpenNoiseThreshold()
        {
            // Passes null for the same reason as the close noise getter.
            return await libInstance.getOpenNoiseThreshold(null);
        }

        /// <summary>
        /// Gets the limit close saturation threshold.
        /// </summary>
        /// <returns>The limit close saturation threshold.</returns>
        public async Task<object> GetAsyncLimitCloseSaturationThreshold()
        {
            // Same pattern as the noise getters: null argument, untyped result.
            return await libInstance.getCloseSaturationThreshold(null);
        }
    }
}
