/*
 * Code-behind for a user control that lists search suggestions. It turns a tap on a suggestion
 * into an event carrying that suggestion's keyword.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using com.norvalia.belrivia;

namespace DorviNix.MisaTo.MoControls.ViewContorls
{
    public partial class SearchSuggestionControl : UserControl
    {
        

        public SearchSuggestionControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised with the KeyWord of the tapped SearchSuggestionItem, passed on as Keyword;
        /// skipped when nobody subscribes.
        /// </summary>
        public event EventHandler<SelectedSearchSuggestionEventArgs> SelectedSearchSuggestionChanged;

        private void listbox_searchSuggestion_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (listbox_searchSuggestion.SelectedItem != null)
            {
                SearchSuggestionItem itemTapped = listbox_searchSuggestion.SelectedItem as SearchSuggestionItem;

                if (SelectedSearchSuggestionChanged != null)
                {
                    SelectedSearchSuggestionChanged(this, new SelectedSearchSuggestionEventArgs(itemTapped.KeyWord));
                }
                // Resetting the selection lets the same suggestion be tapped twice in a row. The
                // re-entrant SelectionChanged sees null and does nothing.
                listbox_searchSuggestion.SelectedItem = null;
            }
        }
    }

    /// <summary>
    /// Event data carrying the chosen keyword; its property is spelled Keyword, while the source
    /// item uses KeyWord.
    /// </summary>
    public class SelectedSearchSuggestionEventArgs : EventArgs
    {
        public String Keyword
        {
            get;
            set;
        }

        public SelectedSearchSuggestionEventArgs(String keyword)
        {
            Keyword = keyword;
        }
    }
}
