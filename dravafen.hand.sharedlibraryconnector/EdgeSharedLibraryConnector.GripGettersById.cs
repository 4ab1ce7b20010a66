/*
 * Reads three grip values (close dampen, force, speed), each by awaiting the matching call on the
 * shared library instance and returning its untyped result.
 */
using EdgeJs;
using System;
using System.Threading.Tasks;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : interfaces.ISharedLibraryInterface
    {
        public async Task<object> getCloseDampen(int gripId)
        {
            // The gripId argument goes unused here and in the two getters below; each library call
            // receives null instead.
            return await libInstance.getCloseDampen(null);
        }

        public async Task<object> getGripForce(int gripId)
        {
            return await libInstance.getGripForce(null);
        }


        public async Task<object> getGripSpeed(int gripId)
        {
            return await libInstance.getGripSpeed(null);
        }

    }
}
