/*
 * Exposes grip flag reads by awaiting the matching libInstance function with a null argument and
 * returning its dynamic result unchanged, with no conversion or checks.
 */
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
            // Each call goes to libInstance again, since no result is cached here.
            return await libInstance.getIdleGripReturnEnabled(null);
        }



        public async Task<dynamic> GetGlobalGripFlags2()
        {
            return await libInstance.getGlobalGripFlags2(null);
        }

        public async Task<dynamic> GetGlobalGripFlags3()
        {
            return await libInstance.getGlobalGripFlags3(null);
        }

    }
}
