/*
 * Forwards setting changes and information queries to libInstance, and raises the connector's
 * events when the On... methods are called. Setters pass their bool straight through, and getters
 * await the library call with a null argument and return its string result. The On... methods log
 * some connection, sync and alarm transitions through logger, then invoke the matching event with
 * a null sender and an event-args object carrying the int or object payload. No event is raised
 * when it has no subscribers. ErrorRaised is only raised while IsConnectedToHand() returns true,
 * and exceptions from SensorData handlers are logged instead of being passed to the caller.
 */
using System;
using System.Dynamic;
using EdgeJs;
using System.Management;
using System.Threading.Tasks;

#pragma warning disable CS1998, CS8632, CS1591, CS8625, CS0067, CS0414

namespace dravafen.hand.sharedlibraryconnector {
public partial class EdgeSharedLibraryConnector : dravafen.hand.interfaces.ISharedLibraryInterface {

    
    /* setting methods */
    public void setCustomThumbLatMustHoldToClose(bool val) {
        // The flag goes straight to libInstance, with no validation or local copy kept here, and
        // the same holds for every setCustom... method below, so the library alone holds the
        // current value.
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
            // The library call gets null as its only argument and its awaited string is returned
            // unchanged, so an exception from the library call reaches the caller through the
            // awaited task; the other getters below follow the same pattern.
            return await libInstance.getFirmwareVersion(null);
    }

    public async Task<string> getUpgradeStatus() {
            return await libInstance.getUpgradeStatus(null);
    }

    public async Task<string> getUpTime() {
            return await libInstance.getUpTime(null);
    }

    public async Task<string> getCPUTemperature() {
            return await libInstance.getCPUTemperature(null);
    }

    public async Task<string> getCPUHumidity() {
            return await libInstance.getCPUHumidity(null);
    }

    public async Task<string> getAlarmLog1() {
            return await libInstance.getAlarmLog1(null);
    }

    public async Task<string> getAlarmLog5() {
            return await libInstance.getAlarmLog5(null);
    }

    public async Task<string> getAlarmLog6() {
            return await libInstance.getAlarmLog6(null);
    }

    public async Task<string> getSerialCode() {
            return await libInstance.getSerialCode(null);
    }

    public async Task<string> getStoredConfigValid() {
            return await libInstance.getStoredConfigValid(null);
    }

    /// <summary>
    /// The counter comes back as the library's string, not parsed to a number here, and the same
    /// holds for the middle, ring and pinky counters.
    /// </summary>
    public async Task<string> getIndexCloseCounter() {
            return await libInstance.getIndexCloseCounter(null);
    }

    public async Task<string> getMiddleCloseCounter() {
            return await libInstance.getMiddleCloseCounter(null);
    }

    public async Task<string> getRingCloseCounter() {
            return await libInstance.getRingCloseCounter(null);
    }

    public async Task<string> getPinkyCloseCounter() {
            return await libInstance.getPinkyCloseCounter(null);
    }

    public void OnConnectingToHand() {
        logger.Info("Starting connect process to hand");
        // Every event in this file is raised with a null sender, so handlers cannot tell the
        // source from the sender argument and must rely on the event they subscribed to.
        ConnectingToHand?.Invoke(null, new dravafen.hand.interfaces.eventargs.NullEventArgs());
    }

    public void OnConnectedToHand() {
        logger.Info("Connection to hand established");
        ConnectedToHand?.Invoke(null, new dravafen.hand.interfaces.eventargs.NullEventArgs());
    }

    public void OnDisconnectedFromHand(int errorCode) {
        logger.Info("Disconnected from hand");
        // The disconnect reason travels in IntEventArgs.Value, so handlers read errorCode from
        // there.
        DisconnectedFromHand?.Invoke(null, new dravafen.hand.interfaces.eventargs.IntEventArgs() { Value = errorCode});
    }

    public void OnBatteryLevelChanged(int level) {
        // Battery level changes are not logged, so only subscribers see them.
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
        // An error reported while IsConnectedToHand() is false is dropped: it is neither logged
        // nor kept for later, so handlers only ever see errors raised during a connection.
        if (ErrorRaised != null) {
            if (IsConnectedToHand()) {
            ErrorRaised.Invoke(null, new dravafen.hand.interfaces.eventargs.IntEventArgs() { Value = errorCode});
            }
        }
    }

    public void OnAlarmTriggered() {
        // Alarms are logged at warning level, unlike the info-level connection and sync messages
        // above.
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
        // Two ints are packed into one IntEventArgs: the button id in Value and the position in
        // Value2, for example buttonId 3 at position 1 gives Value 3 and Value2 1.
        // OnCurrentButtonIndexDidChange uses the same layout.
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
        // The grip id is passed through unchanged in Value, as in OnPreviewGripChanged.
        CurrentGripDidChange?.Invoke(null, new dravafen.hand.interfaces.eventargs.IntEventArgs() { Value = gripId});
    }

    public void OnConnectionTimeout() {
        ConnectionTimeout?.Invoke(null, new dravafen.hand.interfaces.eventargs.NullEventArgs());
    }

    public void OnDongleIssue() {
        DongleIssue?.Invoke(null, new dravafen.hand.interfaces.eventargs.NullEventArgs());
    }

    public void OnSensorData(object data) {
        // Handlers run synchronously inside Invoke, so this try catches exceptions they throw. A
        // throwing handler stops later handlers in the invocation list from running, and the
        // exception is logged and not rethrown to whoever reports the sensor data.
        try {
            SensorData?.Invoke(null, new dravafen.hand.interfaces.eventargs.ObjectEventArgs() { Value = data});
        } catch (Exception e) {
            logger.Error("Error receiving sensor data from hand", e);
        }
    }

}
}
