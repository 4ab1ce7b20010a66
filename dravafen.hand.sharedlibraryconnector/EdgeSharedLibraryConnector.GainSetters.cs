/*
 * Forwards opening-threshold and gain settings to the library instance held elsewhere in this
 * partial class, awaiting each call and handing its result back.
 */
using EdgeJs;
using dravafen.hand.interfaces;
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {

        public async Task<object> setOpenSaturationThreshold(double value)
        {
            // The value passes through unchecked, so any range rule is left to the library.
            return await this.libInstance.setOpenSaturationThreshold(value);
        }

        public async Task<object> setCloseGain(double gain)
        {
            return await this.libInstance.setCloseGain(gain);
        }

        public async Task<object> setOpenGain(double gain)
        {
            return await this.libInstance.setOpenGain(gain);
        }
    }
}
