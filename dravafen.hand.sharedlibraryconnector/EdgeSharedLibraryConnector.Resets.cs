/*
 * Forwards reset and query requests to the shared library instance and awaits each call. The
 * configuration reset raises a user notification before and after the library call. The power
 * cycle counter reset is wrapped in reading-started and reading-completed callbacks, with timed
 * log entries.
 */
using EdgeJs;
using dravafen.hand.interfaces;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        public async Task ResetConfiguration()
        {
            RaiseNotification("ResettingToDefaultHeader", "ResettingToDefaultMessage", null);
            // If this await throws, the completion notification below is not raised.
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
                // Runs whether or not the reset throws, so the earlier reading-started callback
                // always gets its matching completion callback.
                OnReadingCompletedSuccessfully();
            }
        }
    }
}
