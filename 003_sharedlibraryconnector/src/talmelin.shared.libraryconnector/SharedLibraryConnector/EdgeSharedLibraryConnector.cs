using System;
using System.Threading.Tasks;
using dravafen.hand.interfaces;
using log4net;
using EdgeJs;
using dravafen.hand.firmware;
using System.Management;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        private async Task<object> DisconnectFromHand()
        {
            object result = await libInstance.DisconnectFromHand(null);
            return result;
        }

        private async Task<object> ReadFromHand()
        {
            object result = await libInstance.LoadFromHand(null);

            if ((bool)result == true)
            {
                OnReadingCompletedSuccessfully();
            }

            return result;
        }

        private async Task<object> WriteToHand()
        {
            object result = await libInstance.WriteToHand(null);
            return result;
        }
    }
}
