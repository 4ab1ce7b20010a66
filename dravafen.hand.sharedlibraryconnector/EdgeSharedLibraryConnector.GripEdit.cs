/*
 * Forwards firmware and custom-grip requests to the shared library instance and awaits each
 * result. Starting a grip edit raises EditingGripStarted with the grip id.
 */
using System;
using System.Threading.Tasks;
using EdgeJs;
using dravafen.hand.interfaces;
using dravafen.hand.interfaces.eventargs;
using log4net;
using System.Management;
using Action = System.Action;
using Timer = System.Timers.Timer;
using Microsoft.CSharp.RuntimeBinder;


namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        public async Task<string> GetFirmwareVersion()
        {
            return (await libInstance.getFirmwareVersion(null)).ToString();
        }

        public async void BeginGripEdit(int gripId)
        {
            await libInstance.beginCustomGripEdit(gripId);
            // Raised only after beginCustomGripEdit completes, with a null sender. Callers cannot
            // await this async void method, so the event is their signal that editing began.
            EditingGripStarted?.Invoke(null, new IntEventArgs { Value = gripId });
        }

        public async Task<dynamic> GetCustomGrip(int gripId)
        {
            return await libInstance.getCustomGripWithId(gripId);
        }
    }
}
