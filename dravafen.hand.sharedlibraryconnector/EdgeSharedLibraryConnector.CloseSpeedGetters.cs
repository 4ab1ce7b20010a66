/*
 * Three async getters pass close-speed and stall-current queries through to libInstance, each
 * awaiting the library call and returning its result unchanged.
 */
using System;
using System.Management;
using dravafen.hand.interfaces;
using log4net;
using System.Threading.Tasks;
using EdgeJs;
using System.Net.NetworkInformation;

namespace dravafen.hand.sharedlibraryconnector
{
    /// <summary>
    /// SharedLibraryConnector using Edge
    /// </summary>
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        async Task<object> GetGlobalCloseMaxSpeed(dynamic input)
        {
            // Null is passed rather than input, so no caller-supplied value reaches the library;
            // the same holds for the two getters below.
            return  await libInstance.getGlobalCloseMaxSpeed(null);
        }

        async Task<object> GetGlobalCloseStallCurrent(dynamic input)
        {
            return await libInstance.getGlobalCloseStallCurrent(null);
        }
        
        async Task<object> GetGlobalCloseMinSpeed(dynamic input)
        {
            return await libInstance.getGlobalCloseMinSpeed(null);
        }
    }    
}   
