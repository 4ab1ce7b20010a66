using System;
using System.Threading.Tasks;
using EdgeJs;
using dravafen.hand.interfaces;
using dravafen.hand.interfaces.datatypes.production;
using dravafen.hand.interfaces.datatypes.settings.advanced;
using dravafen.hand.interfaces.datatypes.settings.production;
using dravafen.hand.interfaces.eventargs;
using dravafen.hand.interfaces.eventargs.debug;
using dravafen.hand.interfaces.eventargs.service;
using log4net;
using System.Management;
using dravafen.hand.interfaces.datatypes.devkit;
using dravafen.hand.interfaces.datatypes.movement;
using Action = System.Action;
using Timer = System.Timers.Timer;
using dravafen.hand.interfaces.datatypes;
using Microsoft.CSharp.RuntimeBinder;


namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        public async Task<string> GetFirmwareVersion()
        {
            var taskGetFirmwareVersion = libInstance.getFirmwareVersion(null);
            var firmwareVersion = await taskGetFirmwareVersion;
            return firmwareVersion.ToString();
        }

        public async void BeginGripEdit(int gripId)
        {
            var taskBeginEditGrip = libInstance.beginCustomGripEdit(gripId);
            await taskBeginEditGrip;
            EditingGripStarted?.Invoke(null, new IntEventArgs { Value = gripId });
        }

        public async Task<dynamic> GetCustomGrip(int gripId)
        {
            var taskGetCustomGrip = libInstance.getCustomGripWithId(gripId);
            var customGrip = await taskGetCustomGrip;
            return customGrip;
        }
    }
}
