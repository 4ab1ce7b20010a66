/*
 * Exposes the version queries for motor controllers 2, 3 and 4 as strings, each awaiting the
 * matching libInstance call with a null argument.
 */
using System.Threading.Tasks;
using dravafen.hand.interfaces;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        public async Task<string> getMotorController2Version()
        {
            // The awaited result is turned into text with ToString; the methods below follow the
            // same pattern.
            return (await libInstance.getMotorController2Version(null)).ToString();
        }

        public async Task<string> getMotorController3Version()
        {
            return (await libInstance.getMotorController3Version(null)).ToString();
        }

        public async Task<string> getMotorController4Version()
        {
            return (await libInstance.getMotorController4Version(null)).ToString();
        }
    }
}
