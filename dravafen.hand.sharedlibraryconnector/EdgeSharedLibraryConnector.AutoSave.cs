/*
 * Forwards reads and writes of the auto-save flag to libInstance, awaiting each call.
 */
using dravafen.hand.interfaces;
using dravafen.hand.interfaces.interfacemodels;
using dravafen.hand.sharedlibraryconnector;
using EdgeJs;
using log4net;
using System.Threading.Tasks;
using System.Timers;
using System.Dynamic;
using System;
using System.Security;
using System.Security.Permissions;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {

         /*
          -------------------------------- Handler Section --------------------------------
           */

        public async Task<bool> IsAutoSaveEnabled()
        {
			// The library's result is returned unchanged, with null passed as its only argument.
			return await libInstance.IsAutoSaveEnabled(null);
        }




        /// <summary>
        /// Being async void, this returns no task, so callers cannot await the update or catch its
        /// exceptions.
        /// </summary>
        public async void SetAutoSaveEnabled(bool enabled)
        {
			await libInstance.SetAutoSaveEnabled(enabled);
        }


    }
}
