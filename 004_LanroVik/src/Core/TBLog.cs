/*
 * Logging entry points that accept a message, optionally tagged with a TBLogType category. Both
 * WriteLine overloads have empty bodies, so calls produce no output.
 */
using System.Windows;
using System.Windows.Controls;

namespace LanroVik.Core
{
    public sealed class TBLog
    {
        public enum TBLogType
        {
            TOMBSTONE_LOG = 0,
            TBPAGELISTBOX_LOG = 1,
            NAVIGATION_LOG = 2,
            EXCEPTIONG_LOG = 3,
            TBBUTTONEVENT_LOG = 4
        }

        public static void WriteLine(string log)
        {
            
        }

        public static void WriteLine(TBLog.TBLogType type, string log)
        {

        }
    }  
}
