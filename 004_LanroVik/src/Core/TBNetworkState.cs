/*
 * Two network states, and the delegate type that INotifyNetworkStateChanged's event uses.
 */
using System.Windows;
using System.Windows.Controls;

namespace LanroVik.Core
{
    public enum TBNetworkState
    {
        Connecting,

        Finished
    }

    public delegate void TBNetworkStateChangedEventHandler(object sender, TBNetworkStateChangedEventArgs e);
    
}
