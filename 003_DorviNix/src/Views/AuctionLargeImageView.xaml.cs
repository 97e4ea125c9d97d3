/*
 * Code-behind for the large image page. When the panorama selection changes, it finds the TBImage
 * named tbImage_Large inside the selected item's root Grid. While that image is still downloading,
 * it shows the progress bar until the download succeeds or fails.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using LanroVik.Controls;
using LanroVik.Core;

namespace DorviNix.Views
{
    public partial class AuctionLargeImageView : TMBaseView
    {
        public AuctionLargeImageView()
        {
            InitializeComponent();
        }

        private void panorama_largeImage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            PanoramaItem item= panorama_largeImage.ItemContainerGenerator.ContainerFromIndex(panorama_largeImage.SelectedIndex) as PanoramaItem;
            Grid layoutRoot = TBUIExtention.GetVisualChild(item, 0) as Grid;
            TBImage tbImage = TBUIExtention.FindVisualChild(layoutRoot, "tbImage_Large") as TBImage;
            if (tbImage.ImageDownloading)
            {
                TBProgressBar.Show();
                tbImage.ImageDownloadSuccessed += (sd,args)=>{TBProgressBar.Hide();};
                // On failure a toast reports it before the bar hides; an image that has already
                // downloaded only writes a log line.
                tbImage.ImageDownloadFailed += (sd,args)=>{TMMesssageToast.Show("图片获取失败！");TBProgressBar.Hide(); };

            }
            else
                TBLog.WriteLine("ImageDownloaded");
        }
    }
}
