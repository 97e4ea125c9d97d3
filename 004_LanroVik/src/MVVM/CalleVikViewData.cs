/*
 * View data base class that adds network-state notification to CalleVikNotify. Subclasses call
 * RiseNetworkStateChangedEvent, which logs the concrete type and the new state and then raises
 * OnNetworkStateChanged to any subscribers.
 */
using LanroVik.Core;

namespace LanroVik.MVVM
{
    public class CalleVikViewData : CalleVikNotify, INotifyNetworkStateChanged
    {
        public event TBNetworkStateChangedEventHandler OnNetworkStateChanged;

        protected void RiseNetworkStateChangedEvent(TBNetworkStateChangedEventArgs args)
        {
            TBLog.WriteLine(this.GetType().ToString() + "  Rise event: OnNetworkStateChanged " + args.NewState.ToString());
            TBNetworkStateChangedEventHandler eventHandler = OnNetworkStateChanged;
            if (eventHandler != null)
            {
                OnNetworkStateChanged(this, args);
            }
        }
    }
}
