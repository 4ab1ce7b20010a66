using EdgeJs;
using System;
using System.Threading.Tasks;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : interfaces.ISharedLibraryInterface
    {
        public async Task<object> getCloseDampen(int gripId)
        {
            object res = await libInstance.getCloseDampen(null);

            return res;
        }

        public async Task<object> getGripForce(int gripId)
        {
            object res = await libInstance.getGripForce(null);

            return res;
        }


        public async Task<object> getGripSpeed(int gripId)
        {
            object res = await libInstance.getGripSpeed(null);

            return res;
        }

    }
}
