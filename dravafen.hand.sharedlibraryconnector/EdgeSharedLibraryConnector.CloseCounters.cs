/*
 * Reads the middle, pinky and ring close counters from the shared library instance, each method
 * awaiting its matching library call with a null argument and returning the result as a string.
 */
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
            // The returned text is whatever ToString gives for the awaited object.
            return (await this.libInstance.getMiddleCloseCounter(null)).ToString();
        }

        public async Task<string> getPinkyCloseCounterAsync()
        {
            return (await this.libInstance.getPinkyCloseCounter(null)).ToString();
        }

        public async Task<string> getRingCloseCounterAsync()
        {
            // Same pattern as the middle and pinky counters.
            return (await this.libInstance.getRingCloseCounter(null)).ToString();
        }
    }
}
