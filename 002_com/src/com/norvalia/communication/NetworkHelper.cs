/*
 * Gives one shared NetworkHelper that passes the system's network-availability changes on to
 * NetworkChangeSyncEvent. An available network is reported as Ethernet and a lost one as None.
 */
using System;
using System.Net.NetworkInformation;

namespace com.norvalia.communication
{
    public class NetworkEventArgs : EventArgs
    {
        public NetworkType ChangedNetworkType { get; private set; }

        public NetworkEventArgs(NetworkType changedNetworkType)
        {
            ChangedNetworkType = changedNetworkType;
        }
    }

    /// <summary>
    /// Tells its listeners when the device's network changes, with the network now in use.
    /// </summary>
    public class NetworkHelper
    {
        private static NetworkHelper m_Instance;

        public event EventHandler<NetworkEventArgs> NetworkChangeSyncEvent;

        private NetworkHelper()
        {
            // The handler is subscribed only in the private constructor, so each change is raised
            // once, however often GetInstance is called.
            NetworkChange.NetworkAvailabilityChanged += (sender, e) =>
            {
                // Copying the handler first means a listener removed between the check and the
                // call cannot make it null.
                EventHandler<NetworkEventArgs> handler = NetworkChangeSyncEvent;
                if (handler != null)
                {
                    handler(this, new NetworkEventArgs(e.IsAvailable ? NetworkType.Ethernet : NetworkType.None));
                }
            };
        }

        public static NetworkHelper GetInstance()
        {
            if (m_Instance == null)
            {
                m_Instance = new NetworkHelper();
            }
            return m_Instance;
        }
    }
}
