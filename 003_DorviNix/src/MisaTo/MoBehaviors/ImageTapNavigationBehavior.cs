/*
 * Makes a TBImage open an auction detail page when it is tapped. The tap handler reads the image's
 * Tag, "One" or "Two", to choose CellOneID or CellTwoID from the BannerProperty it is bound to. If
 * an id was found, it asks the view model of the page now shown in the root frame to go to
 * AuctionDetailView with that id as a parameter.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interactivity;
using LanroVik.Controls;
using DorviNix.ViewModels;

namespace DorviNix.MisaTo.MoBehaviors
{
    /// <summary>
    /// ImageTapNavigationBehavior
    /// </summary>
    public class ImageTapNavigationBehavior : Behavior<TBImage>
    {
        /// <summary>
        /// OnAttached
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            // attach a handler to our attached element
            AssociatedObject.Tap += (s, e) =>
                {
                    // The view model is taken from whatever page the application frame shows at
                    // tap time, not from the image or its data context.
                    var mainPageView = (Application.Current.RootVisual as Microsoft.Phone.Controls.PhoneApplicationFrame).Content as TMBaseView;

                    string auctionid = "";
                    if (AssociatedObject.Tag.ToString() == "One")
                    {
                        auctionid = ((s as TBImage).DataContext as BannerProperty).CellOneID;
                    }
                    else if (AssociatedObject.Tag.ToString() == "Two")
                    {
                        auctionid = ((s as TBImage).DataContext as BannerProperty).CellTwoID;
                    }

                    // Any other Tag value, or an empty id, leaves auctionid empty, so the tap does
                    // nothing.
                    if (!string.IsNullOrEmpty(auctionid))
                    {
                        Dictionary<string, object> pramsDic = new Dictionary<string, object>();
                        // The receiving page reads the id under this key.
                        pramsDic.Add("params_auctionId", auctionid);
                        (mainPageView.DataContext as TMViewModelBase).TryGoToTargetPage("AuctionDetailView", pramsDic, false, false);
                    }
                };
        }

        /// <summary>
        /// OnDetaching
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
        }
    }
}
