using EdgeJs;
using dravafen.hand.firmware;
using dravafen.hand.interfaces;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        public async Task<object> getFineControlFlag6()
        {
            object finger6Pressure = await libInstance.getFineControlFlag6(null);

            return finger6Pressure;
        }

        public async Task<object> getFineControlFlag7()
        {
            object finger7Pressure = await libInstance.getFineControlFlag7(null);

            return finger7Pressure;
        }

        public async Task<object> getFineControlFlag8()
        {
            object finger8Pressure = await libInstance.getFineControlFlag8(null);

            return finger8Pressure;
        }  

    }
}
