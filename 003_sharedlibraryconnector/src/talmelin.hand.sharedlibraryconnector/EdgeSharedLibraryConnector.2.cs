using log4net;
using System;
using System.Threading.Tasks;
using dravafen.hand.interfaces;
using dravafen.hand.firmware;
using dravafen.hand.structures;
using dravafen.hand.sharedlibraryconnector.Tasks;
using System.IO.Ports;
using System.Media;
using System.Security.Policy;
using System.Windows.Forms;
using dravafen.hand.store;
using static dravafen.hand.structures.ABBZ_2505_01;
using dravafen.hand.util;
using dravafen.hand.communication;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        public async Task<string> GetSerialCode()
        {
            return (await libInstance.getSerialCode(null)).ToString();
        }

        public async Task<string> GetAlarmLog5()
        {
            return (await libInstance.getAlarmLog5(null)).ToString();
        }

        public async Task<string> GetAlarmLog6()
        {
            return (await libInstance.getAlarmLog6(null)).ToString();
        }
    }
}
