/*
 * Forwards disconnect, load and write requests to libInstance, passing null as the input and
 * returning the awaited result unchanged. A load that reports true also raises the
 * reading-completed notification.
 */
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
        public async Task<object> DisconnectFromHand(bool wasExpected)
        {
            return await libInstance.DisconnectFromHand(null);
        }

        public async Task<object> LoadFromHand()
        {
            object result = await libInstance.LoadFromHand(null);

            // The result must be a boxed bool here; the notification fires only when it is true,
            // and the value is returned either way.
            if ((bool)result == true)
            {
                OnReadingCompletedSuccessfully();
            }

            return result;
        }

        public async Task<object> WriteToHand()
        {
            return await libInstance.WriteToHand(null);
        }
    }
}
