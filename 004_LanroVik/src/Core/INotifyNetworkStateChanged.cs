/*
 * Lets implementers expose one event that reports network state changes.
 */
namespace LanroVik.Core
{
    public interface INotifyNetworkStateChanged
    {
        event TBNetworkStateChangedEventHandler OnNetworkStateChanged;
    }
}
