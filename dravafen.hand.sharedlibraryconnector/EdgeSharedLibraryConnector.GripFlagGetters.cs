using dravafen.hand.interfaces;
using log4net;
using System;
using System.Management;
using System.Threading.Tasks;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        public async Task<dynamic> GetIdleGripReturnEnabled()
        {
            dynamic res = await libInstance.getIdleGripReturnEnabled(null);
            return res;
        }



        public async Task<dynamic> GetGlobalGripFlags2()
        {
            dynamic res = await libInstance.getGlobalGripFlags2(null);
            return res;
        }

        public async Task<dynamic> GetGlobalGripFlags3()
        {
            dynamic res = await libInstance.getGlobalGripFlags3(null);
            return res;
        }

    }
}
