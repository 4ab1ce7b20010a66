/*
 * Turns notifications coming from the Node side through Edge into calls on an
 * EdgeSharedLibraryConnector, plus log4net logging. The constructor stores the connector and fills
 * each public Func property with an async lambda. Invoking a property forwards its payload,
 * sometimes unpacked or converted first, to the matching connector method and yields a task whose
 * result is null. The single stored connector is shared by all lambdas and is read each time a
 * callback fires. Most handlers call the connector on the invoking thread, and a few hand the call
 * to the thread pool.
 */
using log4net;
using System;
using System.Reflection;
using System.Threading.Tasks;

namespace dravafen.hand.sharedlibraryconnector
{
    public class LibEventHandler
    {
        /// <summary>
        /// One logger for the declaring type, shared by all instances; only the four lowercase
        /// logging callbacks write through it.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Set once in the constructor and captured by every forwarding lambda.
        /// </summary>
        private EdgeSharedLibraryConnector LibConnector;

        public object Api { get; set; }

        // Setup function callbacks between node (edge) and c# app:
        public Func<object, object> debug { get; set; }
        public Func<object, object> info { get; set; }
        public Func<object, object> warn { get; set; }
        public Func<object, object> error { get; set; }
        public Func<object, object> Error { get; set; }
        public Func<object, object> EventRaised { get; set; }
        public Func<object, object> SensorData { get; set; }
        public Func<object, object> ConnectingToHand { get; set; }
        public Func<object, object> ConnectedToHand { get; set; }
        public Func<object, object> ReadingStarted { get; set; }
        public Func<object, object> WritingStarted { get; set; }
        public Func<object, object> BatteryLevelChanged { get; set; }
        public Func<object, object> ConfigInSync { get; set; }
        public Func<object, object> ConfigOutOfSync { get; set; }
        public Func<object, object> CurrentButtonIndexDidChange { get; set; }
        public Func<object, object> CurrentGripDidChange { get; set; }
        public Func<object, object> PollingStopped { get; set; }
        public Func<object, object> PollingStarted { get; set; }
        public Func<object, object> AlarmTriggered { get; set; }
        public Func<object, object> AlarmStopped { get; set; }
        public Func<object, object> DeviceDisconnected { get; set; }
        public Func<object, object> GameStarted { get; set; }
        public Func<object, object> GameData { get; set; }
        public Func<object, object> GameEnd { get; set; }
        public Func<object, object> DiagnosticsStarted { get; set; }
        public Func<object, object> DiagnosticsUpdated { get; set; }
        public Func<object, object> DiagnosticsEnded { get; set; }
        public Func<object, object> AutoSaveEnabled { get; set; }
        public Func<object, object> AutoSaveDisabled { get; set; }

        /// <summary>
        /// The connector is only stored here, so a null connector surfaces only when a forwarding
        /// callback is invoked; the four logging callbacks never touch it.
        /// </summary>
        public LibEventHandler(EdgeSharedLibraryConnector connector)
        {
            this.LibConnector = connector;
            // Each lambda is built as Func<object, Task<object>> and stored in a Func<object,
            // object> property through delegate covariance, so an invoker receives the Task boxed
            // as object. A lambda without an await runs to completion on the caller's thread and
            // returns an already finished task.
            debug = new Func<object, Task<object>>(async (message) =>
            {
                logger.Debug(message);
                return null;
            });
            info = new Func<object, Task<object>>(async (message) =>
            {
                logger.Info(message);
                return null;
            });
            warn = new Func<object, Task<object>>(async (message) =>
            {
                logger.Warn(message);
                return null;
            });
            error = new Func<object, Task<object>>(async (message) =>
            {
                logger.Error(message);
                return null;
            });
            // Unlike lowercase error, which only logs, this reads errorCode from the payload
            // through runtime binding and hands that value to the connector.
            Error = new Func<dynamic, Task<object>>(async (err) =>
            {
                LibConnector.OnErrorRaised(err.errorCode);
                return null;
            });

            EventRaised = new Func<dynamic, Task<object>>(async (ev) =>
            {
                // EventName and Data are looked up on the payload at runtime and passed on to
                // HandleEvent.
                HandleEvent(ev.EventName, ev.Data);
                return null;
            });

            SensorData = new Func<dynamic, Task<object>>(async (arg) =>
            {
                LibConnector.OnSensorData(arg);
                return null;
            });

            ConnectingToHand = new Func<object, Task<object>>(async (message) =>
            {
                LibConnector.OnConnectingToHand();
                return null;
            });
            ConnectedToHand = new Func<object, Task<object>>(async (message) =>
            {

                // The connector call runs on the thread pool. The invoker's task completes only
                // after OnConnectedToHand returns, and an exception from it surfaces through that
                // task.
                await Task.Run(() =>
                {
                    LibConnector.OnConnectedToHand();
                });

                return null;
            });

            BatteryLevelChanged = new Func<object, Task<object>>(async (message) =>
            {
                // The payload is turned into text and then parsed, so 87 or "87" both give 87. A
                // null payload throws NullReferenceException, and text such as "87.5" throws
                // FormatException.
                LibConnector.OnBatteryLevelChanged(int.Parse(message.ToString()));
                return null;
            });
            ReadingStarted = new Func<object, Task<object>>(async (message) =>
            {
                LibConnector.OnReadingStarted();
                return null;
            });
            WritingStarted = new Func<object, Task<object>>(async (message) =>
            {
                LibConnector.OnWritingStarted();
                return null;
            });
            ConfigInSync = new Func<object, Task<object>>(async (message) =>
            {
                // Waits about one second, then runs OnConfigInSync on the thread pool, so the
                // invoker's task finishes no sooner than 1000 ms after the call.
                await Task.Delay(1000);
                await Task.Run(() =>
                {
                    LibConnector.OnConfigInSync();
                });

                return null;
            });
            ConfigOutOfSync = new Func<object, Task<object>>(async (message) =>
            {
                LibConnector.OnConfigOutOfSync();
                return null;
            });

            CurrentButtonIndexDidChange = new Func<dynamic, Task<object>>(async (arg) =>
            {
                // The change is forwarded only when both button and index are present; if either
                // is null, nothing reaches the connector and the task still completes with null.
                if (!(arg.button == null || arg.index == null))
                {

                    LibConnector.OnCurrentButtonIndexDidChange(arg.button, arg.index);
                }


                return null;
            });
            CurrentGripDidChange = new Func<dynamic, Task<object>>(async (arg) =>
            {
                // The payload stays dynamic, so the connector overload is chosen at runtime from
                // its actual type; the three game handlers below forward the same way.
                LibConnector.OnCurrentGripDidChange(arg);
                return null;
            });
            PollingStopped = new Func<object, Task<object>>(async (arg) =>
            {
                LibConnector.OnPollingStopped();
                return null;
            });
            PollingStarted = new Func<object, Task<object>>(async (arg) =>
            {
                LibConnector.OnPollingStarted();
                return null;
            });
            AlarmTriggered = new Func<object, Task<object>>(async (arg) =>
            {
                LibConnector.OnAlarmTriggered();
                return null;
            });
            AlarmStopped = new Func<object, Task<object>>(async (arg) =>
            {
                LibConnector.OnAlarmsStopped();
                return null;
            });
            DeviceDisconnected = new Func<dynamic, Task<object>>(async (arg) =>
            {
                // A null payload becomes code 0; otherwise the value is converted to int at
                // runtime, so a payload of 3 gives code 3.
                int code = arg != null ? (int)arg : 0;
                LibConnector.OnDisconnectedFromHand(code);
                // A disconnect also reports polling as stopped, after the disconnect itself has
                // been reported.
                LibConnector.OnPollingStopped();
                return null;
            });

            GameStarted = new Func<dynamic, Task<object>>(async (arg) =>
            {
                LibConnector.OnGameStarted(arg);
                return null;
            });
            GameData = new Func<dynamic, Task<object>>(async (arg) =>
            {
                LibConnector.OnGameData(arg);
                return null;
            });
            GameEnd = new Func<dynamic, Task<object>>(async (arg) =>
            {
                LibConnector.OnGameEnd(arg);
                return null;
            });
            DiagnosticsStarted = new Func<dynamic, Task<object>>(async (arg) =>
            {
                // Like ConnectedToHand, the three diagnostics handlers pass their payload
                // unchanged to the connector on the thread pool and complete after the connector
                // returns.
                await Task.Run(() =>
                {
                    LibConnector.OnDiagnosticsStarted(arg);
                });

                return null;
            });
            DiagnosticsUpdated = new Func<dynamic, Task<object>>(async (arg) =>
            {
                await Task.Run(() =>
                {
                    LibConnector.OnDiagnosticsUpdated(arg);
                });
                return null;
            });
            DiagnosticsEnded = new Func<dynamic, Task<object>>(async (arg) =>
            {
                await Task.Run(() =>
                {
                    LibConnector.OnDiagnosticsEnded(arg);
                });

                return null;
            });
            AutoSaveDisabled = new Func<object, Task<object>>(async (arg) =>
            {
                // These two carry no data: the payload is ignored and only the state change is
                // forwarded.
                LibConnector.OnAutoSaveDisabled();
                return null;
            });
            AutoSaveEnabled = new Func<object, Task<object>>(async (arg) =>
            {
                LibConnector.OnAutoSaveEnabled();
                return null;
            });
        }

        /// <summary>
        /// Receives the name and data that EventRaised unpacks from its payload.
        /// </summary>
        private void HandleEvent(string eventName, dynamic data)
        {
        }
    }
}
