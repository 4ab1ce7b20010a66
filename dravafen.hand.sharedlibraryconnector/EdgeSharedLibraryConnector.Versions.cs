/*
 * Exposes hardware, product and motor-controller version queries. Each one awaits the matching
 * call on the shared libInstance with a null argument and returns the result's string form.
 */
using System;
using System.Threading.Tasks;
using EdgeJs;
using log4net;
using dravafen.hand.interfaces;
using System.Management;
using dravafen.hand.firmware;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        public async Task<string> getHardwareVersion()
        {
            // The next two methods follow the same pattern: ToString converts the awaited result,
            // so callers get text rather than the library's own result type.
            return (await libInstance.getHardwareVersion(null)).ToString();
        }

        public async Task<string> getProductID()
        {
            return (await libInstance.getProductID(null)).ToString();
        }

        public async Task<string> getMotorController1Version()
        {
           return (await libInstance.getMotorController1Version(null)).ToString();
        }
    }
}
