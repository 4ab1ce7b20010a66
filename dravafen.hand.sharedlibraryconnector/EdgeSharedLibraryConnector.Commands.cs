/*
 * Forwards hand-device commands from C# to a Node.js module that is loaded through Edge.js.
 * RegisterLibrary must run first: it stores the module's export object in libInstance, and most
 * other methods call into that object. Each call passes either null or an anonymous object whose
 * property names become the fields of the JavaScript argument. Most methods ignore the module's
 * reply and return null or a plain Task.
 */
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
            // The JavaScript side reads these property names as argument fields, so renaming one
            // changes what the module receives.
            await libInstance.AssignGripToButton(new
            {
                buttonIndex = buttonIndex,
                slotIndex = slotIndex,
                gripId = gripId
            });
            return null;
        }
        public async Task<object> StopAll()
        {
            // With this guard, stopping before RegisterLibrary has run does nothing instead of
            // throwing.
            if (libInstance != null)
            {
                await libInstance.AllMotorsAndNetworkStop(null);
            }
            return null;
        }
        public async Task<object> GetAllGames()
        {
            if ( libInstance != null )
            {
                return await libInstance.GetAllGames(null);
            }
            // If no library is loaded, callers get an empty anonymous object rather than null.
            return new { };
        }
        public async Task<byte[]> ExportConfiguration()
        {
            // The awaited module result is cast directly, so any result that is not a byte array
            // throws InvalidCastException.
            return (byte[])await libInstance.ExportConfiguration(null);
        }
        public async Task MirrorSlotTransfer(int index)
        {
            await libInstance.MoveMirrorTo(index);
        }
        public async Task RegisterLibrary()
        {
            // Runs the require inside Node and awaits the call, and the returned export object
            // becomes libInstance.
            libInstance = await Edge.Func(@"return require('talmelin-hand-library');")(null);
        }
        public async Task ImportSaveInformation(string data)
        {
            await libInstance.ImportConfiguration(data);
        }
        public async Task<object> KeepAlive()
        {
            await libInstance.KeepAlive(null);
            return null;
        }
        public async Task RemapGrips()
        {

        }
        public async Task TriggerHapticFeedbackEscapeSlip()
        {
            await libInstance.TriggerHapticFeedbackEscapeSlip(null);
            return;
        }
        public async Task TriggerHapticFeedbackOverpower()
        {
            await libInstance.TriggerHapticFeedbackOverpower(null);
            return;
        }

        public async Task TriggerHapticFeedbackPull(int duration,int strength)
        {
            // The strength parameter is sent under the field name force, and
            // TriggerHapticFeedbackPush does the same.
            await libInstance.TriggerHapticFeedbackPull(new
            {
                duration=duration,
                force=strength
            });
            return;
        }

        public async Task TriggerHapticFeedbackPush(int duration,int strength)
        {
            await libInstance.TriggerHapticFeedbackPush(new
            {
                duration=duration,
                force=strength
            });
            return;
        }


    }
}
