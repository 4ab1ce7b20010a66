/*
 * Part of the shared-library connector: two async methods query the library instance for its index
 * close counter and its stored-config validity, and return each awaited result as text.
 */
using dravafen.hand.firmware;
using dravafen.hand.interfaces;
using System;
using System.Threading.Tasks;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        public async Task<String> getIndexCloseCounterAsync()
        {
            // The awaited result is turned into a string with ToString, so callers get text rather
            // than the library's own type.
            return (await this.libInstance.getIndexCloseCounter(null)).ToString();
        }

        public async Task<String> isStoredConfigValidAsync()
        {
            return (await this.libInstance.getStoredConfigValid(null)).ToString();
        }
    }
}
