/*
 * Exposes three awaitable getters, each of which awaits the matching libInstance call and hands
 * back its result typed as Object.
 */
using System;
using log4net;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector
    {
        async public System.Threading.Tasks.Task<Object> getMouseSensorForLeftClick8_async(string input)
        {
            // The string input is ignored here and in both methods below, and null is passed
            // instead.
            return await libInstance.getMouseSensorForLeftClick8(null);
        }

        async public System.Threading.Tasks.Task<Object> getMouseClickForce_async(string input)
        {
            return await libInstance.getMouseClickForce(null);
        }

        async public System.Threading.Tasks.Task<Object> getMouseDigitPosition_async(string input)
        {
            return await libInstance.getMouseDigitPosition(null);
        }
    }
}
