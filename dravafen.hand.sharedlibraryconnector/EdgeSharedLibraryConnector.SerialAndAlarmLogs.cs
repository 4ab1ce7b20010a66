/*
 * Exposes three values from libInstance as async strings: each method awaits a libInstance call
 * with a null argument and converts the result with ToString.
 */
using log4net;
using System;
using System.Threading.Tasks;
using dravafen.hand.interfaces;
using dravafen.hand.firmware;
using System.IO.Ports;
using System.Media;
using System.Security.Policy;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        public async Task<string> GetSerialCode()
        {
            // If the awaited result is null, ToString throws NullReferenceException instead of
            // returning text.
            return (await libInstance.getSerialCode(null)).ToString();
        }

        public async Task<string> GetAlarmLog5()
        {
            return (await libInstance.getAlarmLog5(null)).ToString();
        }

        public async Task<string> GetAlarmLog6()
        {
            // Follows the same await-then-ToString steps as GetAlarmLog5.
            return (await libInstance.getAlarmLog6(null)).ToString();
        }
    }
}
