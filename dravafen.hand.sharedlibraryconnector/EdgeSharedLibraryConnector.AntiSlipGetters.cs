/*
 * Exposes three async getters that each call the member of libInstance with the same name, passing
 * null, and return its awaited result as object.
 */
using EdgeJs;
using dravafen.hand.interfaces;
using Microsoft.CSharp.RuntimeBinder;
using log4net;
using System;
using System.Dynamic;
using System.Threading.Tasks;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        public async Task<object> getAntiSlipPulsePeriod()
        {
            // No input value is sent, and the awaited result is returned without any conversion;
            // the other two getters work the same way.
            return await libInstance.getAntiSlipPulsePeriod(null);
        }

        public async Task<object> getAntiSlipPulseCurrent()
        {
            return await libInstance.getAntiSlipPulseCurrent(null);
        }

        public async Task<object> getMouseSensorForLeftClick1()
        {
            return await libInstance.getMouseSensorForLeftClick1(null);
        }
    }
}
