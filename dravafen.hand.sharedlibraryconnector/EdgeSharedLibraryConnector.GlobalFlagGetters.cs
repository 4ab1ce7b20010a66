using System.Threading.Tasks;
using dravafen.hand.interfaces;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        #region getter methods
        public async Task<object> getGlobalAntiSlipEnabled()
        {
	        dynamic result = await libInstance.getGlobalAntiSlipEnabled(null);

            return result;
        }

        public async Task<object> getIgnoreBatteryLevel()
        {
	        dynamic result = await libInstance.getIgnoreBatteryLevel(null);

            return result;
        }

        public async Task<object> getIgnoreAllEMGSignals()
        {
	        dynamic result = await libInstance.getIgnoreAllEMGSignals(null);

            return result;
        }
        #endregion
    }
}
