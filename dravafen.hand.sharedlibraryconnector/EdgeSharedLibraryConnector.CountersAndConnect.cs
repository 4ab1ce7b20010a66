/*
 * Reads the hand's wrist flexion and power cycle counters as strings, and connects to a hand by
 * MAC address, by awaiting calls on libInstance. A failed connection is logged and reported as
 * false rather than thrown.
 */
using System;
using System.Threading.Tasks;

using dravafen.hand.interfaces;
using EdgeJs;
using log4net;
using log4net.Config;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        /// <summary>
        /// Passes null as the call's input, then turns the awaited result into a string with
        /// ToString.
        /// </summary>
        public async Task<string> getWristFlexionCounter() => (await libInstance.getWristFlexionCounter(null)).ToString();
        public async Task<string> getPowerCycleCounter() => (await libInstance.getPowerCycleCounter(null)).ToString();

        public async Task<object> ConnectToHand(string macAddress)
        {
            try
            {
                return await libInstance.ConnectToHand(macAddress);
            }
            catch (Exception e)
            {
                LogMessageWithTime("ConnectToHand(): Exception: " + e.Message);
                // Callers get false as the object result, so they must test the return value
                // instead of catching an exception.
                return false;
            }
        }
    }
}
