using System;
using System.Threading.Tasks;
using dravafen.hand.interfaces;
using EdgeJs;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Repository.Hierarchy;
using log4net.Config;

namespace dravafen.hand.sharedlibraryconnector
{
	public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface{
        public async Task<string> getMiddleCloseCounterAsync()
        {
            dynamic result = await this.libInstance.getMiddleCloseCounter(null);
            return result.ToString();
        }

        public async Task<string> getPinkyCloseCounterAsync()
        {
            dynamic result = await this.libInstance.getPinkyCloseCounter(null);
            return result.ToString();
        }

        public async Task<string> getRingCloseCounterAsync()
        {
            dynamic result = await this.libInstance.getRingCloseCounter(null);
            return result.ToString();
        }
    }
}
