/*
 * Upgrades the firmware of CPUs numbered 0 to 3 from a zip package. Start arms a repeating timer
 * whose ticks drive a state machine. The first tick unpacks index.txt and the hex files into a
 * temporary folder and queues one CpuUpgradeInfo per index line. For each queued item, the serial
 * port is opened and a reset request is sent, then resent until the port receiver spots '@'
 * followed by 'R'. The port is then closed and avrdude is run on it, and its output text moves the
 * state on. Finished fires with the collected error text, or with null when the queue is emptied
 * without error.
 */
using Ionic.Zip;
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Timers;

namespace dravafen.hand.firmware
{
    public class FirmwareUpgrader
    {
        private static readonly ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// A tick acts only on INIT, AWAITING_CPU_RESTART, READY_TO_RESTART_CPU, CPU_RESTARTING,
        /// UPGRADE_STEP_FINISHED, WAITING_FOR_NEXT_STEP, ERROR and COMPLETE. In INIT_IN_PROGRESS
        /// and EXECUTING_UPGRADE_STEP a tick does nothing, so a slow unpack or a running avrdude is
        /// not entered a second time by the next tick.
        /// </summary>
        private enum States
        {
            INIT,
            INIT_IN_PROGRESS,
            AWAITING_CPU_RESTART,
            READY_TO_RESTART_CPU,
            CPU_RESTARTING,
            EXECUTING_UPGRADE_STEP,
            UPGRADE_STEP_FINISHED,
            WAITING_FOR_NEXT_STEP,
            COMPLETE,
            ERROR
        }

        /// <summary>
        /// Milliseconds between ticks. It is also the resend period for the reset request while the
        /// reply is awaited.
        /// </summary>
        private int MAIN_TIMER_INTERVAL = 1500;

        private States CurrentState;

        private Stream UpgradeStream;
        private SerialPort UpgradePort;
        /// <summary>
        /// Folder that receives the unpacked files; avrdude reads the hex files from here.
        /// </summary>
        private string UpgradeTempFilePath;
        //Queue to hold upgrade info
        private Queue<CpuUpgradeInfo> UpgradeQueue;

        /// <summary>
        /// Queue length right after parsing, kept so progress can show "Operation n/total" as items
        /// are dequeued. For example, a total of 3 with 2 items left gives 3 - 2 + 1 = 2, shown as
        /// 2/3.
        /// </summary>
        private int totalUpgradeQueueCount;

        private Timer t;

        /// <summary>
        /// Set once avrdude reports verified flash. The success branch for "Thank you" requires it,
        /// so the step only finishes after verification.
        /// </summary>
        private bool upgradeCurrentVerified = false;

        private DateTime UpgradeStepFinishTime;

        public delegate void OutputDelegate(string message);
        public event OutputDelegate Output;
        public event OutputDelegate Finished;

        /// <summary>
        /// Set on the serial receive thread when the reply is seen, and cleared before each new
        /// reset request. CPU_RESTARTING polls it on every tick.
        /// </summary>
        public bool ResetResponseReceived { get; set; }

        /// <summary>
        /// Accumulates every reported error text with no separator. It is passed to Finished on
        /// ERROR, and an empty value is the condition for raising Error 9.
        /// </summary>
        string Errors = "";


        /// <summary>
        /// Rolling window of received bytes across DataReceived events, so a reply split between
        /// two reads is still found.
        /// </summary>
        List<byte> receiveBuffer = new List<byte>();

        /// <summary>
        /// Only stores the inputs and hooks the receiver; the port stays closed until the first
        /// upgrade step opens it. The temp folder is named after the local time to the second.
        /// </summary>
        public FirmwareUpgrader(SerialPort port, Stream file)
        {
            UpgradeStream = file;
            UpgradePort = port;
            UpgradeTempFilePath = Path.Combine(Path.GetTempPath(), DateTime.Now.ToString("yyyyMMddHHmmss"));
            UpgradePort.DataReceived += UpgradePort_DataReceived;
        }


        /// <summary>
        /// Appends all waiting bytes, then scans adjacent pairs. The loop stops one byte short of
        /// the end, so a trailing '@' stays buffered and can pair with the next read. A match sets
        /// the flag and empties the buffer, so the same reply is not detected twice.
        /// </summary>
        private void UpgradePort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            int numberToRead = UpgradePort.BytesToRead;

            byte[] buff = new byte[numberToRead];
            UpgradePort.Read(buff, 0, numberToRead);
            receiveBuffer.AddRange(buff);

            for (int count = 0; count < receiveBuffer.Count - 1; count++)
            {
                if (receiveBuffer[count] == '@' && receiveBuffer[count + 1] == 'R')
                {
                    ResetResponseReceived = true;
                    receiveBuffer.Clear();
                    break;
                }
            }

            // Keeps only the last 64 bytes, so the buffer stays small while unrelated bytes arrive
            // between replies.
            while (receiveBuffer.Count > 64)
                receiveBuffer.RemoveAt(0);

        }


        /// <summary>
        /// Nothing happens until this is called. After each interval a tick runs one state step,
        /// and AutoReset keeps ticks coming until COMPLETE or ERROR stops the timer.
        /// </summary>
        public void Start()
        {
            CurrentState = States.INIT;
            //set timer to kick off the processing logi
            t = new Timer();
            t.Interval = MAIN_TIMER_INTERVAL;
            t.AutoReset = true;
            t.Elapsed += T_Elapsed;
            t.Start();


        }

        private void T_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {

                switch (CurrentState)
                {

                    case States.INIT:
                        //perform initialisation tasks
                        Process_INIT();
                        break;

                    case States.AWAITING_CPU_RESTART:

                        Process_AWAITING_CPU_RESTART();
                        //is the port open, if not open it
                        break;
                    case States.READY_TO_RESTART_CPU:
                        Process_READY_TO_RESTART_CPU();
                        break;

                    case States.CPU_RESTARTING:
                        Process_CPU_RESTARTING();
                        //wait for the restart time to elapse
                        break;

                    case States.UPGRADE_STEP_FINISHED:
                        Process_UPGRADE_STEP_FINISHED();
                        break;

                    case States.WAITING_FOR_NEXT_STEP:
                        Process_WAITING_FOR_NEXT_STEP();
                        break;

                    case States.ERROR:
                        // Stops further ticks before reporting the collected error text to
                        // Finished.
                        t.Stop();
                        Finished?.Invoke(Errors);
                        break;

                    case States.COMPLETE:

                        t.Stop();
                        // A null argument tells Finished listeners that no error was recorded.
                        Finished?.Invoke(null);
                        break;
                }

            }
            catch(Exception ex)
            {
                //if exceptions thrown in the timer tick event, the whole process stops absolutely no notification forthcoming.
                //catch and report i.e. wrap all in a Try/Catch
                WriteError(ex.Message);
                CurrentState = States.ERROR;
            }

        }


        private void WriteOut(string message)
        {
            if (Output != null)
                Output(message);
        }

        /// <summary>
        /// Each error goes to the log, is appended to Errors, and is sent to Output with a "###
        /// ERROR: " prefix.
        /// </summary>
        private void WriteError(string error)
        {
            logger.Error("Firmware upgrade error occurred: " + error);
            Errors += error;
            if (Output != null)
                Output("### ERROR: " + error);
        }

        //############################################################################################################

        private void Process_INIT()
        {
            logger.Info("Firmware upgrade process started");
            // Leaving INIT at once means ticks that fire during the unpack fall through the switch
            // instead of starting a second unpack.
            CurrentState = States.INIT_IN_PROGRESS;

            //Extract the stream to the OS%temp directory
            UpgradeStream.Position = 0;

            //Create a temp directory to hold unpacked files
            if (!Directory.Exists(UpgradeTempFilePath))
                Directory.CreateDirectory(UpgradeTempFilePath);

            bool IndexFound = false;

            // Ends up holding the folder of the last zip entry read. Only files in that folder are
            // later moved up into the temp root.
            string dirpath = "";

            using (ZipFile zip = ZipFile.Read(UpgradeStream))
            foreach (ZipEntry e in zip)
            {

                string entryName = Path.GetFileName(e.FileName);

                dirpath = Path.GetDirectoryName(e.FileName);

                // Only index.txt and names ending in "hex" are extracted, compared without regard
                // to case; every other entry is ignored. Extract recreates each entry's folder
                // path under the temp folder.
                if (string.Equals(entryName, "index.txt", StringComparison.OrdinalIgnoreCase) || entryName.EndsWith("hex", StringComparison.OrdinalIgnoreCase))
                {
                    if (string.Equals(entryName, "index.txt", StringComparison.OrdinalIgnoreCase))
                        IndexFound = true;
                    e.Extract(UpgradeTempFilePath);
                }



            }

            // Closes the caller's package stream once everything is unpacked.
            UpgradeStream.Close();

            if (!IndexFound)
            {
                CurrentState = States.ERROR;
                // Thrown rather than returned; T_Elapsed catches it, reports the message and sets
                // ERROR.
                throw new Exception("Error 4 Detected: Package file corrupt with the following message: Upgrade package has missing index. Operation aborted.");
            }


            // Flattens the extracted folder so index.txt and the hex files sit directly in the
            // temp folder, where the lookups below expect them.
            moveFiles(Path.Combine(UpgradeTempFilePath, dirpath), UpgradeTempFilePath);

            //Read the index file to build a queue of operations to perform
            UpgradeQueue = new Queue<CpuUpgradeInfo>();
            //create strin reader for index file
            foreach (var line in System.IO.File.ReadLines(Path.Combine(UpgradeTempFilePath, "index.txt")))
            {

                // Empty lines are skipped. A line of only spaces splits into no tokens and fails
                // the two-token check.
                if (!string.IsNullOrEmpty(line))
                {

                    string[] tokens = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                    //invalid token to filename pair
                    if (tokens.Length != 2)
                    {
                        CurrentState = States.ERROR;
                        WriteError("Error 4 Detected: Package file Index.txt corrupt with the following message: invalid line in index file. Operation aborted.");
                        return;
                    }

                    //try to parse the CPU id
                    int CpuID = 0;
                    if (int.TryParse(tokens[0], out CpuID))
                    {
                        // Only IDs 0 through 3 are accepted.
                        if (CpuID < 0 || CpuID > 3)
                        {
                            WriteError("Error 2 Detected: Index file - invalid CPU number. Operation aborted.");
                            CurrentState = States.ERROR;
                            return;

                        }

                        //queue the upgrade
                        CpuUpgradeInfo info = new CpuUpgradeInfo() { CpuID = CpuID, FileName = tokens[1] };
                        // Index order is upgrade order, and the same CPU may appear on more than
                        // one line.
                        UpgradeQueue.Enqueue(info);

                        //Check that the file exists
                        if (!File.Exists(Path.Combine(UpgradeTempFilePath, tokens[1])))
                        {
                            CurrentState = States.ERROR;
                            throw new Exception("Error 3 Detected: Package file " + tokens[1] + " not found. Operation aborted.");
                        }


                    }
                    else
                    {
                        WriteError("Error 4 Detected: Index file corrupt with the following message: Unparseable CPU ID. Operation aborted.");
                        CurrentState = States.ERROR;
                        return;
                    }
                }


            }


            //now that we have a queue of operations to perform we are ready to start doing the work...
            //so set timer to keep ticking but don't start executing next operation until confirmation that current one is complete
            string tasklist = "The following tasks are about to be performed: " + Environment.NewLine + "------------------------------------------------------------------------------------------" + Environment.NewLine;
            foreach (CpuUpgradeInfo info in UpgradeQueue)
            {
                tasklist += "   Update CPU " + info.CpuID.ToString() + "  Filename: " + info.FileName + Environment.NewLine;
            }

            tasklist += "------------------------------------------------------------------------------------------" + Environment.NewLine + Environment.NewLine;
            tasklist += "Updates beginning" + Environment.NewLine + Environment.NewLine;

            WriteOut(tasklist);

            logger.Debug("setting state to awaiting_cpu_restart");
            CurrentState = States.AWAITING_CPU_RESTART;

            // If the index had no non-empty lines the queue is empty. The next tick's Peek then
            // throws, and T_Elapsed turns that into ERROR.
            totalUpgradeQueueCount = UpgradeQueue.Count();

        }

        /// <summary>
        /// Starts work on the head item. The port may have been closed for avrdude, so it is
        /// reopened before the reset request is sent.
        /// </summary>
        private void Process_AWAITING_CPU_RESTART()
        {
            logger.Debug("process_awaiting_cpu_restart()");

            //get the next operation from the queue
            CpuUpgradeInfo info = UpgradeQueue.Peek();

            //open the port
            if (!UpgradePort.IsOpen)
                UpgradePort.Open();

            // Cleared before sending, so a reply left over from the previous item cannot count for
            // this one.
            ResetResponseReceived = false;

            //write null strings to clear any half received bytes

            UpgradePort.Write("...................................");

            //request cpu reset in upgrade mode, and wait for confirmation before calling avrdude
            tx_data("#R" + ((char)(info.CpuID + 10)).ToString() + (char)5);

            // tx_data sets ERROR when a write fails; this check keeps that state from being
            // overwritten.
            if (CurrentState != States.ERROR)
                CurrentState = States.CPU_RESTARTING;

            logger.Debug("state set to cpu_restarting");

        }


        /// <summary>
        /// Sends the same request sequence as the awaiting step, but expects the port to be open
        /// already.
        /// </summary>
        private void Process_READY_TO_RESTART_CPU()
        {

            //get the next operation from the queue
            CpuUpgradeInfo info = UpgradeQueue.Peek();

            ResetResponseReceived = false;

            //write null strings to clear any half received bytes

            UpgradePort.Write("...................................");

            //request cpu reset in upgrade mode, and wait for confirmation before calling avrdude
            tx_data("#R" + ((char)(info.CpuID + 10)).ToString() + (char)5);

            if (CurrentState != States.ERROR)
                CurrentState = States.CPU_RESTARTING;

            logger.Debug("state set to cpu_restarting");


        }

        private void Process_CPU_RESTARTING()
        {
            logger.Debug("process_cpu_restarting() called");
            //get the next operation from the queue
            CpuUpgradeInfo info = UpgradeQueue.Peek();

            // Until the reply arrives, every tick resends the request, so it repeats once per
            // timer interval.
            if (ResetResponseReceived)
            {
                logger.Debug("Reset response has been read, starting avrdude");
                //begin step 2, one CPU firmware upgrade
                WriteOut("Updating CPU " + info.CpuID + ", Operation " + (totalUpgradeQueueCount - UpgradeQueue.Count() + 1) + "/" + totalUpgradeQueueCount + " beginning");
                // Releases the port so avrdude, which is given the same port name below, can open
                // it.
                if (UpgradePort.IsOpen)
                    UpgradePort.Close();

                WriteOut(Environment.NewLine + "   >Step 1 of 3: Communications with CPU...");

                // Set before launching, so later ticks do nothing while avrdude runs; its output
                // then decides the next state.
                CurrentState = States.EXECUTING_UPGRADE_STEP;
                upgradeCurrentVerified = false;
                //Call avrdude

                string avrdude = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "avrdude", "avrdude.exe");
                // The quotes around the hex path keep a temp path containing spaces intact. The
                // file is flashed from the unpacked copy.
                string arguments = "-p atmega328p -c arduino -P " + UpgradePort.PortName + " -b 4800 -D -U flash:w:\"" + Path.Combine(UpgradeTempFilePath, info.FileName) + "\":i 2>&1";

                // Each avrdude line reaches UpgradeExecutor_Output, and a launch failure arrives
                // there as text as well.
                CommandExecutor ex = new CommandExecutor();
                ex.Output += UpgradeExecutor_Output;

                logger.Debug("avrdude exe calling...");
                ex.Execute(avrdude, arguments);
                logger.Debug("avrdude exe call finished");


            }
            else
            {
                logger.Debug("No reset response yet, sending #R command again");
                // Resends the same request with a fresh checksum.
                tx_data("#R" + ((char)(info.CpuID + 10)).ToString() + (char)5);

            }


        }

        /// <summary>
        /// Reached after avrdude reports success. It drops the finished item, then either completes
        /// or returns to the reset step for the next item, reopening the port there.
        /// </summary>
        private void Process_UPGRADE_STEP_FINISHED()
        {
            logger.Debug("process_upgrade_step_finished()");

            //remove the lead step
            UpgradeQueue.Dequeue();

            if (UpgradeQueue.Count == 0)
            {
                WriteOut("Firmware Upgrade Process Complete");

                CurrentState = States.COMPLETE;
            }
            else
            {
                logger.Debug("item dequeued. new lead item cpuid: " + UpgradeQueue.Peek().CpuID);
            CurrentState = States.AWAITING_CPU_RESTART;
            }

        }

        /// <summary>
        /// Only moves on to AWAITING_CPU_RESTART.
        /// </summary>
        private void Process_WAITING_FOR_NEXT_STEP()
        {
            logger.Debug("process_waiting_for_next_step()");
            logger.Debug("setting state to awaiting_cpu_restart");
            CurrentState = States.AWAITING_CPU_RESTART;

        }


        /// <summary>
        /// Monitoring the firmware update process via the output from AVRDUDE
        /// </summary>
        /// <param name="output"></param>
        private void UpgradeExecutor_Output(string output)
        {


            //Note console output can only be received in arbitrary chunks e.g. "a", "lineone\nlinetwo\nl"

            try
            {

                if (output.Length == 0) return;

                logger.Info("AVRDUDE: " + output);

                // Branches are tried in order and only the first match acts. A "Thank you" chunk
                // therefore reaches the success branch when verification was seen, and reaches the
                // Error 9 branch further down otherwise.
                if (output.Contains("AVR device initialized and ready to accept instructions"))
                {
                    WriteOut(" Established" + Environment.NewLine + "   >Step 2 of 3: Writing to CPU...");

                }
                else
                    if (output.Contains("Writing | ################################################## | 100%"))
                {
                    // Marks the head item as written; the Error 9 check reads this flag.
                    UpgradeQueue.Peek().Completed = true;
                    WriteOut(" Completed successfully" + Environment.NewLine + "   >Step 3 of 3: Verification of CPU upgrade...");

                }
                else
                        if (output.Contains("bytes of flash verified"))
                {
                    // Verification alone changes no state; the closing "Thank you" finishes the
                    // step.
                    upgradeCurrentVerified = true;

                }
                else
                            if (upgradeCurrentVerified && output.Contains("Thank you"))
                {
                    WriteOut(" Completed " + Environment.NewLine);
                    // Keeps an ERROR set earlier in this step from being replaced by success.
                    if (CurrentState != States.ERROR)
                        CurrentState = States.UPGRADE_STEP_FINISHED;
                    UpgradeStepFinishTime = DateTime.Now;

                }
                else
                                if (output.Contains("invalid record") || output.Contains("checksum mismatch"))
                {

                    // Each failure branch reports a numbered error and sets ERROR. The next tick
                    // then stops the timer and passes Errors to Finished.
                    WriteError(Environment.NewLine + Environment.NewLine + "### Error 11 Detected: Upgrade file corrupted, critical error. Contact your supplier." + Environment.NewLine + Environment.NewLine);
                    CurrentState = States.ERROR;

                }
                else
                                    if (output.Contains("can't open device") || output.Contains("AVRDUDE can't access COM port."))
                {

                    WriteError(Environment.NewLine + Environment.NewLine + "### Error 12 Detected: COM port is unavailable. Operation aborted." + Environment.NewLine + Environment.NewLine);
                    CurrentState = States.ERROR;

                }
                else
                                        if (output.Contains("write error") || output.Contains("read error"))
                {

                    WriteError(Environment.NewLine + Environment.NewLine + "### Error 5 Detected: A read/write error has occurred. Please try again." + Environment.NewLine + Environment.NewLine
                      );
                    CurrentState = States.ERROR;

                }
                else
                                            if (output.Contains("can't open input file"))
                {

                    WriteError(Environment.NewLine + Environment.NewLine + "### Error 6 Detected: Package file " + UpgradeQueue.Peek().FileName + " not found. Operation aborted." + Environment.NewLine + Environment.NewLine);
                    CurrentState = States.ERROR;

                }
                else
                                                if (output.Contains("not in sync"))
                {

                    WriteError(Environment.NewLine + Environment.NewLine + "### Error 7 Detected: Hand did not reboot into \"Upgrade mode\"." + Environment.NewLine + Environment.NewLine
                       );
                    CurrentState = States.ERROR;

                }
                else

                                                    if (output.Contains("protocol error"))
                {

                    WriteError(Environment.NewLine + Environment.NewLine + "### Error 8 Detected: Hand did not respond as expected in \"Upgrade mode\"." + Environment.NewLine + Environment.NewLine
                      );
                    CurrentState = States.ERROR;

                }
                else
                                                        if (output.Contains("Thank you") && (!UpgradeQueue.Peek().Completed || !upgradeCurrentVerified) && string.IsNullOrEmpty(Errors))
                {

                    // Raised only when no error was reported earlier, so a specific failure is not
                    // followed by this generic one.
                    WriteError(Environment.NewLine + Environment.NewLine + "### Error 9 Detected: Unknown upgrade error or no response from hand. Operation aborted." + Environment.NewLine + Environment.NewLine
                      );
                    CurrentState = States.ERROR;

                }


            }
            catch (NullReferenceException)
            {
                // Reports the error but leaves the state as it was.
                WriteError("### Error 10 Detected: File access or communication error. Operation aborted.");
            }

        }



        /// <summary>
        /// Sends the command text, then one checksum byte, then a line ending; it does nothing if
        /// the port is closed. The checksum is the sum of each character's low byte, kept within 0
        /// to 255. For example, '#', 'R', char 12 and char 5 give 35 + 82 + 12 + 5 = 134.
        /// </summary>
        public void tx_data(string tx_outstanding_command)
        {
            int cmd_length = tx_outstanding_command.Length;
            int Checksum = 0;

            //### send### send### send### send### send### send### send### send###
            if (UpgradePort.IsOpen)
            {
                try
                {
                    for (int c = 0; c < cmd_length; c++)
                    {
                        Checksum += (byte)tx_outstanding_command[c];

                        // Each addition is at most 255, so one subtraction keeps the running sum
                        // below 256.
                        if (Checksum > 255)
                            Checksum = Checksum - 256;


                    }
                    UpgradePort.Write(tx_outstanding_command);
                    UpgradePort.Write(new byte[] { (byte)Checksum }, 0, 1);
                    UpgradePort.WriteLine("");
                }
                catch (Exception ex)
                {

                    // A failed write closes the port and sets ERROR; callers check the state
                    // before advancing.
                    WriteError("Communication error" + ex.Message);
                    UpgradePort.Close();
                    CurrentState = States.ERROR;
                }
            }

        }

        /// <summary>
        /// Moves each file directly inside srcFolder, but not its subfolders, into dstFolder.
        /// File.Move throws if a file of that name already exists at the target.
        /// </summary>
        private void moveFiles(string srcFolder, string dstFolder)
        {
            foreach(string file in Directory.GetFiles(srcFolder))
            {
                string filename = Path.GetFileName(file);

                File.Move(file, Path.Combine(dstFolder, filename));
            }
        }
    }
}
