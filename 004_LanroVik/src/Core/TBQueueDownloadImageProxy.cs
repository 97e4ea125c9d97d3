/*
 * Loads images by URL through a shared image pool and downloader, then raises
 * DownloadImageSuccessed or DownloadImageTimeOut on the UI dispatcher with the caller's context
 * object. Cached images go through the dispatcher and then a background worker; uncached ones are
 * fetched by a new downloader whose callback is handled here. Both success paths pass through
 * QueueNotify. Its static lock and time stamp, shared by every instance, space notifications at
 * least 100 ms apart by sleeping the calling thread.
 */
using System;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Windows;
using System.ComponentModel;
using System.Threading;

namespace LanroVik.Core
{
    public class TBQueueDownloadImageProxyEventArgs : EventArgs
    {
        public BitmapImage ImageSource { get; private set; }

        public object Context { get; private set; }

        public TBQueueDownloadImageProxyEventArgs(BitmapImage imageSource, object context)
        {
            this.ImageSource = imageSource;
            this.Context = context;
        }
    }

    public class TBQueueDownloadImageProxyTimeOutEventArgs : EventArgs
    {
        public object Context { get; private set; }

        public TBQueueDownloadImageProxyTimeOutEventArgs(object context)
        {
            this.Context = context;
        }
    }

    public class TBQueueDownloadImageProxy
    {
        /// <summary>
        /// This gap, in milliseconds, applies across all instances.
        /// </summary>
        const int minNotifyImageInterval = 100;
        /// <summary>
        /// The stamp starts one interval in the past, so the first notification does not wait.
        /// </summary>
        static private DateTime preNotifyImageTime = DateTime.Now.Subtract(TimeSpan.FromMilliseconds(minNotifyImageInterval));
        private static DateTime PreNotifyImageTime
        {
            get { return TBQueueDownloadImageProxy.preNotifyImageTime; }
            set
            {
                if (value != TBQueueDownloadImageProxy.preNotifyImageTime)
                {
                    TBQueueDownloadImageProxy.preNotifyImageTime = value;
                }
            }
        }
        /// <summary>
        /// The lock is held across the sleep, so concurrent notifiers queue behind one another.
        /// </summary>
        static private object obj = new object();

        public event EventHandler<TBQueueDownloadImageProxyEventArgs> DownloadImageSuccessed;

        public event EventHandler<TBQueueDownloadImageProxyTimeOutEventArgs> DownloadImageTimeOut;

        /// <summary>
        /// The cache type is passed both to the pool lookup and to the download. Context is never
        /// inspected here; it is only handed back in the event args.
        /// </summary>
        public void QueueGetImageWithUrl(string imageUrl, com.norvalia.datacache.DataCacheType imageCacheType = com.norvalia.datacache.DataCacheType.DATACACHE_MemorycacheAndFlashstorage, object context = null)
        {
            //在图片缓存中查找该图片，找到后用dispatcher push给idle线程
            com.norvalia.belrivia.TBImage tbImage = com.norvalia.belrivia.ImagePool.GetImagePoolInstance().GetImageByUrl(imageUrl, imageCacheType);
            if (tbImage != null)
            {
                Deployment.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The pooled image is checked on the dispatcher thread, and a null GetImage is
                    // reported as a timeout. The wait in QueueNotify then runs on a background
                    // worker, so Thread.Sleep does not block the UI thread.
                    if (tbImage.GetImage() != null)
                    {
                        BackgroundWorker bw = new BackgroundWorker();
                        bw.DoWork += (s, e) =>
                        {
                            TBLog.WriteLine("TBQueueDownloadImageProxy: GetImageByUrl(Cached) Successed,imageUrl = " + imageUrl);
                            QueueNotify(this, tbImage, context);
                        };
                        bw.RunWorkerAsync();
                    }
                    else
                    {
                        TBLog.WriteLine("Exception: TBQueueDownloadImageProxy: tbImage.GetImage()==null.");
                        if (DownloadImageTimeOut != null)
                        {
                            DownloadImageTimeOut(this, new TBQueueDownloadImageProxyTimeOutEventArgs(context));
                        }
                    }
                }));
            }
            else
            {
                //如果找不到，调用下载proxy去下载图片，并在下载完成以后自己再push给idle线程
                TBLog.WriteLine("TBQueueDownloadImageProxy: FetchImage ,imageUrl = " + imageUrl);
                com.norvalia.belrivia.ImageProxy proxy = new com.norvalia.belrivia.ImageProxy();
                proxy.HandleTBEvent += imageProxy_HandleTBEvent;
                // The result arrives in imageProxy_HandleTBEvent, which reads the context back
                // from m_Context.
                proxy.FetchImage(imageUrl, context, imageCacheType);
            }
        }

        void imageProxy_HandleTBEvent(object sender, com.norvalia.belrivia.TBEventArgs e)
        {
            // Any result other than success is reported as a timeout on the dispatcher. A success
            // whose data is null raises neither event.
            if (e.m_Result == com.norvalia.common.TbResultCode.RESULT_SUCCESS)
            {
                //e.m_Data应该为TBImage
                com.norvalia.belrivia.TBImage tbImage = (com.norvalia.belrivia.TBImage)e.m_Data;
                if (tbImage != null)
                {
                    QueueNotify(this, tbImage, e.m_Context);
                }
            }
            else
            {
                Deployment.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    TBLog.WriteLine("Exception: TBQueueDownloadImageProxy:imageProxy_HandleTBEvent() failed.");
                    if (DownloadImageTimeOut != null)
                    {
                        DownloadImageTimeOut(this, new TBQueueDownloadImageProxyTimeOutEventArgs(e.m_Context));
                    }
                }));
            }
        }

        static private void QueueNotify(TBQueueDownloadImageProxy proxy, com.norvalia.belrivia.TBImage tbImage, object context)
        {
            lock (obj)
            {
                //添加最小更新间隔间隔
                if (tbImage == null)
                {
                    return;
                }
                DateTime now = DateTime.Now;
                TimeSpan duration=now.Subtract(PreNotifyImageTime);
                // Elapsed time is capped at the interval. Example: a call 30 ms after the last
                // notification gets elapsed 30, sleeps 70 ms, and sets the stamp to now plus 70
                // ms, the moment it fires. A call 250 ms later gets 100, so there is no sleep and
                // the stamp becomes now.
                Int32 elapsed = (Int32)Math.Min(duration.TotalMilliseconds, minNotifyImageInterval);
                TBLog.WriteLine("TBQueueDownloadImageProxy duration = " + duration.Milliseconds);
                if (elapsed < minNotifyImageInterval)
                {
                    PreNotifyImageTime = now + TimeSpan.FromMilliseconds(0.0 + minNotifyImageInterval - elapsed);
                    TBLog.WriteLine("TBQueueDownloadImageProxy: QueueNotify() now = " + now.Millisecond + "  sleep for " + (minNotifyImageInterval - elapsed) + " millisecond.");
                    Int32 sleepTime = minNotifyImageInterval-elapsed;
                    Thread.Sleep(sleepTime);
                }
                else
                {
                    TBLog.WriteLine("TBQueueDownloadImageProxy: QueueNotify() now = " + now.Millisecond + "  sleep for 0 millisecond.");
                    PreNotifyImageTime = now;
                }
            }
            // The event is raised outside the lock, on the dispatcher, and the BitmapImage is
            // taken from the pool entry there.
            Deployment.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (proxy.DownloadImageSuccessed != null)
                {
                    TBLog.WriteLine("TBQueueDownloadImageProxy DownloadImageSuccessed");
                    proxy.DownloadImageSuccessed(proxy, new TBQueueDownloadImageProxyEventArgs(tbImage.GetImage(), context));
                }
            }));
        }
        

    }
}
