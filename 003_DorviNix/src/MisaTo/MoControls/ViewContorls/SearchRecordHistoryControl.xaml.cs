/*
 * Wraps a list of past search keywords and a clear button as a user control that reports two
 * things outward. Picking a keyword raises SelectedSearchRecordHistoryChanged with that keyword
 * carried in a SelectedSearchRecordHistoryEventArgs. Pressing clear raises ClearClick. The list
 * selection is reset after each pick, so the control keeps no selection of its own.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace DorviNix.MisaTo.MoControls.ViewContorls
{
    public partial class SearchRecordHistoryControl : UserControl
    {

        #region SelectedSearchRecordHistoryChanged
        public event EventHandler<SelectedSearchRecordHistoryEventArgs> SelectedSearchRecordHistoryChanged;
        #endregion

        #region ClearClick
        public event System.Windows.RoutedEventHandler ClearClick;
        #endregion

        public SearchRecordHistoryControl()
        {
            InitializeComponent();
        }

        private void listbox_searchRecordHistory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (listbox_searchRecordHistory.SelectedItem != null)
            {
                string keyword = listbox_searchRecordHistory.SelectedItem as string;
                if (SelectedSearchRecordHistoryChanged != null)
                {
                    SelectedSearchRecordHistoryChanged(this, new SelectedSearchRecordHistoryEventArgs(keyword));
                }
                // Resetting the selection lets the same keyword be picked twice in a row. The
                // reset re-enters this handler with SelectedItem null, and the null check above
                // turns that call into a no-op.
                listbox_searchRecordHistory.SelectedItem = null;
            }
        }

        private void button_clear_Click(object sender, RoutedEventArgs e)
        {
            if (ClearClick != null)
                ClearClick(this, e);
        }
    }

    public class SelectedSearchRecordHistoryEventArgs : EventArgs
    {
        public string Keyword { get; set; }
        public SelectedSearchRecordHistoryEventArgs(string keyword)
        {
            Keyword = keyword;
        }
    }
}
