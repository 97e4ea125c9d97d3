/*
 * Code-behind for a user control whose list boxes report a tapped auction through an event that
 * carries only the auction id.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using DorviNix.ViewModels;

namespace DorviNix.MisaTo.MoControls.ViewContorls
{
    public partial class SearchAuctionPivot : UserControl
    {
        public SearchAuctionPivot()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised with the AuctionId of the selected AuctionSearchItemData; nothing is raised when
        /// there are no subscribers.
        /// </summary>
        public event EventHandler<SelectedSearchAuctionEventArgs> SelectedSearchAuctionChanged;

        /// <summary>
        /// Uses sender rather than a named list, so more than one list box can share this handler.
        /// </summary>
        private void TBPageListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox lb = sender as ListBox;
            if (lb.SelectedItem != null)
            {
                AuctionSearchItemData itemTapped = lb.SelectedItem as AuctionSearchItemData;

                if (SelectedSearchAuctionChanged != null)
                {
                    SelectedSearchAuctionChanged(this, new SelectedSearchAuctionEventArgs(itemTapped.AuctionId));
                }
                // Clearing the selection lets the same row be tapped again. The SelectionChanged
                // that this causes finds SelectedItem null and returns at once.
                lb.SelectedItem = null;
            }
        }

    }

    /// <summary>
    /// Event data holding the id of the tapped auction.
    /// </summary>
    public class SelectedSearchAuctionEventArgs : EventArgs
    {
        public string AuctionId
        {
            get;
            set;
        }

        public SelectedSearchAuctionEventArgs(string auctionId)
        {
            AuctionId = auctionId;
        }
    }
}
