using EdgeJs;
using dravafen.ninthdoor.client.managementpacks.interfaces;
using dravafen.hand.sharedlibraryconnector.enums;
using log4net;
using System.Security.Cryptography.X509Certificates;
using talmelin.hand.firmware.serialPortConnector;
using System.Threading.Tasks; 
using System;
using System.Net.Http;
using talmelin.hand.interfaces.SharedLibraryModels;
using talmelin.hand.interfaces;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : dravafen.hand.interfaces.ISharedLibraryInterface
    {
        public async Task<string> getAlarmLogLibrary1()
        {
            dynamic t = await libInstance.getAlarmLog1(null);

            return t.ToString();
        }
        public async Task<string> getCPUHumidityLibrary()
        {
            dynamic t = await libInstance.getCPUHumidity(null);

            return t.ToString();
        }
    }
}
