/*
 * Makes a tapped TBImage open the auction detail page. The auction id is cut out of the image's
 * Tag string and passed as "params_auctionId" to TryGoToTargetPage on the view model of the page
 * the root frame currently shows.
 */
using System;
using Microsoft.Phone.Controls;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Media.Animation;
using System.Windows;
using LanroVik.Controls;
using LanroVik.ViewModels;
using DorviNix.ViewModels;
using DorviNix.Views;
using System.Collections.Generic;

namespace DorviNix.MisaTo.MoBehaviors
{
    public class RecommendTapNavigationBehavior:Behavior<TBImage>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.Tap += (s, e) => {
                TMBaseView topView = (Application.Current.RootVisual as PhoneApplicationFrame).Content as TMBaseView;

                string auctionId ="";
                // The word found in the Tag decides how many characters are stripped: 12 for "One"
                // and "Two", 14 for "Three". For example, "RecommendOne12345" yields "12345". The
                // checks run in this order, and a Tag with none of these words leaves the id
                // empty.
                if (AssociatedObject.Tag.ToString().Contains("One") && AssociatedObject.Tag.ToString().Length>4)
                {
                    auctionId = AssociatedObject.Tag.ToString().Substring(12);
                }
                else if (AssociatedObject.Tag.ToString().Contains("Two") && AssociatedObject.Tag.ToString().Length > 4)
                {
                    auctionId = AssociatedObject.Tag.ToString().Substring(12);
                }
                else if (AssociatedObject.Tag.ToString().Contains("Three") && AssociatedObject.Tag.ToString().Length > 6)
                {
                    auctionId = AssociatedObject.Tag.ToString().Substring(14);
                }


                // An empty id means no navigation takes place.
                if (!string.IsNullOrEmpty(auctionId))
                {
                    Dictionary<string, object> param = new Dictionary<string, object>();
                    param.Add("params_auctionId", auctionId);

                    (topView.DataContext as TMViewModelBase).TryGoToTargetPage("AuctionDetailView", param);
                }

                
            };

            
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
        }
    }
}
