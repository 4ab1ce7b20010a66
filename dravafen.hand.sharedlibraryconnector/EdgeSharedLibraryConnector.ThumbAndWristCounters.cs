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
            var result = await libInstance.getThumbCloseCounter(null);
            return result.ToString();
        }

        public async Task<string> getThumbToRotationCounter()
        {
            var result = await libInstance.getThumbToRotationCounter(null);
            return result.ToString();
        }

        public async Task<string> getWristRotationCounter()
        {
            var result = await libInstance.getWristRotationCounter(null);
            return result.ToString();
        }
    }
}
