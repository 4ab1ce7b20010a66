/*
 * Extends the framework's PhysicalAddress with a constructor that takes a byte list and a
 * formatter that joins the address bytes as two-digit uppercase hex with any separator.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace dravafen.hand.interfaces.interfacemodels
{
    public class PhysicalAddressExtended : PhysicalAddress
    {
        public PhysicalAddressExtended(List<byte> address) : base(address.ToArray())
        {
        }

        public PhysicalAddressExtended(byte[] address) : base(address)
        {
        }

        public string ToString(string seperator)
        {
            // For example, bytes 0x0A and 0xFF with ":" give "0A:FF", and an empty separator gives
            // "0AFF".
            return string.Join(seperator, GetAddressBytes().Select(b => b.ToString("X2")));
        }
    }
}
