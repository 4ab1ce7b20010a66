/*
 * Fetches an alarm log and a CPU humidity value through the shared libInstance, returning each
 * awaited result as a string.
 */
using EdgeJs;
using log4net;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks; 
using System;
using System.Net.Http;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : dravafen.hand.interfaces.ISharedLibraryInterface
    {
        public async Task<string> GetAlarmLog1()
        {
            // The call gets null as its only argument, and ToString turns the awaited result into
            // text.
            return (await libInstance.getAlarmLog1(null)).ToString();
        }
        public async Task<string> GetCPUHumidity()
        {
            return (await libInstance.getCPUHumidity(null)).ToString();
        }
    }
}
