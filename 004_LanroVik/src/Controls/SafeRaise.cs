/*
 * Raises a generic event only when it has subscribers, and builds the event arguments through the
 * factory delegate only in that case.
 */
using System;

namespace LanroVik.Controls
{
    internal static class SafeRaise
    {
        public delegate T GetEventArgs<T>() where T: EventArgs;

        public static void Raise<T>(EventHandler<T> eventToRaise, object sender, GetEventArgs<T> getEventArgs) where T : EventArgs
        {
            if (eventToRaise != null)
            {
                eventToRaise(sender, getEventArgs());
            }
        }
    }
}
