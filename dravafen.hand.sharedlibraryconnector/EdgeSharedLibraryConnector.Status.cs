using System;
using System.Threading.Tasks;
using EdgeJs;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector
    {
        public async Task<string> GetUpTime()
        {
            dynamic result = await libInstance.getUpTime(null);

            return result.ToString();
        }

        public async Task<string> GetCPUTemperature()
        {
            dynamic thermals = await libInstance.getCPUTemperature(null);

            return thermals.ToString();
        }

        public async Task<string> GetUpgradeStatus()
        {
            dynamic upgradeStatus = await libInstance.getUpgradeStatus(null);

            return upgradeStatus.ToString();
        }
		
    }
}
