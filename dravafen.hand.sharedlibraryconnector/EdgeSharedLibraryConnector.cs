/*
 * Connects the application to a JavaScript library that runs through Edge.js, and turns the
 * library's results and callbacks into .NET events. Init builds the script from main.js in the
 * jslib folder, passes it a LibInit wrapper around this connector and keeps the dynamic instance
 * the script returns. The grip, game and config methods forward their arguments to that instance
 * as anonymous objects. Callback methods such as SetBatteryLevel raise the matching event. Every
 * forwarding method except GetAllGrips dereferences libInstance, so Init must have produced it
 * before they are called.
 */
using System;
using System.Dynamic;
using System.Threading.Tasks;
using EdgeJs;
using dravafen.hand.interfaces;
using dravafen.hand.interfaces.eventargs;
using dravafen.hand.interfaces.interfacemodels;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        #region Events
        /// <summary>
        /// Every event in this region is raised with a null sender (default), and with no
        /// subscribers the null-conditional Invoke does nothing.
        /// </summary>
        public event EventHandler<NullEventArgs> ConnectingToHand;
        public event EventHandler<NullEventArgs> ConnectedToHand;
        public event EventHandler<IntEventArgs> DisconnectedFromHand;
        public event EventHandler<NullEventArgs> ReadingStarted;
        public event EventHandler<NullEventArgs> ReadingCompletedSuccessfully;
        public event EventHandler<NullEventArgs> WritingStarted;
        public event EventHandler<NullEventArgs> RestoreComplete;
        public event EventHandler<NullEventArgs> ConfigOutOfSync;
        public event EventHandler<NullEventArgs> ConfigInSync;
        public event EventHandler<ObjectEventArgs> ConfigUpdated;
        public event EventHandler<NullEventArgs> AlarmTriggered; 
        public event EventHandler<NullEventArgs> AlarmStopped; 
        public event EventHandler<IntEventArgs> PreviewGripChanged;
        public event EventHandler<IntEventArgs> HandSelectedButtonChanged;
        public event EventHandler<NullEventArgs> PollingStopped;
        public event EventHandler<NullEventArgs> PollingStarted;
        public event EventHandler<IntEventArgs> CurrentButtonIndexDidChange;
        public event EventHandler<IntEventArgs> CurrentGripDidChange;
        public event EventHandler<IntEventArgs> EditingGripStarted;
        public event EventHandler<IntStringEventArgs> EditedCustomGripName;
        public event EventHandler<NullEventArgs> ConnectionTimeout;
        public event EventHandler<NullEventArgs> DongleIssue;
        public event EventHandler<ObjectEventArgs> SensorData;
        public event EventHandler<ObjectEventArgs> GameStarted;
        public event EventHandler<ObjectEventArgs> GameData;
        public event EventHandler<ObjectEventArgs> GameEnd;
        public event EventHandler<NotifyEventArgs> NotifyRaised;
        public event EventHandler<ObjectEventArgs> DiagnosticsStarted;
        public event EventHandler<ObjectEventArgs> DiagnosticsUpdated;
        public event EventHandler<ObjectEventArgs> DiagnosticsEnded;
        public event EventHandler<NullEventArgs> UpgradeStarting;
        public event EventHandler<StringEventArgs> UpgradeMessage;
        public event EventHandler<StringEventArgs> UpgradeFinished;
        public event EventHandler<NullEventArgs> ConnectionReset;
        public event EventHandler<ObjectEventArgs> NotifyOfHandHandFoundWhileScanning;
        public event EventHandler<NullEventArgs> AutoSaveEnabled;
        public event EventHandler<NullEventArgs> AutoSaveDisabled;
        public event EventHandler<IntEventArgs> BatteryLevelChanged;
        public event EventHandler<IntEventArgs> ErrorRaised;
        public event EventHandler<StringEventArgs> NotificationDismissed;

        /// <summary>
        /// Wraps the game state, whatever its dynamic shape, unchanged in ObjectEventArgs.Value;
        /// the diagnostics handlers below work the same way.
        /// </summary>
        public void OnGameStarted(dynamic gameState)
        {
            GameStarted?.Invoke(default, new ObjectEventArgs { Value = gameState });
        }

        public void OnGameData(dynamic gameState)
        {
            GameData?.Invoke(default, new ObjectEventArgs { Value = gameState });
        }

        public void OnGameEnd(dynamic gameState)
        {
            GameEnd?.Invoke(default, new ObjectEventArgs { Value = gameState });
        }

        public void OnDiagnosticsStarted(dynamic data)
        {
            DiagnosticsStarted?.Invoke(default, new ObjectEventArgs { Value = data });
        }

        public void OnDiagnosticsUpdated(dynamic data)
        {
            DiagnosticsUpdated?.Invoke(default, new ObjectEventArgs { Value = data });
        }

        public void OnDiagnosticsEnded(dynamic data)
        {
            DiagnosticsEnded?.Invoke(default, new ObjectEventArgs { Value = data });
        }

        public void OnAutoSaveEnabled()
        {
            AutoSaveEnabled?.Invoke(default, new NullEventArgs());
        }

        public void OnAutoSaveDisabled()
        {
            AutoSaveDisabled?.Invoke(default, new NullEventArgs());
        }

        #endregion

        #region Module Connectors

        /// <summary>
        /// Because this is async void, callers cannot await it and an exception after the first
        /// await is not returned to them; Loaded is the only sign that startup has finished.
        /// </summary>
        public async void Init()
        {
            var libRoot = AppDomain.CurrentDomain.BaseDirectory + @"/jslib";
            // Edge.Func turns what the builder returns for libRoot and main.js into a callable
            // function that takes one input and returns a Task of the script's result.
            var edge = Edge.Func(
                new SharedLibraryBuilder()
                    .Build(
                        libRoot,
                        "main.js"
                    )
            );
            // LibInit is created before the script runs so that it can be passed to the script as
            // its input, and bleHandler takes its BLEModule.
            libInit = new LibInit(this);
            bleHandler = libInit.BLEModule;
            this.libInstance = await edge(libInit);
            // The BLE module gets the instance and its Init call only when the script returned
            // something; Loaded is set to true in either case.
            if (this.libInstance != null)
            {
                this.libInit.BLEModule.LibInstance = this.libInstance;
                this.libInit.BLEModule.Init(this);
            }

            this.Loaded = true;
        }

        #endregion

        #region Calllbacks

        public void SetBatteryLevel(int batteryLevel)
        {
            BatteryLevelChanged?.Invoke(default, new IntEventArgs { Value = batteryLevel });
        }

        public void RaiseError(int errorCode)
        {
            ErrorRaised?.Invoke(default, new IntEventArgs { Value = errorCode });
        }

        public void HandFoundWhileScanning(ScanResult scanResult)
        {
            NotifyOfHandHandFoundWhileScanning?.Invoke(default, new ObjectEventArgs { Value = scanResult });
        }

        #endregion

        #region Grips

        /// <summary>
        /// Sends button and position as one object with those property names, for example { button
        /// = 2, position = 1 }, and returns the library's Task unchanged.
        /// </summary>
        public Task<dynamic> SendGripPreviewWithButtonAndPosition(int button, int position)
        {
            return libInstance.SendGripPreviewWithButtonAndPosition(new { button, position });
        }

        public Task<dynamic> SendGripPreviewWithGripId(int gripId)
        {
            return libInstance.SendGripPreviewWithGripId(new { gripId });
        }

        public Task<dynamic> SendGripPreviewWithPosition(int position)
        {
            return libInstance.SendGripPreviewWithPosition(new { position });
        }

        /// <summary>
        /// With no library instance this returns an object whose Grips property comes from
        /// dummy.Grips.AvailableGrips. Otherwise the library call gets null as its input and its
        /// result is returned as a dynamic value, not a Task.
        /// </summary>
        public dynamic GetAllGrips()
        {
            return libInstance == null
                ? new { dummy.Grips.AvailableGrips.Grips }
                : libInstance.GetAllGrips(null);
        }

        public Task<dynamic> GetGripsForButton(int buttonPosition)
        {
            return libInstance.GetGripsForButton(new { buttonPosition });
        }

        #endregion

        #region Games

        /// <summary>
        /// The library call's result is discarded, so nothing here waits for the game to start.
        /// </summary>
        public void StartGame(int gameId, string sensor)
        {
            libInstance.StartGame(new { gameId, sensor });
        }

        public void StopGame()
        {
            libInstance.StopGame(null);
        }

        #endregion

        #region Config

        /*
         * Import backed up config data.
         */
        public async Task ImportConfiguration(byte[] config)
        {
            // The notification and OnRestoreComplete come only after the import finishes, and if
            // the import throws neither of them runs.
            await libInstance.ImportConfiguration(config);
            // Picks which message resource key to show from the auto-save state, for example
            // "RestoredMessageAutoSave" when IsAutoSaveEnabled returns true.
            string message = await this.IsAutoSaveEnabled() ? "RestoredMessageAutoSave" : "RestoredMessage";
            this.RaiseNotification("RestoredHeader", message, "RestoredButtonText");
            this.OnRestoreComplete();
        }

        #endregion

        /// <summary>
        /// All three arguments are resource keys, not display text; subscribers of NotifyRaised
        /// receive them in NotifyEventArgs.
        /// </summary>
        public void RaiseNotification(string titleResource, string messageResource, string buttonTextResource)
        {
            this.NotifyRaised?.Invoke(default, new NotifyEventArgs
            {
                MessageResource = messageResource,
                TitleResource = titleResource,
                ButtonTextResource = buttonTextResource
            });
        }
    }
}
