/*
 * Three asynchronous getters each pass a null argument to the matching libInstance method and
 * return its awaited dynamic result unchanged.
 */
namespace dravafen.hand.sharedlibraryconnector
{
    using dravafen.hand.interfaces;
    using System;
    using System.Threading.Tasks;

    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        #region Public Methods

        /// <inheritdoc />
        public async Task<dynamic> getBatteryWarningThresholdAsync()
        {
            // Because the call is dynamic, the await is bound at run time, so a result that cannot
            // be awaited fails only when this runs.
            return await this.libInstance.getBatteryWarningThreshold(null);
        }

        /// <inheritdoc />
        public async Task<dynamic> getSoftPincerOverrideForceAsync()
        {
            return await this.libInstance.getSoftPincerOverrideForce(null);
        }

        /// <inheritdoc />
        public async Task<dynamic> getFutureSpeakerVolumeAsync()
        {
            return await this.libInstance.getFutureSpeakerVolume(null);
        }
        #endregion Public Methods
    }
}
