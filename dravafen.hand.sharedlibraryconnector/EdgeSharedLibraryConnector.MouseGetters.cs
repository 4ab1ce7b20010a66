using System;
using log4net;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector
    {
        async public System.Threading.Tasks.Task<Object> getMouseSensorForLeftClickForce8_async(string input)
        {
            return await libInstance.getMouseSensorForLeftClick8(null);
        }

        async public System.Threading.Tasks.Task<Object> getMouseSensorClickForce_async(string input)
        {
            return await libInstance.getMouseClickForce(null);
        }

        async public System.Threading.Tasks.Task<Object> getLeftRight3SensorHandData_async(string input)
        {
            return await libInstance.getMouseDigitPosition(null);
        }
    }
}
