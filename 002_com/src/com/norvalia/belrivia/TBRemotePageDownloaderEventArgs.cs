using System;

namespace com.norvalia.belrivia
{
    /// <summary>
    /// A downloaded remote page: its URL and its content (null when the download failed).
    /// </summary>
    public class TBRemotePageDownloaderEventArgs : EventArgs
    {
        public string RemotePageUrl { get; private set; }

        public string RemotePageContent { get; private set; }

        public TBRemotePageDownloaderEventArgs(string remotePageUrl, string content)
        {
            RemotePageUrl = remotePageUrl;
            RemotePageContent = content;
        }
    }
}
