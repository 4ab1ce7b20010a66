/*
 * Launches an external console program with the given arguments and passes each line it prints to
 * the subscribers of Output, one line per event. If the launch fails, the error text goes to
 * Output when someone is listening; otherwise the exception is rethrown to the caller.
 */
using log4net;
using SlavaGu.ConsoleAppLauncher;
using System;

namespace dravafen.hand.firmware
{
    public class CommandExecutor
    {
        private static readonly ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

       

       ConsoleApp app;

        public delegate void OutputDelegate(string output);

        public event OutputDelegate Output;

        /// <summary>
        /// Executes an external application
        /// </summary>
        public void Execute(string filePath, string arguments)
        {

            try
            {
                logger.Debug("CommandExecutor calling external application, path=" + filePath + ", arguments=" + arguments);

                app = new ConsoleApp(filePath, arguments);
                app.ConsoleOutput += App_ConsoleOutput;
                app.Run();



            }
            catch (Exception ex)
            {
                // With no Output subscriber the failure would be lost, so it is rethrown instead.
                if (Output != null)
                {
                    Output("Unable to start upgrade process! the error was: "+ ex.Message);
                }
                else
                    throw;

            }



        }

        private void App_ConsoleOutput(object sender, ConsoleOutputEventArgs e)
        {
            Output?.Invoke(e.Line);
        }
    }
}
