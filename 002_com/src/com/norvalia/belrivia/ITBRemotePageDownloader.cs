using System;

namespace com.norvalia.belrivia
{
    /// <summary>
    /// DownloadRemotePage returns nothing, so the outcome arrives only through the two events.
    /// Subscribe before calling it.
    /// </summary>
    public interface ITBRemotePageDownloader
    {

        /// <summary>
        /// 下载页面
        /// </summary>
        /// <param name="remotePageUrl">页面URL地址</param>
        void DownloadRemotePage(String remotePageUrl);

        /// <summary>
        /// 页面下载成功的通知事件
        /// </summary>
        event EventHandler<TBRemotePageDownloaderEventArgs> RemotePageDownloadSuccessed;

        /// <summary>
        /// 页面下载失败的通知事件
        /// </summary>
        event EventHandler<TBRemotePageDownloaderEventArgs> RemotePageDownloadFailed;
    }
}
