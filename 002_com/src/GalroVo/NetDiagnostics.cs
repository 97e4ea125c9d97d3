using System.Net.NetworkInformation;

namespace GalroVo
{
    public enum HostStatusType
    {
        Connected,      // Ping successful and response within expected time.
        NotConnected,   // No Internet connection.
        Diconnected,    // Ping to webhost failed.
    }

    public delegate void HostStatusEventHandler(HostStatusType status);
    public delegate void DataSizeEventHandler(DataSizeEventArgs e);

    /// <summary>
    /// Static events. Handlers run on the thread that calls UpdateInfo, such as ApiConnector's read
    /// callback.
    /// </summary>
    public static class NetworkDiagnosticsHelper
    {
        public static event HostStatusEventHandler HostStatusUpdated;
        public static event DataSizeEventHandler DataSizeRxUpdated;
        public static event DataSizeEventHandler DataSizeTxUpdated;

        /// <summary>
        /// This method updates the HostStatusType value to report whether
        /// the device is connected to the internet or not.
        /// </summary>
        /// <param name="status"></param>
        public static void UpdateInfo(HostStatusType status)
        {
            if (HostStatusUpdated != null)
            {
                HostStatusUpdated(status);
            }
        }

        public static void UpdateInfo(DataSizeEventArgs e)
        {
            // Raised only when the size grew past DataSize_LastTime. Any type other than Rx goes
            // to DataSizeTxUpdated.
            if (e.DataSize_CurrentTime > e.DataSize_LastTime)
            {
                if (e.DataSizeType == DataSizeType.Rx)
                {
                    if (DataSizeRxUpdated != null)
                    {
                        DataSizeRxUpdated(e);
                    }
                }
                else
                {
                    if (DataSizeTxUpdated != null)
                    {
                        DataSizeTxUpdated(e);
                    }
                }
            }
        }


    }
}
