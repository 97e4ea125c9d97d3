/*
 * Holds a single URL for binding, raising a change notification through the CalleVikNotify base
 * only when the assigned value differs from the stored one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using LanroVik.MVVM;

namespace DorviNix.ViewModels
{
    public class AuctionPictureAndWordModeItemData:CalleVikNotify
    {
        private String auctionPictureAndWordModeUrl;
        public String AuctionPictureAndWordModeUrl
        {
            get
            {
                return auctionPictureAndWordModeUrl;
            }
            set
            {
                // The comparison is by string value, so assigning the same text again, or null
                // over null, raises no event.
                if (auctionPictureAndWordModeUrl != value)
                {
                    auctionPictureAndWordModeUrl = value;
                    RaisePropertyChanged("AuctionPictureAndWordModeUrl");
                }
            }
        }

        public AuctionPictureAndWordModeItemData()
        {
        }
    }
}
