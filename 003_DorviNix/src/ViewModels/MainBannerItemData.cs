/*
 * Plain data for one banner: a picture URL, an action string and a margin kept as a string, with
 * no change notification.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace DorviNix.ViewModels
{
    public class MainBannerItemData
    {
        public string PicUrl { get; set; }
        public string Action { get; set; }
        public string ItemMargin { get; set; }
    }
}
