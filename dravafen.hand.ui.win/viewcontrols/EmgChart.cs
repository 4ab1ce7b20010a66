/*
 * Plots two scrolling sensor traces, open and close, against time, with threshold sliders in live
 * mode and checkpoint rectangles in game mode. Samples reach OpenBuffer and CloseBuffer in one of
 * two ways: DataIn appends each live reading, or a game-data event replaces both buffers and the
 * checkpoint list as a whole. A 30 ms timer marshals Redraw onto the UI thread, which draws the
 * traces and checkpoints against one shared "now" and then drops samples older than
 * SecondsVisible. SetHandInterface must run after construction and after GameMode is set, because
 * GameMode decides which events it subscribes. The buffers and checkpoint lists are touched from
 * timer, event and UI threads, so they are accessed under lock(this).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using dravafen.hand.interfaces;
using System.Threading;
using System.Timers;
using System.Windows.Media.Animation;
using dravafen.hand.interfaces.eventargs;
using dravafen.hand.sharedlibraryconnector;
namespace dravafen.hand.ui.win.viewcontrols
{
    /// <summary>
    /// Interaction logic for EmgChart.xaml
    /// </summary>
    public partial class EmgChart : UserControl
    {

        /// <summary>
        /// Master switch tested at the top of most methods; when false the control ignores incoming
        /// data, redraws and slider moves, and the collision helpers return 0.
        /// </summary>
        bool controlEnabled = true;

        /// <summary>
        /// Outcome of one checkpoint; mapStringToStatusEnum turns the payload's status text into a
        /// value, and getCheckPointImage turns the value into an image suffix.
        /// </summary>
        public enum Status
        {
            INCOMPLETE,SUCCEEDED,FAILED
        }
        public enum GameTypes
        {
            HOLD,LONG_HOLD,DOUBLE_PULSE,CO_CONTRACTION,LONG_CO_CONTRACTION
        }

        /// <summary>
        /// Full horizontal time span in seconds, including the FutureSecondsVisible part. It is
        /// used as a divisor when placing points, the now line and checkpoints, so it must be
        /// positive for those positions to be meaningful.
        /// </summary>
        public int SecondsVisible { get; set; }

        /// <summary>
        /// Seconds kept on the right for upcoming events. With SecondsVisible 10 and this at 2, the
        /// past 8 s fill the left 80% of the plot; at 0 the now line is hidden.
        /// </summary>
        public int FutureSecondsVisible { get; set; }

        /// <summary>
        /// Read by SetHandInterface and RefreshGridLines, so set it before either runs; it selects
        /// game events over raw sensor data and hides the voltage labels.
        /// </summary>
        public bool GameMode { get; set; }

        /// <summary>
        /// One game checkpoint in local time. Single-gate games fill only StartsAt and EndsAt; the
        /// other games also fill a start-gate window and an end-gate window, and each window is
        /// drawn as its own rectangle.
        /// </summary>
        public class DataBox
        {
            public DateTime StartsAt { get; set; }
            public DateTime EndsAt { get; set; }
            public DateTime MinStartGateTime { get; set; }
            public DateTime MaxStartGateTime { get; set; }
            public DateTime MinEndGateTime { get; set; }
            public DateTime MaxEndGateTime { get; set; }
            public Status SuccessFlag { get; set; }
            public int GameType { get; set; }
        }

        /// <summary>
        /// Replaced in full on every game-data event; entry i is drawn with CheckpointRects[i] and
        /// CheckpointRectsB[i].
        /// </summary>
        private List<DataBox> CheckpointsBuffer = new List<DataBox>();

        /// <summary>
        /// Rectangle pools that grow lazily in RenderCheckpoints to match the checkpoint count;
        /// ClearGameData is the only place that empties them. This one holds the single-gate box or
        /// the start gate.
        /// </summary>
        private List<Rectangle> CheckpointRects = new List<Rectangle>();
        /// <summary>
        /// End-gate rectangles; for single-gate games they are still created but stay hidden.
        /// </summary>
        private List<Rectangle> CheckpointRectsB = new List<Rectangle>();


        public Color BorderColor { get; set; }
        private Color openSensorLineColor { get; set; }
        /// <summary>
        /// Pushes the colour to both open sliders and both open threshold lines; RenderBuffer reads
        /// it again on each frame for the trace. Because the setter touches named child elements,
        /// it must run on the UI thread after InitializeComponent.
        /// </summary>
        public Color OpenSensorLineColor { 
            get {return openSensorLineColor;} 
            set { openSensorLineColor = value; 
                sliderOpenMax.Foreground = new SolidColorBrush(value);
                sliderOpenMin.Foreground = new SolidColorBrush(value);
                openMaxLine.Stroke = new SolidColorBrush(value);
                openMinLine.Stroke = new SolidColorBrush(value);
            } 
        }

        private Color closeSensorLineColor { get; set; }
        public Color CloseSensorLineColor { 
            get {return closeSensorLineColor;} 
            set { closeSensorLineColor = value; 
                sliderCloseMax.Foreground = new SolidColorBrush(value);
                sliderCloseMin.Foreground = new SolidColorBrush(value);
                // Close threshold lines keep the hue but use alpha 0xAA (170 of 255), so they are
                // drawn partly transparent while the sliders stay opaque.
                closeMaxLine.Stroke = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0xAA, value.R,value.G,value.B));
                closeMinLine.Stroke = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0xAA, value.R, value.G, value.B));
            } 
        }
        public int BorderWidth { get; set; }

        /// <summary>
        /// Set by SetHandInterface; the slider handlers and LoadAllFromLib dereference it, and
        /// these are attached only in that method.
        /// </summary>
        private ISharedLibraryInterface HandInterface;
        /// <summary>
        /// Samples kept oldest first; TrimBuffers depends on this order because it removes only
        /// from the front.
        /// </summary>
        List<DataPoint> OpenBuffer;
        List<DataPoint> CloseBuffer;

        private double minValue;
        /// <summary>
        /// Changes only the open sliders' range, not the close sliders'; the grid is then rebuilt.
        /// </summary>
        public double MinValue
        {
            get { return minValue; }
            set
            {
                minValue = value;
                sliderOpenMin.Minimum = value;
                sliderOpenMax.Minimum = value;
                RefreshGridLines();
            }
        }

        private double maxValue;
        /// <summary>
        /// Top of the vertical scale: RenderBuffer divides sample values by it, and grid labels
        /// count down from it.
        /// </summary>
        public double MaxValue
        {
            get { return maxValue; }
            set
            {
                maxValue = value;
                sliderOpenMin.Maximum = value;
                sliderOpenMax.Maximum = value;
                if(controlEnabled)
                {
                    RefreshGridLines();
                }
            }
        }

        private Color gridLineColor;
        public System.Windows.Media.Color GridLineColor
        {
            get { return gridLineColor; }
            set
            {
                gridLineColor = value;

                if (controlEnabled)
                {
                    RefreshGridLines();
                }
            }

        }

        /// <summary>
        /// The checkpoint rectangles are removed from the visual tree synchronously on the UI
        /// thread, and then the lists are emptied under the lock. Both steps are needed so the next
        /// RenderCheckpoints recreates rectangles whose indices line up with the new checkpoints.
        /// </summary>
        public void ClearGameData()
        {
            if (!controlEnabled) return;

            this.Dispatcher.Invoke(() =>
            {
            this.gridCheckpoints.Children.Clear();
            });
            lock (this)
            {
                this.CheckpointRects.Clear();
                this.CheckpointRectsB.Clear();
                this.CheckpointsBuffer.Clear();
            }
        }

        /// <summary>
        /// Write-only; setting it also forces a 1-pixel outline.
        /// </summary>
        public Color GraphBorderColor
        {
            set
            {
                this.chartBackground.Stroke = new SolidColorBrush(value);
                this.chartBackground.StrokeThickness = 1;
            }
        }

        /// <summary>
        /// True while LoadAllFromLib applies thresholds read from the library; the slider handlers
        /// then only move their lines and do not write values back.
        /// </summary>
        private bool IsLoading = false;


        /// <summary>
        /// The buffers are created before InitializeComponent so the lists exist before the XAML is
        /// loaded.
        /// </summary>
        public EmgChart()
        {
            OpenBuffer = new List<DataPoint>();
            CloseBuffer = new List<DataPoint>();
            CheckpointsBuffer = new List<DataBox>();
            InitializeComponent();

            if (controlEnabled)
            {
                System.Timers.Timer simTimer = new System.Timers.Timer() { Interval = 100, AutoReset = true };
                simTimer.Elapsed += new ElapsedEventHandler(t_Elapsed);

                // Ticks about 33 times a second on a thread-pool thread; each tick goes through
                // RedrawTimer_Elapsed to the UI thread.
                System.Timers.Timer refreshDisplay = new System.Timers.Timer() { Interval = 30, AutoReset = true };
                refreshDisplay.Elapsed += RedrawTimer_Elapsed;
                refreshDisplay.Start();
            }
        }

        /// <summary>
        /// Dispatcher.Invoke blocks this timer thread until Redraw finishes on the UI thread; any
        /// exception from marshalling or drawing is swallowed here.
        /// </summary>
        private void RedrawTimer_Elapsed(Object sender, ElapsedEventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    Redraw();
                });
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// State for the random walk in t_Elapsed: the current open and close values and the
        /// direction each is moving.
        /// </summary>
        double lastopen = 0;
        double lastclose = 0;
        bool openUp = true;
        bool closeUp = true;
        /// <summary>
        /// Produces a synthetic signal. Each call moves each value up or down by a random step in
        /// [0, 0.25), clamps it to [0, MaxValue] and reverses direction at either bound, then
        /// passes the pair to DataIn, which applies its usual 1/51 scaling.
        /// </summary>
        void t_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                Random r = new Random();
                if (openUp) lastopen += (r.NextDouble() / 4); else lastopen -= (r.NextDouble() / 4);
                if (lastopen < 0) { lastopen = 0; openUp = true; }
                if (lastopen > MaxValue) { lastopen = maxValue; openUp = false; }

                if (closeUp) lastclose += (r.NextDouble() / 4); else lastclose -= (r.NextDouble() / 4);
                if (lastclose < 0) { lastclose = 0; closeUp = true; }
                if (lastclose > MaxValue) { lastclose = maxValue; closeUp = false; }

                // NextDouble above 0.95 happens about 5% of the time, so each trace reverses
                // direction at random roughly once every 20 ticks.
                if (r.NextDouble() > 0.95) openUp = !openUp;
                if (r.NextDouble() > 0.95) closeUp = !closeUp;

                DataIn(lastopen, lastclose);
            }
            catch (Exception ex) { throw; }


        }

        /// <summary>
        /// Wires the control to the hand library. The refresh events are attached in both modes;
        /// GameMode then decides between live sensor data with editable sliders and game events
        /// with hidden sliders.
        /// </summary>
        public void SetHandInterface(ISharedLibraryInterface handInterface)
        {
            if (!controlEnabled) return;

            // Restore, connect and successful-read events all reload the four thresholds through
            // RefreshUi.
            handInterface.RestoreComplete += RefreshUi;
            handInterface.ConnectedToHand += RefreshUi;
            handInterface.ReadingCompletedSuccessfully += RefreshUi;


            this.HandInterface = handInterface;
            // The slider ValueChanged handlers are attached only here, so threshold edits are sent
            // to the library only in live mode.
            if (!GameMode)
            {
                HandInterface.SensorData += HandInterface_SensorData;
                sliderCloseMax.ValueChanged += sliderCloseMax_ValueChanged;
                sliderCloseMin.ValueChanged += sliderCloseMin_ValueChanged;
                sliderOpenMax.ValueChanged += sliderOpenMax_ValueChanged;
                sliderOpenMin.ValueChanged += sliderOpenMin_ValueChanged;
            }
            else
            {
                HandInterface.GameStarted += HandInterface_GameStarted;
                HandInterface.GameData += handInterface_GameData;

                sliderCloseMax.Visibility = Visibility.Hidden;
                sliderCloseMin.Visibility = Visibility.Hidden;
                sliderOpenMax.Visibility = Visibility.Hidden;
                sliderOpenMin.Visibility = Visibility.Hidden;
            }
            // Rebuilt last so the labels and trigger line match the chosen mode.
            RefreshGridLines();
        }


        /// <summary>
        /// Starts a new game: ClearGameData runs first, from the raising thread, because it does
        /// its own dispatching; the visibility changes then run synchronously on the UI thread. The
        /// payload is dynamic, so options.sensor is resolved only at run time.
        /// </summary>
        private void HandInterface_GameStarted(object sender, ObjectEventArgs e)
        {
            dynamic gameData = e.Value;
            ClearGameData();


            this.Dispatcher.Invoke(() =>
                        {


                            if ((gameData.options.sensor == "OPEN") ||
                                (gameData.options.sensor == "BOTH"))
                            {
                                sliderOpenMax.Visibility = Visibility.Visible;
                                sliderOpenMin.Visibility = Visibility.Visible;
                                openMaxLine.Visibility = Visibility.Visible;
                                openMinLine.Visibility = Visibility.Visible;

                            }
                            else
                            {
                                sliderOpenMax.Visibility = Visibility.Hidden;
                                sliderOpenMin.Visibility = Visibility.Hidden;
                                openMaxLine.Visibility = Visibility.Hidden;
                                openMinLine.Visibility = Visibility.Hidden;
                            }

                            if ((gameData.options.sensor == "CLOSE") ||
                                (gameData.options.sensor == "BOTH"))
                            {
                                sliderCloseMax.Visibility = Visibility.Visible;
                                sliderCloseMin.Visibility = Visibility.Visible;
                                closeMaxLine.Visibility = Visibility.Visible;
                                closeMinLine.Visibility = Visibility.Visible;
                            }
                            else
                            {

                                sliderCloseMax.Visibility = Visibility.Hidden;
                                sliderCloseMin.Visibility = Visibility.Hidden;
                                closeMaxLine.Visibility = Visibility.Hidden;
                                closeMinLine.Visibility = Visibility.Hidden;
                            }

                            sliderOpenMax.Visibility = Visibility.Hidden;
                            sliderOpenMin.Visibility = Visibility.Hidden;
                            openMaxLine.Visibility = Visibility.Hidden;
                            openMinLine.Visibility = Visibility.Hidden;
                            sliderCloseMax.Visibility = Visibility.Hidden;
                            sliderCloseMin.Visibility = Visibility.Hidden;
                            closeMaxLine.Visibility = Visibility.Hidden;
                            closeMinLine.Visibility = Visibility.Hidden;
                        });
        }

        /// <summary>
        /// Reloads thresholds whenever the library reports a restore, a connection or a completed
        /// read.
        /// </summary>
        private void RefreshUi(object sender, NullEventArgs e)
        {
            if (!controlEnabled) return;


            LoadAllFromLib();
        }

        /// <summary>
        /// Reads the four raw thresholds one after another and converts them to graph units. If any
        /// read fails, the values not yet read stay 0. For example, all four at 0 give a max of
        /// 0.35 and a min of -0.35, which the slider then limits to its own range.
        /// </summary>
        private async void LoadAllFromLib()
        {

            // Raised before the awaits and lowered only after the synchronous Invoke below
            // returns, so every ValueChanged raised by those assignments sees it set.
            IsLoading = true;

            int openmax = 0;
            int openmin = 0;
            int closemax = 0;
            int closemin = 0;

            double scaledOpenMax = 0;
            double scaledOpenMin = 0;
            double scaledCloseMax = 0;
            double scaledCloseMin = 0;

            try
            {
                openmax = await HandInterface.getOpenSaturationThreshold();
                openmin = await HandInterface.getOpenNoiseThreshold();
                closemax = await HandInterface.getCloseSaturationThreshold();
                closemin = await HandInterface.getCloseNoiseThreshold();


                // Converts raw values to graph units: 204 becomes 4.0 and 51 becomes 1.0.
                scaledOpenMax = scaleForGraph(openmax);
                scaledOpenMin = scaleForGraph(openmin);
                scaledCloseMax = scaleForGraph(closemax);
                scaledCloseMin = scaleForGraph(closemin);

            }
            catch (Exception e)
            {

            }

            // The max and min are each clamped against the other's unclamped value, so a close
            // pair is pushed apart from both sides. For example, max 1.0 and min 0.8 become max
            // 1.15 and min 0.65.
            this.Dispatcher.Invoke(() =>
                {

                    try
                    {
                        sliderOpenMax.Value = handleMaxCollisions(scaledOpenMax, scaledOpenMin);
                        sliderOpenMin.Value = handleMinCollisions(scaledOpenMax, scaledOpenMin);
                        sliderCloseMax.Value = handleMaxCollisions(scaledCloseMax, scaledCloseMin);
                        sliderCloseMin.Value = handleMinCollisions(scaledCloseMax, scaledCloseMin);
                    }
                    catch (Exception e)
                    {

                    }
                });

            IsLoading = false;
        }

        /// <summary>
        /// Inverse of the "* 51" in the slider handlers; a raw 255 becomes 5.0. The write-back
        /// truncates, so 4.99 becomes 254.
        /// </summary>
        private double scaleForGraph(int value)
        {
            return ((value) / 51d);
        }


        /// <summary>
        /// Rebuilds all game state from a full snapshot: both lists are cleared, then refilled from
        /// the payload's checkpoints and pulses, all under the lock that Redraw also takes. A
        /// malformed payload throws partway, the exception is swallowed, and the buffers are left
        /// partly filled.
        /// </summary>
        private void handInterface_GameData(object sender, ObjectEventArgs e)
        {
            lock (this)
            try
            {
                dynamic gameData = e.Value;
                

                // The game id decides which checkpoint fields are read and, later, how the
                // checkpoint is drawn.
                int gameId = (int)gameData.options.id;

                CheckpointsBuffer.Clear();
                foreach (var checkpoint in gameData.checkpoints)
                {
                    DataBox dataBox = new DataBox();

                    // Single-gate games carry startGateTime and endGateTime; the other games carry
                    // startTime and endTime plus separate start and end gate windows.
                    if (isSingleGateGame(gameId))
                    {
                        dataBox.StartsAt = ParseDoubleAsDate(checkpoint.startGateTime);
                        dataBox.EndsAt = ParseDoubleAsDate(checkpoint.endGateTime);
                    }
                    else
                    {

                        dataBox.StartsAt = ParseDoubleAsDate(checkpoint.startTime);
                        dataBox.EndsAt = ParseDoubleAsDate(checkpoint.endTime);
                        dataBox.MinStartGateTime = ParseDoubleAsDate(checkpoint.minStartGateTime);
                        dataBox.MaxStartGateTime = ParseDoubleAsDate(checkpoint.maxStartGateTime);

                        dataBox.MinEndGateTime = ParseDoubleAsDate(checkpoint.minEndGateTime);
                        dataBox.MaxEndGateTime = ParseDoubleAsDate(checkpoint.maxEndGateTime);
                    }
                    // Status text becomes an enum; any unrecognised value counts as incomplete.
                    dataBox.SuccessFlag = mapStringToStatusEnum(checkpoint.status);

                    dataBox.GameType = gameId;


                    CheckpointsBuffer.Add(dataBox);

                }

                // Pulses replace the live traces. Only the chosen sensor's buffer is filled, so
                // the other line has no points and draws nothing.
                OpenBuffer.Clear();
                CloseBuffer.Clear();
                foreach (var pulse in gameData.pulses)
                {
                    // Pulse timestamps are milliseconds since the Unix epoch and can lie in the
                    // future, which places them in the area right of the now line.
                    DateTime pulseTime = ParseDoubleAsDate(pulse.timestamp);
                    if (((gameData.options.sensor == "OPEN") ||
                    (gameData.options.sensor == "BOTH")) )
                    {
                        OpenBuffer.Add(new DataPoint
                        {
                            SensorValue = (pulse.openDisplay / 51d),
                            Time = pulseTime
                        });
                       
                    }

                    if (((gameData.options.sensor == "CLOSE") ||
                    (gameData.options.sensor == "BOTH")))
                    {
                        CloseBuffer.Add(new DataPoint
                        {
                            SensorValue = (pulse.closeDisplay / 51d),
                            Time = pulseTime
                        });
                    }
                }

                

                
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Ids 2 and 3 are drawn as one rectangle spanning the gate; every other id is drawn as a
        /// start-gate rectangle and an end-gate rectangle.
        /// </summary>
        private bool isSingleGateGame(int gameId)
        {
            return gameId == 2 || gameId == 3;
        }

        /// <summary>
        /// Exact, case-sensitive match against "SUCCEEDED" and "FAILED"; null and any other text
        /// give INCOMPLETE.
        /// </summary>
        private Status mapStringToStatusEnum(string str)
        {
            if (str == Status.SUCCEEDED.ToString())
            {
                return Status.SUCCEEDED;
            }
            else if (str == Status.FAILED.ToString())
            {
                return Status.FAILED;
            }
            else {
                return Status.INCOMPLETE;
            }

        }

        /// <summary>
        /// Runs on whatever thread raises the event; DataIn takes the lock and does the scaling.
        /// </summary>
        private void HandInterface_SensorData(object sender, ObjectEventArgs e)
        {

            this.DataIn(e.Value.openSensorInput, e.Value.closeSensorInput);
        }

        /// <summary>
        /// One reference time is used for both traces and the checkpoints so they scroll together.
        /// Trimming happens after rendering, inside the same lock, so buffers never shrink while
        /// they are being drawn.
        /// </summary>
        private void Redraw()
        {
            if (!controlEnabled) return;


            DateTime refTime = DateTime.Now;
            lock (this)
            {
                RenderBuffer(CloseBuffer, this.CloseSensorLineColor, refTime, this.closeSensorLine);
                RenderBuffer(OpenBuffer, this.OpenSensorLineColor, refTime, this.openSensorLine);
                RenderCheckpoints(CheckpointsBuffer, refTime);
                TrimBuffers();
            }
        }


        /// <summary>
        /// Draws one dashed horizontal line per whole unit from MaxValue at the top down toward
        /// MinValue, each with a right-aligned label when not in game mode. For example, Min 0, Max
        /// 5 and a plot height of 200 give six lines at y 0, 40, ... 200, labelled 5v down to 0v. A
        /// non-whole range such as 0 to 5.5 stops at 5 steps, leaving the last line above the
        /// bottom.
        /// </summary>
        private void RefreshGridLines()
        {
            if (!controlEnabled) return;


            try
            {
                // Guards calls from property setters that arrive before the named element exists.
                if (gridLines == null)
                    return;

                // Prevents dividing by a zero range.
                if (this.maxValue == this.minValue)
                    return;

                Color gridlineColor = this.gridLineColor;


                // Uses the explicitly set Width and Height; if these are left to automatic layout
                // they are NaN and every position becomes NaN.
                double width = this.Width - this.gridGraph.Margin.Left - this.gridGraph.Margin.Right;
                double height = this.Height - this.gridGraph.Margin.Top - this.gridGraph.Margin.Bottom;

                gridLines.Children.Clear();
                for (double i = 0; i <= this.MaxValue - this.MinValue; i++)
                {
                    try
                    {
                        Line line = new Line();
                        line.X1 = 0;
                        line.X2 = width;
                        line.Y1 = ((i / (this.MaxValue - this.MinValue)) * height);
                        line.Y2 = line.Y1;
                        line.Stroke = new SolidColorBrush(gridlineColor);
                        line.StrokeThickness = 1;
                        line.StrokeDashArray = new DoubleCollection { 2 };

                        
                        gridLines.Children.Add(line);
                        

                        if (!this.GameMode)
                        {
                            System.Windows.Controls.Label volts = new System.Windows.Controls.Label();

                            volts.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                            volts.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                            volts.Margin = new Thickness(0, (int)line.Y1 - 25, 10, 0);
                            volts.Foreground = new SolidColorBrush(Colors.Black);
                            volts.FontSize = 13;

                            // In the custom format "0v" the v is a literal, so the label reads
                            // like "5v".
                            volts.Content = (this.maxValue - i).ToString("0v");
                            gridLines.Children.Add(volts);
                        }


                    }
                    catch (Exception e)
                    {

                    }
                }


                // Places the game trigger line a quarter of the plot height below the top.
                if (this.GameMode)
                {
                    triggerLine.Visibility = Visibility.Visible;
                    triggerLine.Margin = new Thickness(0, 0.25*height, 0,0);
                }

                if (FutureSecondsVisible > 0)
                {
                    nowLine.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    // (S - F) / S of the width; with S 10, F 2 and a width of 500 the now line
                    // sits at x 400.
                    nowLine.Margin = new System.Windows.Thickness((((double)SecondsVisible - (double)FutureSecondsVisible) / ((double)SecondsVisible)) * width, 0, 0, 0);
                }
                else 
                {
                    nowLine.Visibility = Visibility.Hidden;
                }
                
            }
            catch (Exception e)
            {

            }

        }

        /// <summary>
        /// Turns a buffer into polyline points. The past region runs from x 0 to width minus the
        /// future padding, and a sample's age divided by (SecondsVisible - FutureSecondsVisible)
        /// seconds gives its distance leftward from the now line. A new PointCollection is assigned
        /// on each frame.
        /// </summary>
        private void RenderBuffer(List<DataPoint> buffer, Color lineColor, DateTime refTime, Polyline target)
        {
            if (!controlEnabled) return;

            lock (this)
            {
                try
                {
                    double width = this.Width - this.gridGraph.Margin.Left - this.gridGraph.Margin.Right;
                    double height = this.Height - this.gridGraph.Margin.Top - this.gridGraph.Margin.Bottom;

                    PointCollection myPointCollection = new PointCollection();



                    int timeFrame = (SecondsVisible - FutureSecondsVisible) * 1000;
                    double paddingOffset = ((double)FutureSecondsVisible / (double)SecondsVisible) * width;
                    for (int i = 0; i < buffer.Count; i++)
                    {
                        // With width 500, S 10 and F 2, the padding is 100 and the time frame is
                        // 8000 ms, so a 4000 ms old sample lands at 400 - 400 * 0.5 = 200. Samples
                        // more than 8 s old get a negative x, and future samples land right of
                        // 400.
                        double x = width - paddingOffset - ((width - paddingOffset) * (refTime.Subtract(buffer[i].Time).TotalMilliseconds / timeFrame));
                        // Scales against MaxValue with 0 at the bottom: a value of 2.5 with Max 5
                        // and height 200 gives y 100.
                        double y = height - height * buffer[i].SensorValue / this.MaxValue;
                        Point p = new Point(x, y);
                        myPointCollection.Add(p);
                    }


                    target.Stroke = new SolidColorBrush(lineColor);
                    target.StrokeThickness = 2;

                    target.Points = myPointCollection;

                }
                catch (Exception ex)
                {

                }

            }
        }
        /// <summary>
        /// Creates a hidden rectangle starting 15% down the plot and 10% of its height tall, and
        /// adds it to gridCheckpoints. Callers must be on the UI thread.
        /// </summary>
        private Rectangle createRect(double h)
        {

            
            Rectangle refCheckRect = new Rectangle();
            
            refCheckRect.Margin = new Thickness(0,h * 0.15,0,0);
            refCheckRect.Height = h * 0.1;
            gridCheckpoints.Children.Add(refCheckRect);
            refCheckRect.Visibility = Visibility.Hidden;
            return refCheckRect;
        }

        /// <summary>
        /// Shows each checkpoint whose span lies wholly inside [now - (S - F), now + F] and hides
        /// the rest. Motion comes from a one-time animation rather than from per-frame positioning.
        /// It runs inside Redraw's lock and relies on checkpoints arriving in start order, because
        /// the loop stops at the first one that begins past the window.
        /// </summary>
        private void RenderCheckpoints(List<DataBox> buffer, DateTime refTime)
        {
            if (!controlEnabled) return;

            DateTime minDate = refTime.AddSeconds(-1 * (this.SecondsVisible - this.FutureSecondsVisible));
            DateTime maxDate = refTime.AddSeconds(this.FutureSecondsVisible);
            double width = this.Width - this.gridGraph.Margin.Left - this.gridGraph.Margin.Right;
            double height = this.Height - this.gridGraph.Margin.Top - this.gridGraph.Margin.Bottom;

            // Pixels per millisecond across the full width; 500 px over 10 s is 0.05, so a 1.5 s
            // checkpoint is 75 px wide.
            double ppms = width / (this.SecondsVisible * 1000);

       
                   
                   

            // The pools only grow, so a shorter checkpoint list leaves extra rectangles unused.
            while (CheckpointRects.Count < buffer.Count)
            {
                Rectangle r = createRect(height);
              
                CheckpointRects.Add(r);
                }

            while (CheckpointRectsB.Count < buffer.Count)
            {
                Rectangle r = createRect(height);

                CheckpointRectsB.Add(r);
            }


            for (int i = 0; i < buffer.Count(); i++)
            {
                try
                {
                    DataBox dataBox = buffer[i];
                    Rectangle refCheckRect = CheckpointRects[i];

                    if (isSingleGateGame(dataBox.GameType))
                    { 
                        // Checkpoints after this one are left in whatever state earlier frames
                        // gave them.
                        if (dataBox.StartsAt > maxDate) break;

                        if ((dataBox.StartsAt > minDate) && (dataBox.EndsAt < maxDate))
                        {
                            refCheckRect.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;

                            // Only a rectangle without a translate transform is positioned. After
                            // that, its animation carries it left and later frames only refresh
                            // the fill and visibility.
                            if (!(refCheckRect.RenderTransform is TranslateTransform))
                            {

                                // The start's x on the full-width scale, animated to 0 over the
                                // time until the start reaches the left edge. With S 10, F 2 and a
                                // width of 500, a box starting exactly at the right edge begins at
                                // x 500 and slides to 0 in 10 s, which is 50 px/s, matching ppms.
                                TranslateTransform trans = new TranslateTransform(width - maxDate.Subtract(dataBox.StartsAt).TotalMilliseconds * ppms, 0);
                                TimeSpan ts = dataBox.StartsAt.Subtract(minDate);
                                refCheckRect.RenderTransform = trans;
                                DoubleAnimation a = new DoubleAnimation(0, new Duration(ts));
                                trans.BeginAnimation(TranslateTransform.XProperty, a);

                                refCheckRect.Width = dataBox.EndsAt.Subtract(dataBox.StartsAt).TotalMilliseconds * ppms;
                                refCheckRect.UseLayoutRounding = false;
                                refCheckRect.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                            }
                           
                            
                            // Id 2 uses the "doublepulse" images; the other single-gate id uses
                            // "pulse".
                            String key = dataBox.GameType == 2 ? "doublepulse": "pulse";

                            refCheckRect.Fill = getCheckPointImage(dataBox.SuccessFlag, key);

                            refCheckRect.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            refCheckRect.Visibility = Visibility.Hidden;
                        }
                    }
                    else {

                        // For two-gate games, the stop test and the start-gate visibility use the
                        // minimum start-gate time; the end gate below is tested on its own window.
                        if (dataBox.MinStartGateTime > maxDate) break;

                        if ((dataBox.MinStartGateTime > minDate) && (dataBox.MaxStartGateTime < maxDate))
                        {
                            refCheckRect.Visibility = Visibility.Visible;
                            refCheckRect.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;

                            if (!(refCheckRect.RenderTransform is TranslateTransform))
                            {

                                TranslateTransform trans = new TranslateTransform(width - maxDate.Subtract(dataBox.MinStartGateTime).TotalMilliseconds * ppms, 0);
                                TimeSpan ts = dataBox.MinStartGateTime.Subtract(minDate);
                                refCheckRect.RenderTransform = trans;
                                DoubleAnimation a = new DoubleAnimation(0, new Duration(ts));
                                trans.BeginAnimation(TranslateTransform.XProperty, a);

                                // The rectangle spans the allowed window for the start gate; the
                                // end gate below follows the same placement rules.
                                refCheckRect.Width = (dataBox.MaxStartGateTime.Subtract(dataBox.MinStartGateTime).TotalMilliseconds) * ppms;
                                refCheckRect.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                                refCheckRect.UseLayoutRounding = false;
                            }
                            refCheckRect.Fill = getCheckPointImage(dataBox.SuccessFlag, "stripeup");
                        }
                        else
                        {
                            refCheckRect.Visibility = Visibility.Hidden;
                           
                        }

                        // The end gate is handled whether or not the start gate was shown.
                        refCheckRect = CheckpointRectsB[i];
                        if ((dataBox.MinEndGateTime > minDate) && (dataBox.MaxEndGateTime < maxDate))
                        {
                            refCheckRect.Visibility = Visibility.Visible;
                            refCheckRect.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;

                            if (!(refCheckRect.RenderTransform is TranslateTransform))
                            {

                                TranslateTransform trans = new TranslateTransform(width - maxDate.Subtract(dataBox.MinEndGateTime).TotalMilliseconds * ppms, 0);
                                TimeSpan ts = dataBox.MinEndGateTime.Subtract(minDate);
                                refCheckRect.RenderTransform = trans;
                                DoubleAnimation a = new DoubleAnimation(0, new Duration(ts));
                                trans.BeginAnimation(TranslateTransform.XProperty, a);

                                refCheckRect.Width = (dataBox.MaxEndGateTime.Subtract(dataBox.MinEndGateTime).TotalMilliseconds) * ppms;
                                refCheckRect.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                                refCheckRect.UseLayoutRounding = false;
                            }
                            refCheckRect.Fill = getCheckPointImage(dataBox.SuccessFlag, "stripedown");
                        }
                        else
                        {
                            refCheckRect.Visibility = Visibility.Hidden;
                        }

                    }

                    this.Dispatcher.Invoke(() =>{
                        this.InvalidateVisual();
                    });
                    
                }
                catch (Exception e)
                {

                }


            }
        }

        /// <summary>
        /// Builds the file name from the key and the status: "pulse" with SUCCEEDED gives
        /// pulsegreen.png, FAILED gives pulsered.png and INCOMPLETE gives pulse.png.
        /// </summary>
        private ImageBrush getCheckPointImage(Status status, String key)
        {
            if (status == Status.SUCCEEDED)
            {
                return GetImageBrush(key + "green.png");
            }
            else if (status == Status.FAILED)
            {
                return GetImageBrush(key + "red.png");
            }
            else {
                 return GetImageBrush(key + ".png");
            }
            
        }

        /// <summary>
        /// Callable from any thread. It scales raw readings by 1/51 and appends one point to each
        /// buffer under the lock; appending at the end keeps the buffers in time order for
        /// TrimBuffers.
        /// </summary>
        public void DataIn(double openSensorValue, double closeSensorValue)
        {
            if (!controlEnabled) return;


            lock (this)
            try
            {
                openSensorValue = openSensorValue / 51;
                closeSensorValue = closeSensorValue / 51;
                // Both points share one timestamp so the two traces stay aligned.
                DateTime now = DateTime.Now;

                DataPoint newPoint = new DataPoint
                {
                    SensorValue = closeSensorValue,
                    Time = now
                };

                CloseBuffer.Add(newPoint);

                newPoint = new DataPoint
                {
                    SensorValue = openSensorValue,
                    Time = now
                };

                OpenBuffer.Add(newPoint);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Removes points older than SecondsVisible from the front of each buffer and stops at the
        /// first newer one. The cutoff uses the full span, so points between S - F and S seconds
        /// old are kept even though they are drawn left of x 0.
        /// </summary>
        private void TrimBuffers()
        {
            if (!controlEnabled) return;


            DateTime tooOld = DateTime.Now.AddSeconds(-1 * this.SecondsVisible);
            while ((OpenBuffer.Count > 0) && OpenBuffer[0].Time < tooOld)
            {
                OpenBuffer.RemoveAt(0);
            }

            while ((CloseBuffer.Count > 0) && CloseBuffer[0].Time < tooOld)
            {
                CloseBuffer.RemoveAt(0);
            }
        }



        /// <summary>
        /// Outside loading, keeps the max at least 0.35 above the min and sends value * 51,
        /// truncated, to the library. Setting Value inside its own handler raises the event again
        /// only if clamping changed the value, and the nested call finds it already clamped. The
        /// line is then placed from the top: value 4, Maximum 5 and page height 200 give 40, drawn
        /// at margin 38.
        /// </summary>
        private void sliderOpenMax_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!controlEnabled) return;


            if (!IsLoading)
            {
                sliderOpenMax.Value = handleMaxCollisions(sliderOpenMax.Value, sliderOpenMin.Value);
                HandInterface.setOpenSaturationThreshold((int)(sliderOpenMax.Value * 51));
            }

            Double pageHeight = this.Height - this.gridGraph.Margin.Top - this.gridGraph.Margin.Bottom;
            Double yposOpenMax = pageHeight - ((sliderOpenMax.Value) / (sliderOpenMax.Maximum)) * pageHeight;


            openMaxLine.Margin = new Thickness(0, yposOpenMax - 2, 0, 0);
        }

        /// <summary>
        /// The min line is placed from the bottom, using the open max slider's Maximum as the
        /// scale; value 1, Maximum 5 and height 200 give a bottom margin of 38.
        /// </summary>
        private void sliderOpenMin_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!controlEnabled) return;


            if (!IsLoading)
            {
                sliderOpenMin.Value = handleMinCollisions(sliderOpenMax.Value, sliderOpenMin.Value);
                HandInterface.setOpenNoiseThreshold((int)(sliderOpenMin.Value * 51));
            }
            Double pageHeight = this.Height - this.gridGraph.Margin.Top - this.gridGraph.Margin.Bottom;
            Double yposOpenMin = ((sliderOpenMin.Value) / (sliderOpenMax.Maximum)) * pageHeight;

            openMinLine.Margin = new Thickness(0, 0, 0, yposOpenMin - 2);
        }
        
        /// <summary>
        /// Same as the open max handler, but the scale uses the close max slider's Maximum, which
        /// the MaxValue setter does not change.
        /// </summary>
        private void sliderCloseMax_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!controlEnabled) return;


            if (!IsLoading)
            {
                sliderCloseMax.Value = handleMaxCollisions(sliderCloseMax.Value, sliderCloseMin.Value);
                HandInterface.setCloseSaturationThreshold((int)(sliderCloseMax.Value * 51));

            }
            Double pageHeight = this.Height - this.gridGraph.Margin.Top - this.gridGraph.Margin.Bottom;
            Double yposCloseMax = pageHeight - ((sliderCloseMax.Value) / (sliderCloseMax.Maximum)) * pageHeight;


            closeMaxLine.Margin = new Thickness(0, yposCloseMax - 2, 0, 0);
        }

        /// <summary>
        /// Same as the open min handler, against the close sliders.
        /// </summary>
        private void sliderCloseMin_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!controlEnabled) return;


            if (!IsLoading)
            {
                sliderCloseMin.Value = handleMinCollisions(sliderCloseMax.Value, sliderCloseMin.Value);
              
                HandInterface.setCloseNoiseThreshold((int)(sliderCloseMin.Value * 51));
            }
            Double pageHeight = this.Height - this.gridGraph.Margin.Top - this.gridGraph.Margin.Bottom;
            Double yposCloseMin = ((sliderCloseMin.Value) / (sliderCloseMax.Maximum)) * pageHeight;
            
            closeMinLine.Margin = new Thickness(0,0,0, yposCloseMin-2);
           
        }

    /// <summary>
    /// Raises the max to min + 0.35 when it sits closer; max 1.0 and min 0.9 give 1.25. In raw
    /// units 0.35 is 17.85.
    /// </summary>
    private double handleMaxCollisions(double sliderMaxValue, double sliderMinValue)
    {
        if (!controlEnabled) return 0;

        var arbitraryGap = 0.35;
        var boundarySliderMaxValue = sliderMinValue + arbitraryGap;
        return sliderMaxValue < boundarySliderMaxValue ? boundarySliderMaxValue : sliderMaxValue;
    }

/// <summary>
/// Lowers the min to max - 0.35 when it sits closer; max 1.0 and min 0.9 give 0.65.
/// </summary>
private double handleMinCollisions(double sliderMaxValue, double sliderMinValue)
    {
        if (!controlEnabled) return 0;

        var arbitraryGap = 0.35;
        var boundarySliderMinValue = sliderMaxValue - arbitraryGap;
        return sliderMinValue > boundarySliderMinValue ? boundarySliderMinValue : sliderMinValue;
    }

/// <summary>
/// Treats the value as milliseconds since the Unix epoch in UTC and converts it to local time, so
/// game timestamps compare directly with the DateTime.Now values used for live samples and the
/// render window.
/// </summary>
public static DateTime ParseDoubleAsDate(double d)
        {
            DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            dtDateTime = dtDateTime.AddMilliseconds(d);
            return dtDateTime.ToLocalTime();
        }
        /// <summary>
        /// Loads an image from the images/icons folder of the named assembly through a pack URI; a
        /// new bitmap and brush are made on each call.
        /// </summary>
        private static ImageBrush GetImageBrush(string imageName)
        {
            var img = new BitmapImage(new Uri("pack://application:,,,/JalmeVan;component/images/icons/" + imageName, UriKind.Absolute));

            return new ImageBrush(img);
        }

        /// <summary>
        /// One sample: its arrival or payload time and a value already divided by 51.
        /// </summary>
        class DataPoint
        {
            public DateTime Time { get; set; }

            public double SensorValue { get; set; }
        }

    }
}
