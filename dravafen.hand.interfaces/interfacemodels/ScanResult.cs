/*
 * Holds one device found while scanning: its address, whether it is a left hand, and a version
 * string. The constructor converts the raw byte and the two version numbers once, and the getters
 * return these stored values unchanged. ToString combines all three into one display line.
 */
using System;

namespace dravafen.hand.interfaces.interfacemodels
{
    public class ScanResult
    {
        private PhysicalAddressExtended MacAddress;
        private bool LeftHand;
        private string BluetoothVersion;

        public ScanResult(PhysicalAddressExtended macAddress, byte leftHand, int bluetoothVerionMajor, int bluetoothVersionMinor)
        {
            this.MacAddress = macAddress;
            // Only the byte value 1 counts as left; 0 and every other value mean right.
            this.LeftHand = leftHand == 1;
            // N0 formats each number with no decimals and culture-specific group separators, so 4
            // and 2 give "4.2".
            this.BluetoothVersion = string.Format("{0:N0}.{1:N0}", bluetoothVerionMajor, bluetoothVersionMinor);
        }

        public PhysicalAddressExtended GetMacAddress()
        {
            return this.MacAddress;
        }

        public bool IsLeftHand()
        {
            return this.LeftHand;
        }

        public string GetBluetoothVersion()
        {
            return this.BluetoothVersion;
        }

        public override string ToString()
        {
            string hand = this.LeftHand ? "Left" : "Right";
            // For example, this gives "0A:FF Left v4.2". A null MacAddress throws at this line.
            return String.Format("{0} {1} v{2}", MacAddress.ToString(":"), hand, BluetoothVersion);
        }

    }
}
