/*
 * A page that replaces its own content with XAML loaded at run time the first time it is loaded.
 * In debug mode the XAML is read from a resource packaged with the app; otherwise a downloader
 * found in the page's Resources fetches the page named by RemotePageName, a progress bar shows
 * until its success or failure event, and on success the returned XAML is parsed and becomes the
 * page content. Failures are logged, and a parse failure also shows a message toast.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Windows.Controls.Primitives;
using System.IO;
using System.Windows.Markup;
using System.Windows.Resources;
using System.Windows.Interactivity;
using LanroVik.Core;
using com.norvalia.belrivia;
using LanroVik.Controls;

namespace LanroVik.Navigation
{
    /// <summary>
    /// 远程加载页
    /// 该页首次加载的时候会通过RemotePageDownloader下载远程页(文件名由RemotePageName指定)。
    /// 请给该页加上RemotePageDownloader的资源索引。
    /// 示例如下：
    /// 在App.xaml下加入资源
    /// <Application.Resources>
    ///       <tb:TBRemotePageDownloader  x:Key="RemotePageDownloader" DefaultServerData="../.."/>
    /// </Application.Resources>
    /// 
    /// 在页中加上资源引用
    /// <tb:TBRemotePage.Resources>
    ///       <system:Uri x:Key="RemotePageDownloader">../../App.xaml</system:Uri>
    /// </tb:TBRemotePage.Resources>
    /// </summary>
    public class TBRemotePage : CalleVikPage
    {
        /// <summary>
        /// Key under which LoadRemotePageDownloader looks in the page's own Resources.
        /// </summary>
        public const string RemotePageDownloaderResourceKey = "RemotePageDownloader";
        
        public static readonly DependencyProperty RemotePageNameProperty =
                DependencyProperty.Register("RemotePageName", typeof(string), typeof(TBRemotePage), new PropertyMetadata(null));

        /// <summary>
        /// 指定远程页的名称
        /// </summary>
        public string RemotePageName
        {
            get { return (string)GetValue(RemotePageNameProperty); }
            set { SetValue(RemotePageNameProperty, value); }
        }

        public static readonly DependencyProperty DebugLocalPageNameProperty =
                DependencyProperty.Register("DebugLocalPageName", typeof(string), typeof(TBRemotePage), new PropertyMetadata(null));

        /// <summary>
        /// 指定本地页以便在DebugMode下调试
        /// </summary>
        public string DebugLocalPageName
        {
            get { return (string)GetValue(DebugLocalPageNameProperty); }
            set { SetValue(DebugLocalPageNameProperty, value); }
        }


        public static readonly DependencyProperty DebugModeProperty =
                DependencyProperty.Register("DebugMode", typeof(bool), typeof(TBRemotePage), new PropertyMetadata(false));

        /// <summary>
        /// Selects the local-resource path in loadComponent instead of downloading.
        /// </summary>
        public bool DebugMode
        {
            get { return (bool)GetValue(DebugModeProperty); }
            set { SetValue(DebugModeProperty, value); }
        }

        /// <summary>
        /// Set on the first real load so later Loaded events, which fire again whenever the page is
        /// shown anew, neither reload nor subscribe again.
        /// </summary>
        private bool _componentLoaded = false;

        public TBRemotePage()
            : base()
        {
            {
                this.Loaded += (o, e) =>
                {
                    loadComponent();
                };
            }
        }

        private void loadComponent()
        {
            // Returns in the designer before the once-only flag is set, so a later run-time load
            // still goes ahead.
            if (TBApp.GetInstance().InDesigner)
            {
                return;
            }

            if (_componentLoaded) { return; }
            _componentLoaded = true;

            // With no RemotePageName nothing happens, even in DebugMode.
            if (!String.IsNullOrEmpty(RemotePageName))
            {
                if (DebugMode)
                {
                    if (!String.IsNullOrEmpty(DebugLocalPageName))
                    {
                        // DebugLocalPageName must name a resource packaged with the app; the
                        // stream is read to the end and parsed, and if the result is not a
                        // FrameworkElement the content stays as it was.
                        StreamResourceInfo info = Application.GetResourceStream(new Uri(DebugLocalPageName,UriKind.RelativeOrAbsolute));
                        StreamReader reader = new StreamReader(info.Stream);
                        string xaml = reader.ReadToEnd();
                        reader.Close();

                        FrameworkElement fe = XamlReader.Load(xaml) as FrameworkElement;
                        if (fe != null)
                        {
                            Content = fe;

                            return;
                        }                            
                    }
                }
                else if ((_RemotePageDownloader ?? (_RemotePageDownloader = LoadRemotePageDownloader())) != null)
                {
                    // The ?? above fills the cached downloader without throwing, so a page lacking
                    // the resource simply keeps its own content. The progress bar sits at x 40, y
                    // 400, 400 wide and 20 high.
                    TBProgressBar.ShowInRect(new Rect(40, 400, 400, 20));

                    RemotePageDownloader.DownloadRemotePage(RemotePageName);

                    // Both the success and failure events hide the progress bar; only success also
                    // feeds the content handler.
                    RemotePageDownloader.RemotePageDownloadSuccessed += (o, e) =>
                    {
                        TBProgressBar.Hide();
                    };
                    RemotePageDownloader.RemotePageDownloadFailed += (o, e) =>
                    {
                        TBProgressBar.Hide();
                    };

                    RemotePageDownloader.RemotePageDownloadSuccessed += _RemotePageDownloader_RemotePageDownloadSuccessed;
                }
            }
        }        
        /// <summary>
        /// An empty payload is ignored; a parse error is caught, logged and reported by a toast,
        /// leaving fe null so the content is unchanged.
        /// </summary>
        private void _RemotePageDownloader_RemotePageDownloadSuccessed(object sender, TBRemotePageDownloaderEventArgs e)
        {
            string xaml = e.RemotePageContent;
            if (!String.IsNullOrEmpty(xaml))
            {
                FrameworkElement fe = null;

                try
                {
                    fe = XamlReader.Load(xaml) as FrameworkElement;
                }
                catch (Exception ex)
                {
                    TBLog.WriteLine("Parse remotePage failed." + ex.ToString());

                    TBMessageToast.Show("页面加载失败！");
                }
                if (fe != null)
                {
                    // When DebugMode is true at this point, the swap is held back 1500 ms behind
                    // the progress bar; otherwise the content changes at once.
                    if (DebugMode)
                    {
                        TBProgressBar.ShowInRect(new Rect(40, 400, 400, 20));

                        TBDelayExecuter.Perform(() =>
                        {
                            Content = fe;

                            TBProgressBar.Hide();

                        }, 1500);
                    }
                    else
                    {
                        Content = fe;
                    }
                }
            }
        }
        
        private ITBRemotePageDownloader _RemotePageDownloader;
        /// <summary>
        /// Loads the downloader lazily and throws when none can be found, unlike the null check
        /// used in loadComponent.
        /// </summary>
        private ITBRemotePageDownloader RemotePageDownloader
        {
            get
            {
                if (_RemotePageDownloader == null)
                {
                    _RemotePageDownloader = LoadRemotePageDownloader();
                }
                if (_RemotePageDownloader == null)
                {
                    throw new Exception("load RemotePageDownloader failed.");
                }
                return _RemotePageDownloader;
            }
        }
        /// <summary>
        /// Virtual so a subclass can supply the downloader another way. The value must be present
        /// under the key and implement ITBRemotePageDownloader; otherwise the reason is logged and
        /// null is returned.
        /// </summary>
        protected virtual ITBRemotePageDownloader LoadRemotePageDownloader()
        {
            if (Resources.Contains(RemotePageDownloaderResourceKey))
            {
                object value = Resources[RemotePageDownloaderResourceKey];
                if (value != null &&
                    value is ITBRemotePageDownloader)
                {
                    TBLog.WriteLine("TBRemotePage.LoadRemotePageDownloader() successed.");

                    return value as ITBRemotePageDownloader;
                }
                else
                {
                    TBLog.WriteLine("TBRemotePage.LoadRemotePageDownloader() failed. RemotePageDownloader is not RemotePageDownloader of CalleVikViewModel.");

                    return null;
                }
            }
            else
            {
                TBLog.WriteLine("TBRemotePage.LoadRemotePageDownloader() failed. downloader == null");

                return null;
            }
        }
    }
}
