/*
 * Reads three counters from the shared library instance held by this partial class, each by
 * awaiting a call with a null argument and returning the result as text.
 */
using EdgeJs;
using dravafen.hand.firmware;
using dravafen.hand.interfaces;
using log4net;
using System;
using System.Threading.Tasks;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        public async Task<string> getThumbCloseCounter()
        {
            // If the awaited call yields 42, the caller gets "42".
            return (await libInstance.getThumbCloseCounter(null)).ToString();
        }

        public async Task<string> getThumbToRotationCounter()
        {
            return (await libInstance.getThumbToRotationCounter(null)).ToString();
        }

        public async Task<string> getWristRotationCounter()
        {
            // Uses the same conversion as the two thumb counters.
            return (await libInstance.getWristRotationCounter(null)).ToString();
        }
    }
}
