using System;
using dravafen.hand.interfaces;
using EdgeJs;
using Microsoft.Win32;
using log4net;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        public async System.Threading.Tasks.Task<object> GetPatternChangeSpeed()
        {
            var result = await libInstance.getPatternChangeSpeed(null);
            return result ;
        }

        public async System.Threading.Tasks.Task<object> GetPatternChangeForce()
        {
            var result = await libInstance.getPatternChangeForce(null);
            return result ;
        }

        public async System.Threading.Tasks.Task<object> GetOpenDampen()
        {
            var result = await libInstance.getOpenDampen(null);
            return result ;
        }
    }
}
