/*
 * Declares the contract between a caller, such as a UI, and a service that talks to a hand device.
 * The caller invokes methods to scan, connect, read and write the configuration, preview and edit
 * grips, run games, diagnostics and firmware upgrades, and tune settings. The service reports
 * state back through the events, whose payloads are the argument classes in the eventargs
 * namespace. Many queries return Task results typed as object, dynamic or string, so callers must
 * await them and convert the value themselves. Every setter returns void, so no completion or
 * failure comes back through its return value.
 */
using dravafen.hand.interfaces.eventargs;
using dravafen.hand.interfaces.interfacemodels;
using System;
using System.Threading.Tasks;

namespace dravafen.hand.interfaces
{
    /// <summary>
    /// No properties are declared, so every piece of state, such as connection status or the
    /// auto-save setting, is read through a method and every change is reported through an event.
    /// </summary>
    public interface ISharedLibraryInterface
    {
        /// <summary>
        /// Initialize the service
        /// </summary>
        void Init();

        /// <summary>
        /// Events that can be raised from the service
        /// </summary>
        event EventHandler<IntEventArgs> BatteryLevelChanged;
        /// <summary>
        /// The IntEventArgs payload matches the int error code that RaiseError accepts.
        /// </summary>
        event EventHandler<IntEventArgs> ErrorRaised;
        /// <summary>
        /// The payload's three fields are named like the three parameters of RaiseNotification.
        /// </summary>
        event EventHandler<NotifyEventArgs> NotifyRaised;
        /// <summary>
        /// The payload carries a string, while DismissNotification itself takes no arguments.
        /// </summary>
        event EventHandler<StringEventArgs> NotificationDismissed;
        /// <summary>
        /// Value is dynamic, so subscribers must know its runtime shape, and a wrong member access
        /// fails only when the handler runs.
        /// </summary>
        event EventHandler<ObjectEventArgs> SensorData;

        /// <summary>
        /// Connection lifecycle events. Only DisconnectedFromHand carries data, an integer; the
        /// others use the empty NullEventArgs.
        /// </summary>
        event EventHandler<NullEventArgs> ConnectingToHand;
        event EventHandler<NullEventArgs> ConnectedToHand;
        event EventHandler<NullEventArgs> ConnectionTimeout;
        event EventHandler<NullEventArgs> DongleIssue;
        /// <summary>
        /// Its IntEventArgs provides both Value and Value2, so check which fields are filled before
        /// relying on the second.
        /// </summary>
        event EventHandler<IntEventArgs> DisconnectedFromHand;

        /// <summary>
        /// The reading, writing and restore notifications carry no payload, so subscribers learn
        /// only that a stage was reached.
        /// </summary>
        event EventHandler<NullEventArgs> ReadingStarted;
        event EventHandler<NullEventArgs> ReadingCompletedSuccessfully;
        event EventHandler<NullEventArgs> WritingStarted;
        event EventHandler<NullEventArgs> RestoreComplete;

        /// <summary>
        /// This pair of events reports whether the configuration is in sync; neither carries
        /// details of what differs.
        /// </summary>
        event EventHandler<NullEventArgs> ConfigInSync;
        event EventHandler<NullEventArgs> ConfigOutOfSync;

        event EventHandler<NullEventArgs> AlarmTriggered;
        event EventHandler<NullEventArgs> AlarmStopped;

        event EventHandler<NullEventArgs> PollingStopped;
        event EventHandler<NullEventArgs> PollingStarted;

        /// <summary>
        /// These grip and button notifications carry IntEventArgs, so an index or id arrives in
        /// Value, with Value2 also available.
        /// </summary>
        event EventHandler<IntEventArgs> PreviewGripChanged;
        event EventHandler<IntEventArgs> CurrentButtonIndexDidChange;
        event EventHandler<IntEventArgs> CurrentGripDidChange;
        event EventHandler<IntEventArgs> EditingGripStarted;

        /// <summary>
        /// The three game events carry dynamic payloads, which pair with StartGame and StopGame
        /// below.
        /// </summary>
        event EventHandler<ObjectEventArgs> GameStarted;
        /// <summary>
        /// This is a public method declared beside the DongleIssue event, so code outside the
        /// service can invoke it directly.
        /// </summary>
        void OnDongleIssue();
        event EventHandler<ObjectEventArgs> GameData;
        event EventHandler<ObjectEventArgs> GameEnd;

        event EventHandler<ObjectEventArgs> DiagnosticsStarted;
        event EventHandler<ObjectEventArgs> DiagnosticsUpdated;
        event EventHandler<ObjectEventArgs> DiagnosticsEnded;

        /// <summary>
        /// BeginUpgradeFirmware returns void, so the caller has no task to await. In this
        /// interface, these three events are the only channel for the upgrade's later progress and
        /// its final message.
        /// </summary>
        event EventHandler<NullEventArgs> UpgradeStarting;
        event EventHandler<StringEventArgs> UpgradeMessage;
        event EventHandler<StringEventArgs> UpgradeFinished;

        /// <summary>
        /// ConnectionReset has no payload; ResetConnect is the method of similar name that callers
        /// can invoke.
        /// </summary>
        event EventHandler<NullEventArgs> ConnectionReset;

        /// <summary>
        /// Like OnDongleIssue, this is a public method that callers outside the service can invoke.
        /// </summary>
        void OnConnectionTimeout();

        /// <summary>
        /// This event carries a dynamic payload. The typed ScanResult form appears only as the
        /// parameter of HandFoundWhileScanning.
        /// </summary>
        event EventHandler<ObjectEventArgs> NotifyOfHandHandFoundWhileScanning;

        /// <summary>
        /// These events pair with IsAutoSaveEnabled and SetAutoSaveEnabled at the end of the
        /// interface.
        /// </summary>
        event EventHandler<NullEventArgs> AutoSaveEnabled;
        event EventHandler<NullEventArgs> AutoSaveDisabled;

        /// <summary>
        /// How to raise an event, use this function
        /// </summary>
        void RaiseNotification(string titleResource, string messageResource, string buttonTextResource);
        /// <summary>
        /// The code is a plain int, the same type ErrorRaised delivers to subscribers.
        /// </summary>
        void RaiseError(int errorCode);

        /// <summary>
        /// Functions that can be called
        /// </summary>
        void HandFoundWhileScanning(ScanResult scanResult);
        /// <summary>
        /// The address is passed as a string, while ScanResult exposes a PhysicalAddressExtended,
        /// so callers must convert it, for example with ToString(separator).
        /// </summary>
        Task<object> ConnectToHand(string macAddress);
        /// <summary>
        /// The flag lets the caller state whether the disconnect was intended; the result is an
        /// untyped object.
        /// </summary>
        Task<object> DisconnectFromHand(bool wasExpected);
        /// <summary>
        /// Load and write both return Task&lt;object&gt;, so callers await them and inspect the
        /// untyped result themselves.
        /// </summary>
        Task<object> LoadFromHand();
        void ResetConnect();
        Task<object> WriteToHand();

        /// <summary>
        /// Takes three separate ints, so argument order matters: button index, then slot index,
        /// then grip id.
        /// </summary>
        Task<object> AssignGripToButton(int buttonIndex, int slotIndex, int gripId);

        /// <summary>
        /// There are three preview entry points: by button and position, by grip id, or by position
        /// alone.
        /// </summary>
        Task<object> SendGripPreviewWithButtonAndPosition(int button, int position);
        Task<object> SendGripPreviewWithGripId(int gripId);
        Task<object> SendGripPreviewWithPosition(int position);

        /// <summary>
        /// Returns void; the EditedCustomGripName event that follows delivers an Id and a string
        /// Value through IntStringEventArgs.
        /// </summary>
        void BeginEditGrip(int gripId);
        event EventHandler<IntStringEventArgs> EditedCustomGripName;

        /// <summary>
        /// Returns an untyped object, unlike GetAvailableGrips, which returns the typed
        /// AvailableGrips.
        /// </summary>
        Task<object> getCustomGripWithId(int gripId);
        Task<object> GetAllGames();
        /// <summary>
        /// The sensor is passed as a string and the game as an int id; results come back through
        /// the GameStarted, GameData and GameEnd events.
        /// </summary>
        void StartGame(int gameId, string sensor);
        void StopGame();

        /// <summary>
        /// A configuration moves out and back in as a raw byte array, and ImportConfiguration
        /// returns a plain Task with no result.
        /// </summary>
        Task<byte[]> ExportConfiguration();
        Task ImportConfiguration(byte[] config);
        Task ResetConfiguration();

        /// <summary>
        /// Returns void; progress arrives only through the DiagnosticsStarted, DiagnosticsUpdated
        /// and DiagnosticsEnded events.
        /// </summary>
        void BeginDiagnostics();

        /// <summary>
        /// This is the only grip query with a concrete return type, an AvailableGrips wrapper
        /// around an array.
        /// </summary>
        Task<AvailableGrips> GetAvailableGrips();
        Task<object> GetGripsForButton(int buttonIndex);

        void BeginUpgradeFirmware(string firmwareFileName);

        /// <summary>
        /// The result is dynamic, so the index's type is known only at runtime.
        /// </summary>
        Task<dynamic> GetCurrentButtonIndex();

        void resetPowerCycleCounter();

        void DismissNotification();
       
        /// <summary>
        /// Only setCustomGripName takes a grip id. Each position setter below takes just an int,
        /// and each flag setter takes just a bool.
        /// </summary>
        void setCustomGripName(int gripId, String name);
        void setCustomIndexOpenPosition(int position);
        void setCustomMiddleOpenPosition(int position);
        void setCustomRingOpenPosition(int position);
        void setCustomPinkyOpenPosition(int position);
        void setCustomThumbOpenPosition(int position);
        void setCustomThumbLateralRotation(int position);
        void setCustomIndexClosedPosition(int position);
        void setCustomMiddleClosedPosition(int position);
        void setCustomRingClosedPosition(int position);
        void setCustomPinkyClosedPosition(int position);
        void setCustomThumbClosedPosition(int position);
        void setCustomThumbOppositionRotation(int position);
        void setCustomIndexFineControl(bool val);
        void setCustomMiddleFineControl(bool val);
        void setCustomRingFineControl(bool val);
        void setCustomPinkyFineControl(bool val);
        void setCustomThumbFineControl(bool val);
        void setCustomThumbLatFineControl(bool val);
        void setCustomIndexMustHoldToClose(bool val);
        void setCustomMiddleMustHoldToClose(bool val);
        void setCustomRingMustHoldToClose(bool val);
        void setCustomPinkyMustHoldToClose(bool val);
        void setCustomThumbMustHoldToClose(bool val);
        void setCustomThumbLatMustHoldToClose(bool val);
        void setCustomAutoOpenEnabled(bool val);
        void setCustomAntiSlipEnabled(bool val);
        void setCustomIndexCloseOnlyOverride(bool val);
        void setCustomMiddleCloseOnlyOverride(bool val);
        void setCustomRingCloseOnlyOverride(bool val);
        void setCustomPinkyCloseOnlyOverride(bool val);
        void setCustomThumbCloseOnlyOverride(bool val);
        void setCustomThumbLatCloseOnlyOverride(bool val);
        /// <summary>
        /// The global setting getters return either Task&lt;dynamic&gt; or Task&lt;object&gt;. Both
        /// hold an object at runtime, but dynamic defers member binding to runtime while object
        /// needs an explicit cast.
        /// </summary>
        Task<dynamic> getDualSensorMode();
        Task<dynamic> getSwapChannelAB();
        Task<dynamic> getChannelAFSR();
        Task<dynamic> getChannelBFSR();
        Task<dynamic> getOpenProportionalDigitalControl();
        Task<dynamic> getCloseProportionalDigitalControl();
        Task<object> getSensorSelect6();
        Task<object> getSensorSelect7();
        Task<object> getSensorSelect8();
        Task<dynamic> getCloseNoiseThreshold();
        Task<dynamic> getOpenNoiseThreshold();
        Task<dynamic> getCloseSaturationThreshold();
        Task<dynamic> getOpenSaturationThreshold();
        Task<dynamic> getCloseGain();
        Task<dynamic> getOpenGain();
        Task<dynamic> getCloseSmoothing();
        Task<dynamic> getOpenSmoothing();
        Task<object> getBatteryExhaustedThreshold();
        Task<object> getGlobalOpenMaxSpeed();
        Task<dynamic> getGlobalOpenStallCurrent();
        Task<object> getGlobalOpenMinSpeed();
        Task<object> getGlobalCloseMaxSpeed();
        Task<object> getGlobalCloseStallCurrent();
        Task<object> getGlobalCloseMinSpeed();
        Task<dynamic> getIdleGripReturnEnabled();
        Task<object> getGlobalGripFlags2();
        Task<object> getGlobalGripFlags3();
        Task<dynamic> getGlobalAntiSlipEnabled();
        Task<dynamic> getIgnoreBatteryLevel();
        Task<dynamic> getIgnoreAllEMGSignals();
        Task<dynamic> getEnableEEPROMCounters();
        Task<dynamic> getGlobalAntiSlipTriggerOnLongCloseEnabled();
        Task<dynamic> getGlobalEcoMode();
        Task<dynamic> getGlobalEMGTrigger();
        Task<object> getGlobalGripFlags8();
        Task<dynamic> getGlobalIdleReturnGrip();
        Task<dynamic> getGlobalIdleReturnTimer();
        Task<object> getCPUTemperatureThreshold();
        Task<object> getCPUHumidityThreshold();
        Task<object> getBatteryWarningThreshold();
        Task<object> getSoftPincerOverrideForce();
        Task<object> getFutureSpeakerVolume();
        /// <summary>
        /// Each of these setters takes object, so the compiler does not check the value's type, and
        /// a value type such as int is boxed.
        /// </summary>
        void setDualSensorMode(object value);
        void setSwapChannelAB(object value);
        void setChannelAFSR(object value);
        void setChannelBFSR(object value);
        void setOpenProportionalDigitalControl(object value);
        void setCloseProportionalDigitalControl(object value);
        void setSensorSelect6(object value);
        void setSensorSelect7(object value);
        void setSensorSelect8(object value);
        void setCloseNoiseThreshold(object value);
        void setOpenNoiseThreshold(object value);
        void setCloseSaturationThreshold(object value);
        void setOpenSaturationThreshold(object value);
        void setCloseGain(object value);
        void setOpenGain(object value);
        void setCloseSmoothing(object value);
        void setOpenSmoothing(object value);
        void setBatteryExhaustedThreshold(object value);
        void setGlobalOpenMaxSpeed(object value);
        void setGlobalOpenStallCurrent(object value);
        void setGlobalOpenMinSpeed(object value);
        void setGlobalCloseMaxSpeed(object value);
        void setGlobalCloseStallCurrent(object value);
        void setGlobalCloseMinSpeed(object value);
        void setIdleGripReturnEnabled(object value);
        void setGlobalGripFlags2(object value);
        void setGlobalGripFlags3(object value);
        void setGlobalAntiSlipEnabled(object value);
        void setIgnoreBatteryLevel(object value);
        /// <summary>
        /// These two setters take bool rather than object, so callers must pass a boolean.
        /// </summary>
        void setIgnoreAllEMGSignals(bool value);
        void setEnableEEPROMCounters(bool value);
        void setGlobalAntiSlipTriggerOnLongCloseEnabled(object value);
        void setGlobalEcoMode(object value);
        void setGlobalEMGTrigger(object value);
        void setGlobalGripFlags8(object value);
        void setGlobalIdleReturnGrip(object value);
        void setGlobalIdleReturnTimer(object value);
        void setCPUTemperatureThreshold(object value);
        void setCPUHumidityThreshold(object value);
        void setBatteryWarningThreshold(object value);
        void setSoftPincerOverrideForce(object value);
        void setFutureSpeakerVolume(object value);
        /// <summary>
        /// The second block of settings follows the same pattern: dynamic or object getters paired
        /// with void setters that take object.
        /// </summary>
        Task<dynamic> getSensorCount();
        Task<dynamic> getOneSensorMode();
        Task<dynamic> getOneSensorRegripTimer();
        Task<dynamic> getOneSensorAutoRevert();
        Task<dynamic> getFineControlFlag1();
        Task<object> getFineControlFlag2();
        Task<object> getFineControlFlag3();
        Task<object> getFineControlFlag4();
        Task<object> getFineControlFlag5();
        Task<object> getFineControlFlag6();
        Task<object> getFineControlFlag7();
        Task<object> getFineControlFlag8();
        Task<dynamic> getHoldOpenPeriod();
        Task<dynamic> getDoublePulsePeriod();
        Task<dynamic> getLongCoContraction();
        Task<dynamic> getLongHoldOpen();
        Task<dynamic> getCoContractionPeriod();
        Task<object> getAntiSlipDeadZone();
        Task<object> getAntiSlipPulsePeriod();
        Task<object> getAntiSlipPulseCurrent();
        Task<object> getMouseSensorForLeftClick1();
        Task<object> getMouseSensorForLeftClick2();
        Task<object> getMouseSensorForLeftClick3();
        Task<object> getMouseSensorForLeftClick4();
        Task<object> getMouseSensorForLeftClick5();
        Task<object> getMouseSensorForLeftClick6();
        Task<object> getMouseSensorForLeftClick7();
        Task<object> getMouseSensorForLeftClick8();
        Task<dynamic> getMouseClickForce();
        Task<dynamic> getMouseDigitPosition();
        Task<object> getPatternChangeSpeed();
        Task<object> getPatternChangeForce();
        Task<object> getOpenDampen();
        Task<object> getCloseDampen();
        Task<object> getGripSpeed();
        Task<object> getGripForce();
        void setSensorCount(object value);
        void setOneSensorMode(object value);
        void setOneSensorRegripTimer(object value);
        void setOneSensorAutoRevert(object value);
        void setFineControlFlag1(object value);
        void setFineControlFlag2(object value);
        void setFineControlFlag3(object value);
        void setFineControlFlag4(object value);
        void setFineControlFlag5(object value);
        void setFineControlFlag6(object value);
        void setFineControlFlag7(object value);
        void setFineControlFlag8(object value);
        void setHoldOpenPeriod(object value);
        void setDoublePulsePeriod(object value);
        void setLongCoContraction(object value);
        void setLongHoldOpen(object value);
        void setCoContractionPeriod(object value);
        void setAntiSlipDeadZone(object value);
        void setAntiSlipPulsePeriod(object value);
        void setAntiSlipPulseCurrent(object value);
        void setMouseSensorForLeftClick1(object value);
        void setMouseSensorForLeftClick2(object value);
        void setMouseSensorForLeftClick3(object value);
        void setMouseSensorForLeftClick4(object value);
        void setMouseSensorForLeftClick5(object value);
        void setMouseSensorForLeftClick6(object value);
        void setMouseSensorForLeftClick7(object value);
        void setMouseSensorForLeftClick8(object value);
        void setMouseClickForce(object value);
        void setMouseDigitPosition(object value);
        void setPatternChangeSpeed(object value);
        void setPatternChangeForce(object value);
        void setOpenDampen(object value);
        void setCloseDampen(object value);
        void setGripForce(object value);

        /// <summary>
        /// Version, status, log and counter values all come back as strings, so numeric counters
        /// must be parsed by the caller.
        /// </summary>
        Task<string> getFirmwareVersion();
        Task<string> getHardwareVersion();
        Task<string> getProductID();
        Task<string> getMotorController1Version();
        Task<string> getMotorController2Version();
        Task<string> getMotorController3Version();
        Task<string> getMotorController4Version();
        Task<string> getUpgradeStatus();
        Task<string> getUpTime();
        Task<string> getCPUTemperature();
        Task<string> getCPUHumidity();
        Task<string> getAlarmLog1();
        Task<string> getAlarmLog2();
        Task<string> getAlarmLog3();
        Task<string> getAlarmLog4();
        Task<string> getAlarmLog5();
        Task<string> getAlarmLog6();
        Task<string> getSerialCode();
        Task<string> getStoredConfigValid();
        Task<string> getIndexCloseCounter();
        Task<string> getMiddleCloseCounter();
        Task<string> getRingCloseCounter();
        Task<string> getPinkyCloseCounter();
        Task<string> getThumbCloseCounter();
        Task<string> getThumbToRotationCounter();
        Task<string> getWristRotationCounter();
        Task<string> getWristFlexionCounter();
        Task<string> getPowerCycleCounter();

        /// <summary>
        /// This check is synchronous, unlike most queries here.
        /// </summary>
        bool IsConnectedToHand();
        /// <summary>
        /// This is now the only acceptable way to disconnect from the Hand
        /// </summary>
        void CleanDisconnect();

        /// <summary>
        /// Disconnect when shutting down so a clean shutdown will occur.
        /// </summary>
        void CleanDisconnectForShutdown();

        /// <summary>
        /// Returns a bool immediately rather than a task; the interface declares no return type
        /// that carries a list of scanned hands.
        /// </summary>
        bool ScanForAvailableHands();

        /// <summary>
        /// Reading the auto-save setting is asynchronous, but setting it is a void call.
        /// </summary>
        Task<bool> IsAutoSaveEnabled();
        void SetAutoSaveEnabled(bool value);

        bool BlueGigaBlePresent();
    }
}
