using System;
using System.Diagnostics;

namespace com.norvalia.common
{
    /// <summary>
    /// The SDK's log: every call takes a level (a number or any of the level enums the callers
    /// pass) and a message, and writes one line to the debug output.
    /// </summary>
    public static class LogMgr
    {
        public const int DEBUG_LEVEL_INFO = 0;
        public const int DEBUG_LEVEL_ERROR = 1;
        public const int TRANSPORT_INFO = 2;
        public const int LOG_LEVEL_WARN = 4;
        public const int LOG_LEVEL_ERROR = 1;
        public const int ERR = 1;
        public const int LOG_LVL_ERR = 1;
        public const int LOG_ERROR = 1;
        public const int LOG_INFO = 0;
        public const int INFO = 0;
        public const int DEBUG = 0;
        public const string TAG = "GalroVo";

        public enum TraceLevel
        {
            INFO = 0,
            ERROR = 1
        }

        /// <summary>
        /// Whether a reopened log goes on after the old lines; set when the app is activated.
        /// </summary>
        public static bool AlwaysAppend;

        public static void log(object level, string msg)
        {
            Debug.WriteLine("[" + level + "] " + msg);
        }

        public static void fatal(string msg)
        {
            log("FATAL", msg);
        }

        public static void error(string msg)
        {
            log("ERROR", msg);
        }

        public static void warning(string msg)
        {
            log("WARN", msg);
        }

        public static void info(string msg)
        {
            log("INFO", msg);
        }

        public static void SaveFileName()
        {
        }

        public static void Close()
        {
            Debug.Flush();
        }
    }
}
