/*
 * Exposes three asynchronous getters on the connector, each awaiting the matching call on the
 * shared libInstance field with a null argument and returning its untyped result unchanged.
 */
using System;
using System.Threading.Tasks;
using dravafen.hand.interfaces;



namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        /// <summary>
        /// Any exception raised by the awaited library call reaches the caller through the await.
        /// </summary>
        public async Task<object> getOneSensorAutoRevertAsync()
        {
            return await libInstance.getOneSensorAutoRevert(null);
        }
        public async Task<object> getFineControlFlag1Async()
        {
            return await libInstance.getFineControlFlag1(null);
        }
        public async Task<object> getFineControlFlag2Async()
        {
            return await libInstance.getFineControlFlag2(null);
        }
    }
}
