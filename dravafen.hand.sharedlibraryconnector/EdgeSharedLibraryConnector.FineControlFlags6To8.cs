/*
 * Exposes fine control flags 6 to 8 by awaiting the matching libInstance call with a null argument
 * and returning its result as an untyped object.
 */
using EdgeJs;
using dravafen.hand.firmware;
using dravafen.hand.interfaces;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        public async Task<object> getFineControlFlag6()
        {
            // Callers receive the raw value and must cast it themselves.
            return await libInstance.getFineControlFlag6(null);
        }

        public async Task<object> getFineControlFlag7()
        {
            return await libInstance.getFineControlFlag7(null);
        }

        public async Task<object> getFineControlFlag8()
        {
            return await libInstance.getFineControlFlag8(null);
        }  

    }
}
