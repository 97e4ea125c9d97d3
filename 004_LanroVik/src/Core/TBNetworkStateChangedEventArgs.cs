/*
 * Event data for a network state change, carrying the state before and after it.
 */
using System;
using System.Windows.Controls.Primitives;

namespace LanroVik.Core
{
    public class TBNetworkStateChangedEventArgs : System.EventArgs
    {
        public TBNetworkState NewState { get; private set; }
        public TBNetworkState OldState { get; private set; }       

        /// <summary>
        /// Arguments come old state first, then new.
        /// </summary>
        public TBNetworkStateChangedEventArgs(TBNetworkState oldState, TBNetworkState newState)
        {
            NewState = newState; 
            OldState = oldState;
        }
    }
}
