/*
 * The entries in Buttons are FrameworkElements that hold data but are never shown. On Loaded, the
 * control walks up the Parent chain to the hosting PhoneApplicationPage and builds a new
 * ApplicationBar from its entries. Each ApplicationBarIconButton copies its entry's IconUri and
 * Text, and its Click calls the entry's RaiseClick. Changes made to Buttons before loading have no
 * effect because no page is known yet. Later collection changes replace the page's bar with a
 * freshly built one.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Markup;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace LanroVik.Controls
{
    /// <summary>
    /// Placed in a page's content, it gives that page an ApplicationBar with one icon button per
    /// entry of Buttons. The page's bar is made again whenever Buttons changes after loading.
    /// </summary>
    [ContentProperty("Buttons")]
    public class BindableApplicationBar : FrameworkElement
    {
        /// <summary>
        /// ObservableCollection reports each add, remove or reset, and each report triggers a
        /// rebuild.
        /// </summary>
        private ObservableCollection<BindableApplicationBarIconButton> buttons = new ObservableCollection<BindableApplicationBarIconButton>();

        private PhoneApplicationPage page;

        /// <summary>
        /// Because this is the ContentProperty, XAML children of the control are added to this
        /// list.
        /// </summary>
        public IList Buttons
        {
            get { return buttons; }
        }

        public BindableApplicationBar()
        {
            buttons.CollectionChanged += Buttons_CollectionChanged;
            Loaded += BindableApplicationBar_Loaded;
        }

        void BindableApplicationBar_Loaded(object sender, RoutedEventArgs e)
        {
            DependencyObject parent = Parent;
            while (parent != null && !(parent is PhoneApplicationPage))
            {
                parent = (parent as FrameworkElement).Parent;
            }
            // Stays null when no ancestor is a page, in which case no bar is ever built.
            page = parent as PhoneApplicationPage;
            UpdatePageApplicationBar();
        }

        void Buttons_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdatePageApplicationBar();
        }

        private void UpdatePageApplicationBar()
        {
            if (page == null)
            {
                return;
            }
            // The bar is built anew each time instead of being edited, so the old bar and its
            // buttons are dropped together.
            ApplicationBar applicationBar = new ApplicationBar();
            foreach (BindableApplicationBarIconButton button in buttons)
            {
                // Copying the entry into a local variable gives each lambda its own entry to
                // raise.
                BindableApplicationBarIconButton source = button;
                ApplicationBarIconButton iconButton = new ApplicationBarIconButton(source.IconUri);
                // Text and IconUri are read only here, so later changes to an entry's properties
                // appear only after the next collection change.
                iconButton.Text = source.Text;
                iconButton.Click += (o, args) => source.RaiseClick();
                applicationBar.Buttons.Add(iconButton);
            }
            page.ApplicationBar = applicationBar;
        }
    }
}
