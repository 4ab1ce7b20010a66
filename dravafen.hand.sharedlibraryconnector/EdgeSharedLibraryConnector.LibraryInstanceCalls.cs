/*
 * Wraps three getters of the shared library instance as private async methods, each passing null
 * and returning whatever the awaited call yields.
 */
using dravafen.hand.firmware;
using dravafen.hand.interfaces;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        #region Library instance calls

        /// <summary>
        /// Callers receive the result as dynamic, so any member access or conversion they apply is
        /// checked only at run time.
        /// </summary>
        private async Task<dynamic> getLongHoldOpenAsync()
        {
            return await libInstance.getLongHoldOpen(null);
        }

        private async Task<dynamic> getCoContractionPeriodAsync()
        {
            return await libInstance.getCoContractionPeriod(null);
        }

        private async Task<dynamic> getAntiSlipDeadZoneAsync()
        {
            return await libInstance.getAntiSlipDeadZone(null);
        }

        #endregion

    }
}
