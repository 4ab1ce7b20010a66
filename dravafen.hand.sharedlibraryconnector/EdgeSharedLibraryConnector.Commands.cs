using System;
using EdgeJs;
using System.Threading.Tasks;
using dravafen.hand.interfaces;
using log4net;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector: ISharedLibraryInterface
    {
        public async Task<object> AssignGripToButton(int buttonIndex,int slotIndex,int gripId)
        {
            dynamic x = libInstance.AssignGripToButton(new
            {
                buttonIndex = buttonIndex,
                slotIndex = slotIndex,
                gripId = gripId
            });
            await x;
            return null;
        }
        public async Task<object> StopAll()
        {
            if (libInstance != null)
            {
                var x = libInstance.AllMotorsAndNetworkStop(null);
                await x;
            }
            return null;
        }
        public async Task<object> GetAllGames()
        {
            if ( libInstance != null )
            {
                var x = libInstance.GetAllGames(null);
                return await x;
            }
            return new { };
        }
        public async Task<byte[]> ExportConfiguration()
        {
            var x = libInstance.ExportConfiguration(null);
            return (byte[])await x;
        }
        public async Task MirrorSlotTransfer(int index)
        {
            await libInstance.MoveMirrorTo(index);
        }
        public async Task RegisterLibrary()
        {
            libInstance = await Edge.Func(@"return require('talmelin-hand-library');")(null);
        }
        public async Task ImportSaveInformation(string data)
        {
            var xc = libInstance.ImportConfiguration(data);
            await xc;
        }
        public async Task<object> KeepAlive()
        {
            dynamic x = libInstance.KeepAlive(null);
            await x;
            return null;
        }
        public async Task RemapGrips()
        {

        }
        public async Task TriggerHapticFeedbackEscapeSlip()
        {
            dynamic x = libInstance.TriggerHapticFeedbackEscapeSlip(null);
            await x;
            return;
        }
        public async Task TriggerHapticFeedbackOverpower()
        {
            dynamic x = libInstance.TriggerHapticFeedbackOverpower(null);
            await x;
            return;
        }

        public async Task TriggerHapticFeedbackPull(int duration,int strength)
        {
            dynamic x = libInstance.TriggerHapticFeedbackPull(new
            {
                duration=duration,
                force=strength
            });
            await x;
            return;
        }

        public async Task TriggerHapticFeedbackPush(int duration,int strength)
        {
            dynamic x = libInstance.TriggerHapticFeedbackPush(new
            {
                duration=duration,
                force=strength
            });
            await x;
            return;
        }


    }
}
