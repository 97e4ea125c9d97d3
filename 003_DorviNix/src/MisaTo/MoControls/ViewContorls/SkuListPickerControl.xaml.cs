/*
 * Shows a button that opens a full-screen popup list of PropValue items. Picking an enabled item
 * puts its DisplayValue on the button and raises SkuListPickerSelectionChanged. The constructor
 * builds the 480×800 ListPickerPageControl and its Popup. The Loaded handler finds the current
 * page, hooks its back key, and binds ItemsSource to the list. While the popup is open the page is
 * dimmed to 0.1 opacity and its application bar hidden. Closing, whether by a selection or by the
 * back key, restores both.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using DorviNix.MisaTo.MoControls.ViewContorls;
using System.Collections;
using LanroVik.Controls;
using System.ComponentModel;
using DorviNix.MoControls;

namespace DorviNix.MisaTo.MoControls.ViewContorls
{
    public partial class SkuListPickerControl : UserControl
    {
        public SkuListPickerControl()
        {
            userc = new ListPickerPageControl() { Height = 800, Width = 480 }; 
            _popup = new System.Windows.Controls.Primitives.Popup(); 

            InitializeComponent();
            _popup.Child = userc;
            this.Loaded += (s, e) =>
            {
                // currentPage is set only here and is used by the back-key, selection and click
                // handlers, so those rely on Loaded having run.
                currentPage = ((PhoneApplicationFrame)App.Current.RootVisual).Content as PhoneApplicationPage;
                currentPage.BackKeyPress += new EventHandler<System.ComponentModel.CancelEventArgs>(currentPage_BackKeyPress);
                // ItemsSource is copied once at load; the property has no change callback, so
                // assigning a new ItemsSource later does not update the list.
                userc.listbox_choosesku.ItemsSource = ItemsSource;
                userc.listbox_choosesku.SelectionChanged += new SelectionChangedEventHandler(listbox_choosesku_SelectionChanged);
            };
            return;
        }
 
        /// <summary>
        /// With the popup open, the back key closes it, restores the page and sets Cancel so the
        /// key does nothing more. With the popup closed, the event is left untouched.
        /// </summary>
        void currentPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (_popup.IsOpen)
            {
                _popup.IsOpen = false;
                currentPage.Opacity = 1;
                currentPage.ApplicationBar.IsVisible = true;
                e.Cancel = true;
            }
        }

        void listbox_choosesku_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing SelectedItem at the end raises SelectionChanged again with nothing
            // selected, and this check makes that second call do nothing.
            if (userc.listbox_choosesku.SelectedItem != null)
            {
                DorviNix.ViewModels.PropValue selectedItem = userc.listbox_choosesku.SelectedItem as DorviNix.ViewModels.PropValue;
                // A disabled value leaves the button text as it was and raises no event, but the
                // popup still closes below.
                if (selectedItem.IsEnablePropValue)
                {
                    tbTextButton_sku.Content = selectedItem.DisplayValue;
                    if (SkuListPickerSelectionChanged != null)
                        SkuListPickerSelectionChanged(this, new SkuListPickerSelectionChangedEventArgs(selectedItem));
                }
                _popup.IsOpen = false;
                currentPage.Opacity = 1;
                currentPage.ApplicationBar.IsVisible = true;
                // Without this reset, picking the same value next time would raise no
                // SelectionChanged.
                userc.listbox_choosesku.SelectedItem = null;
            }
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// 属性值选择改变事件
        /// </summary>
        /// <returns>新值</returns>
        public event EventHandler<SkuListPickerSelectionChangedEventArgs> SkuListPickerSelectionChanged;

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(SkuListPickerControl), new PropertyMetadata(null));

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(SkuListPickerControl), new PropertyMetadata(null));

        private ListPickerPageControl userc;
        private System.Windows.Controls.Primitives.Popup _popup;
        private PhoneApplicationPage currentPage;

        /// <summary>
        /// Opens the popup, dims the page and hides its bar; the back-key and selection handlers
        /// undo these same three steps.
        /// </summary>
        private void TBTextButton_Click(object sender, RoutedEventArgs e)
        {
            _popup.IsOpen = true;
            currentPage.Opacity = 0.1;
            currentPage.ApplicationBar.IsVisible = false;
        }
    }





}
