using log4net;

namespace dravafen.hand.ui.win.helpers
{
    public static class Logger
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(Logger));

        /// <summary>
        /// Messages are logged at log4net Debug level, so Debug must be enabled for them to appear.
        /// </summary>
        public static void Trace(string message)
        {
            logger.Debug(message);
        }
    }
}
