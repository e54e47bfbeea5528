using System;
using System.Diagnostics;

namespace GALRERIO.Cad.Logger
{
    public delegate void LogEventHandler(object sender, LogEventArgs arg);

    public class Logger
    {
        #region Fields (2)

        public static string LOG_CATEGORY_ERROR = "Error";
        public static string LOG_CATEGORY_WARNING = "Warning";
        public static string LOG_CATEGORY_MESSAGE = "Message";
        public static string LOG_CATEGORY_DEBUG = "Debug";

        private static Logger _instance = new Logger();
        
        #endregion Fields

        #region Events (1)

        public event LogEventHandler MessageLogged;

        #endregion Events

        #region Properties (1)

        public static Logger Instance
        {
            get { return _instance; }
        }

        #endregion Properties

        #region Methods (5)

        // Public Methods (2)

        public void LogMessage(string message, string category)
        {
            _Log(message);

            bool debug = false;
#if DEBUG
            debug = true;
#endif

            if (category == LOG_CATEGORY_DEBUG && !debug)
            {
                return;
            }

            LogEventHandler handler = this.MessageLogged;
            if (handler != null)
            {
                handler(null, new LogEventArgs(message, category));
            }
        }

        // Private Methods (1)

        private static void _Log(string message)
        {
        }

        #endregion Methods



        #region Methods (6) 

        // Public Methods (6) 

        public static void LogDebugMessage(string message)
        {
            Instance.LogMessage(message, Logger.LOG_CATEGORY_DEBUG);
        }

        public static void LogMessage(string message)
        {
            Instance.LogMessage(message, Logger.LOG_CATEGORY_MESSAGE);
        }

        public static void LogExeption(Exception error)
        {
        }

        public static void LogError(string error)
        {
            Instance.LogMessage(error, Logger.LOG_CATEGORY_ERROR);
        }

        public static void LogWarning(string warning)
        {
            Instance.LogMessage(warning, Logger.LOG_CATEGORY_WARNING);
        }

        #endregion Methods 
    }

    public class LogEventArgs : EventArgs
    {
        #region Constructors (1) 

        internal LogEventArgs(string message, string category)
        {
            this.Category = category;
            this.Message = message;
        }

        #endregion Constructors 

        #region Properties (2) 

        public string Message { get; private set; }
        public string Category { get; private set; }

        #endregion Properties 
    }
}
