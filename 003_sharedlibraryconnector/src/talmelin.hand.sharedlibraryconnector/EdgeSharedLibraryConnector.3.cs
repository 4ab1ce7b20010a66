using EdgeJs;
using dravafen.hand.firmware.GetExpressDataFirmwareSide;
using dravafen.hand.firmware.MotorDistinctConnection.StaticData;
using dravafen.hand.GlobalUtilities.Communication;
using dravafen.hand.GlobalUtilities.Durableobjectchanges;
using dravafen.hand.interfaces;
using dravafen.hand.interfaces.BigEventAggregrator;
using dravafen.hand.interfaces.MachineUpdates;
using dravafen.hand.interfaces.ScorpiusModeltoHandlerInterfaces;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        public async void ResetToFactoryDefaults()
        {
            RaiseNotification("ResettingToDefaultHeader", "ResettingToDefaultMessage", null);
            await libInstance.ResetConfiguration(null);
            RaiseNotification("FactoryDefaultCompleteHeader", "FactoryDefaultCompleteMessage", null);
        }

        public async Task<object> GetCurrentButtonIndex()
        {
            return await libInstance.GetCurrentButtonIndex(null);
        }

        public async Task ResetPowerCycleCounter()
        {
            LogMessageWithTime("resetPowerCycleCounter(): Entry");
            OnReadingStarted();
            LogMessageWithTime("resetPowerCycleCounter(): returned from OnReadingStarted");
            try
            {
                await libInstance.resetPowerCycleCounter(null);
                LogMessageWithTime("resetPowerCycleCounter(): returned from reset counter");
            }
            finally
            {
                OnReadingCompletedSuccessfully();
            }
        }
    }
}
