using System;
using System.Dynamic;
using EdgeJs;
using System.Management;
using System.Threading.Tasks;
using dravafen.hand.Firmware.Types;

#pragma warning disable CS1998, CS8632, CS1591, CS8625, CS0067, CS0414

namespace dravafen.hand.sharedlibraryconnector {
public partial class EdgeSharedLibraryConnector : dravafen.hand.interfaces.ISharedLibraryInterface {

    
    /* setting methods */
    public void setCustomThumbLatMustHoldToClose(bool val) {
        libInstance.setCustomThumbLatMustHoldToClose(val);
        
    }

    public void setCustomAutoOpenEnabled(bool val) {
        libInstance.setCustomAutoOpenEnabled(val);
        
    }

    public void setCustomAntiSlipEnabled(bool val) {
        libInstance.setCustomAntiSlipEnabled(val);
        
    }

    public void setCustomIndexCloseOnlyOverride(bool val) {
        libInstance.setCustomIndexCloseOnlyOverride(val);
        
    }

    public void setCustomMiddleCloseOnlyOverride(bool val) {
        libInstance.setCustomMiddleCloseOnlyOverride(val);
        
    }

    public void setCustomRingCloseOnlyOverride(bool val) {
        libInstance.setCustomRingCloseOnlyOverride(val);
        
    }

    public void setCustomPinkyCloseOnlyOverride(bool val) {
        libInstance.setCustomPinkyCloseOnlyOverride(val);
        
    }

    public void setCustomThumbCloseOnlyOverride(bool val) {
        libInstance.setCustomThumbCloseOnlyOverride(val);
        
    }

    public void setCustomThumbLatCloseOnlyOverride(bool val) {
        libInstance.setCustomThumbLatCloseOnlyOverride(val);
        
    }

    /* methods */
    public async Task<string> getFirmwareVersion() {
            var result = await libInstance.getFirmwareVersion();
            return result;
    }

    public async Task<string> getHardwareVersion() {
            var result = await libInstance.getHardwareVersion();
            return result;
    }

    public async Task<string> getProductID() {
            var result = await libInstance.getProductID();
            return result;
    }

    public async Task<string> getMotorController1Version() {
            var result = await libInstance.getMotorController1Version();
            return result;
    }

    public async Task<string> getMotorController2Version() {
            var result = await libInstance.getMotorController2Version();
            return result;
    }

    public async Task<string> getMotorController3Version() {
            var result = await libInstance.getMotorController3Version();
            return result;
    }

    public async Task<string> getMotorController4Version() {
            var result = await libInstance.getMotorController4Version();
            return result;
    }

    public async Task<string> getUpgradeStatus() {
            var result = await libInstance.getUpgradeStatus();
            return result;
    }

    public async Task<string> getUpTime() {
            var result = await libInstance.getUpTime();
            return result;
    }

    public async Task<string> getCPUTemperature() {
            var result = await libInstance.getCPUTemperature();
            return result;
    }

    public async Task<string> getCPUHumidity() {
            var result = await libInstance.getCPUHumidity();
            return result;
    }

    public async Task<string> getAlarmLog1() {
            var result = await libInstance.getAlarmLog1();
            return result;
    }

    public async Task<string> getAlarmLog2() {
            var result = await libInstance.getAlarmLog2();
            return result;
    }

    public async Task<string> getAlarmLog3() {
            var result = await libInstance.getAlarmLog3();
            return result;
    }

    public async Task<string> getAlarmLog4() {
            var result = await libInstance.getAlarmLog4();
            return result;
    }

    public async Task<string> getAlarmLog5() {
            var result = await libInstance.getAlarmLog5();
            return result;
    }

    public async Task<string> getAlarmLog6() {
            var result = await libInstance.getAlarmLog6();
            return result;
    }

    public async Task<string> getSerialCode() {
            var result = await libInstance.getSerialCode();
            return result;
    }

    public async Task<string> getStoredConfigValid() {
            var result = await libInstance.getStoredConfigValid();
            return result;
    }

    public async Task<string> getIndexCloseCounter() {
            var result = await libInstance.getIndexCloseCounter();
            return result;
    }

    public async Task<string> getMiddleCloseCounter() {
            var result = await libInstance.getMiddleCloseCounter();
            return result;
    }

    public async Task<string> getRingCloseCounter() {
            var result = await libInstance.getRingCloseCounter();
            return result;
    }

    public async Task<string> getPinkyCloseCounter() {
            var result = await libInstance.getPinkyCloseCounter();
            return result;
    }

    public async Task<string> getThumbCloseCounter() {
            var result = await libInstance.getThumbCloseCounter();
            return result;
    }

    public async Task<string> getThumbToRotationCounter() {
            var result = await libInstance.getThumbToRotationCounter();
            return result;
    }

    public async Task<string> getWristRotationCounter() {
            var result = await libInstance.getWristRotationCounter();
            return result;
    }

    public async Task<string> getWristFlexionCounter() {
            var result = await libInstance.getWristFlexionCounter();
            return result;
    }

    public async Task<string> getPowerCycleCounter() {
            var result = await libInstance.getPowerCycleCounter();
            return result;
    }

    public void OnConnectingToHand() {
        logger.Info("Starting connect process to hand");
        ConnectingToHand?.Invoke(null, new dravafen.hand.interfaces.eventargs.NullEventArgs());
    }

    public void OnConnectedToHand() {
        logger.Info("Connection to hand established");
        ConnectedToHand?.Invoke(null, new dravafen.hand.interfaces.eventargs.NullEventArgs());
    }

    public void OnDisconnectedFromHand(int errorCode) {
        logger.Info("Disconnected from hand");
        DisconnectedFromHand?.Invoke(null, new dravafen.hand.interfaces.eventargs.IntEventArgs() { Value = errorCode});
    }

    public void OnBatteryLevelChanged(int level) {
        BatteryLevelChanged?.Invoke(null, new dravafen.hand.interfaces.eventargs.IntEventArgs() { Value = level});
    }

    public void OnReadingStarted() {
        logger.Info("Configuration sync from hand initiated");
        ReadingStarted?.Invoke(null, new dravafen.hand.interfaces.eventargs.NullEventArgs());
    }

    public void OnReadingCompletedSuccessfully() {
        ReadingCompletedSuccessfully?.Invoke(null, new dravafen.hand.interfaces.eventargs.NullEventArgs());
    }

    public void OnWritingStarted() {
        logger.Info("Configuration sync to hand initiated");
        WritingStarted?.Invoke(null, new dravafen.hand.interfaces.eventargs.NullEventArgs());
    }

    public void OnRestoreComplete() {
        logger.Info("Configuration sync to hand initiated");
        RestoreComplete?.Invoke(null, new dravafen.hand.interfaces.eventargs.NullEventArgs());
    }

    public void OnConfigInSync() {
        logger.Info("Configuration sync completed");
        ConfigInSync?.Invoke(null, new dravafen.hand.interfaces.eventargs.NullEventArgs());
    }

    public void OnConfigOutOfSync() {
        ConfigOutOfSync?.Invoke(null, new dravafen.hand.interfaces.eventargs.NullEventArgs());
    }

    public void OnErrorRaised(int errorCode) {
        if (ErrorRaised != null) {
            if (IsConnectedToHand()) {
            ErrorRaised.Invoke(null, new dravafen.hand.interfaces.eventargs.IntEventArgs() { Value = errorCode});
            }
        }
    }

    public void OnAlarmTriggered() {
        logger.Warn("Hand alarm triggered");
        AlarmTriggered?.Invoke(null, new dravafen.hand.interfaces.eventargs.NullEventArgs());
    }

    public void OnAlarmsStopped() {
        AlarmStopped?.Invoke(null, new dravafen.hand.interfaces.eventargs.NullEventArgs());
    }

    public void OnPreviewGripChanged(int gripId) {
        PreviewGripChanged?.Invoke(null, new dravafen.hand.interfaces.eventargs.IntEventArgs() { Value = gripId});
    }

    public void OnHandSelectedButtonChanged(int buttonId, int position) {
        HandSelectedButtonChanged?.Invoke(null, new dravafen.hand.interfaces.eventargs.IntEventArgs() { Value = buttonId, Value2 = position});
    }

    public void OnPollingStopped() {
        PollingStopped?.Invoke(null, new dravafen.hand.interfaces.eventargs.NullEventArgs());
    }

    public void OnPollingStarted() {
        PollingStarted?.Invoke(null, new dravafen.hand.interfaces.eventargs.NullEventArgs());
    }

    public void OnCurrentButtonIndexDidChange(int buttonId, int position) {
        CurrentButtonIndexDidChange?.Invoke(null, new dravafen.hand.interfaces.eventargs.IntEventArgs() { Value = buttonId, Value2 = position});
    }

    public void OnCurrentGripDidChange(int gripId) {
        CurrentGripDidChange?.Invoke(null, new dravafen.hand.interfaces.eventargs.IntEventArgs() { Value = gripId});
    }

    public void OnConnectionTimeout() {
        ConnectionTimeout?.Invoke(null, new dravafen.hand.interfaces.eventargs.NullEventArgs());
    }

    public void OnDongleIssue() {
        DongleIssue?.Invoke(null, new dravafen.hand.interfaces.eventargs.NullEventArgs());
    }

    public void OnSensorData(object data) {
        try {
            SensorData?.Invoke(null, new dravafen.hand.interfaces.eventargs.ObjectEventArgs() { Value = data});
        } catch (Exception e) {
            logger.Error("Error receiving sensor data from hand", e);
        }
    }

}
}
