using System;
using System.Threading.Tasks;
using dravafen.hand.interfaces;



namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        public async Task<object> getBending()
        {
            return await libInstance.getOneSensorAutoRevert(null);
        }
        public async Task<object> SendControlFlags1()
        {
            return await libInstance.getFineControlFlag1(null);
        }
        public async Task<object> SendControlFlags2()
        {
            return await libInstance.getFineControlFlag2(null);
        }
    }
}
