// The phone's part, for this project only: it starts the app as the phone would, passes a user's
// taps and typing in, and tells what the current page shows. The example and the tests drive the
// app through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using LanroVik.ViewModels;

namespace DorviNix.PhoneHost
{
    public class Phone
    {
        private readonly TextWriter output;

        private readonly Dictionary<Popup, string> shownPopups = new Dictionary<Popup, string>();

        public App App { get; private set; }

        public bool Closed { get; private set; }

        public PhoneApplicationFrame Frame { get { return App.RootFrame; } }

        public PhoneApplicationPage Page { get { return Frame.Content as PhoneApplicationPage; } }

        public object ViewModel { get { return Page == null ? null : Page.DataContext; } }

        private Phone(TextWriter output)
        {
            this.output = output;
        }

        /// <summary>
        /// Creates the app, raises Launching, opens the start page and lets the first requests finish.
        /// </summary>
        public static Phone Start(TextWriter output)
        {
            Phone phone = new Phone(output);
            Deployment.Current.Dispatcher.AttachToCurrentThread();
            PhoneDialogs.Shown += (s, e) => output.WriteLine("[dialog] " + e);
            foreach (Popup left in Popup.OpenPopups)
            {
                phone.shownPopups[left] = PhoneInput.TextOf(left.Child);
            }
            Popup.AnyOpened += (s, e) =>
            {
                phone.shownPopups.Remove((Popup)s);
                phone.ShowPopup((Popup)s);
            };
            Dispatcher.WorkFailed += (s, e) => output.WriteLine("[error] " + e.ExceptionObject);
            phone.App = new App();
            PhoneApplicationService.Current.Launch();
            phone.Frame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            phone.Settle();
            return phone;
        }

        /// <summary>
        /// HTTP exchanges under way (sent, not yet answered), counted from .NET's own HTTP activity
        /// from the moment the phone first starts an app.
        /// </summary>
        private static int exchanges;

        static Phone()
        {
            ActivitySource.AddActivityListener(new ActivityListener
            {
                ShouldListenTo = source => source.Name == "System.Net.Http",
                Sample = (ref ActivityCreationOptions<ActivityContext> options) => ActivitySamplingResult.AllData,
                ActivityStarted = activity => { activity.SetCustomProperty("counted", true); Interlocked.Increment(ref exchanges); },
                ActivityStopped = activity => { if (activity.GetCustomProperty("counted") != null) Interlocked.Decrement(ref exchanges); },
            });
        }

        /// <summary>
        /// Runs the dispatcher until the app has nothing left to do: no queued work, no answer awaited
        /// from the network (as a user waits for a page that loads, for a few seconds at most), and
        /// for a moment nothing arriving and nothing computed in the background; then prints what an
        /// open popup shows anew. Whenever the queue is empty the page is laid out, as the phone does
        /// between its work: the lists that show make their rows, so what the rows fetch (their
        /// pictures) is awaited too.
        /// </summary>
        public void Settle()
        {
            Dispatcher dispatcher = Deployment.Current.Dispatcher;
            DateTime end = DateTime.UtcNow.AddSeconds(30), patience = DateTime.UtcNow.AddSeconds(5);
            do
            {
                dispatcher.RunUntilIdle();
                LayOut(Page);
                foreach (Popup popup in Popup.OpenPopups)
                {
                    LayOut(popup.Child);
                }
            }
            while (DateTime.UtcNow < end && (Busy(dispatcher) || exchanges > 0 && DateTime.UtcNow < patience));
            foreach (Popup popup in Popup.OpenPopups)
            {
                ShowPopup(popup);
            }
        }

        /// <summary>
        /// Makes the elements below element that show (not collapsed), a list's rows among them.
        /// </summary>
        private static void LayOut(UIElement element)
        {
            if (element != null && element.Visibility == Visibility.Visible)
            {
                foreach (DependencyObject child in Children(element))
                {
                    LayOut(child as UIElement);
                }
            }
        }

        /// <summary>
        /// Whether work arrives within a moment, or the process keeps computing through it (an answer
        /// being read, a key being made, on another thread).
        /// </summary>
        private static bool Busy(Dispatcher dispatcher)
        {
            TimeSpan computed = Computed();
            return dispatcher.WaitForWork(TimeSpan.FromMilliseconds(400)) || Computed() - computed > TimeSpan.FromMilliseconds(100);
        }

        private static TimeSpan Computed()
        {
            using (Process self = Process.GetCurrentProcess())
            {
                return self.TotalProcessorTime;
            }
        }

        /// <summary>
        /// A named element of the current page or of an open popup, or an application-bar button or
        /// menu item by its text. LIST/INDEX is that row of a list as it shows (its template's root),
        /// and LIST/INDEX/NAME a named element inside the row.
        /// </summary>
        public object Find(string path)
        {
            string[] parts = path.Split('/');
            object found = Page.FindName(parts[0]) ?? Popup.OpenPopups.Select(p => p.Child).OfType<FrameworkElement>().Select(c => c.FindName(parts[0])).FirstOrDefault(f => f != null);
            if (found == null && parts.Length == 1 && Page.ApplicationBar != null)
            {
                found = Page.ApplicationBar.Buttons.Cast<object>().Concat(Page.ApplicationBar.MenuItems.Cast<object>())
                    .OfType<IApplicationBarMenuItem>().FirstOrDefault(b => b.Text == path);
            }
            for (int i = 1; found != null && i < parts.Length; i += 2)
            {
                ItemsControl list = ListIn(found);
                int index = int.Parse(parts[i]);
                if (index < 0 || index >= list.Items.Count)
                {
                    throw new ArgumentException(parts[i - 1] + " has no row " + index);
                }
                found = Row(list, index);
                if (i + 1 < parts.Length)
                {
                    found = Named((DependencyObject)found, parts[i + 1]);
                }
            }
            if (found == null)
            {
                throw new ArgumentException("no element or app-bar button named " + path + " on " + Page.GetType().Name);
            }
            return found;
        }

        /// <summary>
        /// Carries out one action line; false once the app has ended.
        /// </summary>
        public bool Do(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return !Closed;
            }
            switch (words[0])
            {
                case "tap":
                    PhoneInput.Tap(Find(words[1]));
                    break;
                case "type":
                    PhoneInput.Type((Control)Find(words[1]), words.Length > 2 ? words[2] : "");
                    break;
                case "select":
                    Select(ListIn(Find(words[1])), int.Parse(words[2]));
                    break;
                case "pull":
                    PhoneInput.DragPastEnd(ListIn(Find(words[1])), words.Length < 3 || words[2] != "bottom");
                    break;
                case "scroll":
                    ScrollToEnd(ListIn(Find(words[1])));
                    break;
                case "back":
                    if (!Frame.PressBackKey())
                    {
                        Close();
                    }
                    break;
                case "answer":
                    PhoneDialogs.EnqueueAnswer(words[1] == "cancel" ? MessageBoxResult.Cancel : MessageBoxResult.OK);
                    break;
                case "show":
                    output.Write(Show());
                    break;
                case "deactivate":
                    PhoneApplicationService.Current.Deactivate();
                    break;
                case "activate":
                    Activate(words.Length < 2 || words[1] != "tombstoned");
                    break;
                case "quit":
                    Close();
                    break;
                default:
                    output.WriteLine("unknown action: " + words[0]);
                    break;
            }
            Settle();
            return !Closed;
        }

        /// <summary>
        /// Prints what a popup with a message (a toast) shows when it opens, and again when its text
        /// changes while it stays open (a toast shown anew with another message). Other popups, such
        /// as a picker's list, show with the page.
        /// </summary>
        private void ShowPopup(Popup popup)
        {
            if (popup.Child == null || popup.Child.GetType().GetProperty("Message") == null)
            {
                return;
            }
            string shown = PhoneInput.TextOf(popup.Child);
            string was;
            if (shown.Length > 0 && !(shownPopups.TryGetValue(popup, out was) && was == shown))
            {
                output.WriteLine("[toast] " + shown);
            }
            shownPopups[popup] = shown;
        }

        /// <summary>
        /// The list itself, or the list a control shows as its content (a grouped list's rows).
        /// </summary>
        private static ItemsControl ListIn(object element)
        {
            UserControl control = element as UserControl;
            return (ItemsControl)(control != null ? control.Content : element);
        }

        /// <summary>
        /// The row at index as it shows: the root of its template, or its container.
        /// </summary>
        private static FrameworkElement Row(ItemsControl list, int index)
        {
            DependencyObject container = list.ItemContainerGenerator.ContainerFromIndex(index);
            return (FrameworkElement)(VisualTreeHelper.GetChildrenCount(container) > 0 ? VisualTreeHelper.GetChild(container, 0) : container);
        }

        /// <summary>
        /// The element of that name at or below root.
        /// </summary>
        private static FrameworkElement Named(DependencyObject root, string name)
        {
            FrameworkElement element = root as FrameworkElement;
            if (element != null && element.Name == name)
            {
                return element;
            }
            return Children(root).Select(c => Named(c, name)).FirstOrDefault(f => f != null);
        }

        /// <summary>
        /// The picture an image shows once one has arrived: the element itself, or an image inside
        /// a control (the app's TBImage), not inside a list's rows.
        /// </summary>
        private static BitmapSource Picture(DependencyObject element, bool inside = false)
        {
            Image image = element as Image;
            BitmapSource shown = image == null ? null : image.Source as BitmapSource;
            if (shown != null && shown.PixelWidth > 0)
            {
                return shown;
            }
            if (element is ItemsControl || !inside && !(element is Control))
            {
                return null;
            }
            return Children(element).Select(c => Picture(c, true)).FirstOrDefault(p => p != null);
        }

        private static IEnumerable<DependencyObject> Children(DependencyObject element)
        {
            return Enumerable.Range(0, VisualTreeHelper.GetChildrenCount(element)).Select(i => VisualTreeHelper.GetChild(element, i));
        }

        /// <summary>
        /// Picks the item at index; in a list with check boxes, a tap on the item's check box ticks or
        /// unticks it.
        /// </summary>
        private static void Select(ItemsControl list, int index)
        {
            MultiselectList ticked = list as MultiselectList;
            if (ticked != null)
            {
                object item = ticked.Items[index];
                ticked.SetItemSelected(item, !ticked.SelectedItems.Contains(item));
                return;
            }
            PhoneInput.Select((Selector)list, index);
        }

        /// <summary>
        /// The user scrolls a list to its end: its ScrollViewer scrolls and comes to rest, and a
        /// paging list's model is told to fetch more, as the list's scrolled-to-bottom does (the
        /// stand-in has no layout to report the end).
        /// </summary>
        private static void ScrollToEnd(ItemsControl list)
        {
            PhoneInput.ScrollToEnd(list);
            TBPageListBoxModel model = list.ItemsSource as TBPageListBoxModel;
            if (model != null)
            {
                model.TryGoToStatus(TBPageListBoxModelStatus.WaitToFetchMore);
            }
        }

        /// <summary>
        /// The user returns to the app. Tombstoned, the phone had ended its process and starts it anew:
        /// a new App (with its own PhoneApplicationService and frame) that reads isolated storage again
        /// from its files; the phone kept PhoneApplicationService.State and the journal, each page with
        /// its State. Static fields of the app's classes keep their values in this process.
        /// </summary>
        private void Activate(bool preserved)
        {
            if (!preserved)
            {
                System.IO.IsolatedStorage.IsolatedStorageSettings.Reset();
                App = new App();
            }
            PhoneApplicationService.Current.Activate(preserved, Frame);
        }

        private void Close()
        {
            PhoneApplicationService.Current.Close();
            Closed = true;
        }

        /// <summary>
        /// The page's class and its named elements (those inside user controls and open popups too)
        /// with their text, visibility and items, each list's rows as they show, and the view model's
        /// public properties.
        /// </summary>
        public string Show()
        {
            StringWriter text = new StringWriter();
            text.WriteLine("page " + Page.GetType().FullName);
            ShowNamed(text, Page, "  ", false);
            foreach (Popup popup in Popup.OpenPopups.Where(p => p.Child != null))
            {
                text.WriteLine("  popup (" + popup.Child.GetType().Name + ")");
                ShowNamed(text, popup.Child, "    ", false);
            }
            if (ViewModel != null)
            {
                text.WriteLine("view model " + ViewModel.GetType().FullName);
                foreach (PropertyInfo property in ViewModel.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (property.GetIndexParameters().Length == 0)
                    {
                        text.WriteLine("  " + property.Name + " = " + Describe(property, ViewModel));
                    }
                }
            }
            return text.ToString();
        }

        /// <summary>
        /// The named elements below element, in the tree's order (collapsed with a collapsed
        /// ancestor); under a list box or a list that shows items, one line a row (its index,
        /// whether it is selected or ticked, its text) and the row's named elements, its own top
        /// element's too.
        /// </summary>
        private static void ShowNamed(TextWriter text, DependencyObject element, string indent, bool hidden)
        {
            foreach (FrameworkElement child in Children(element).OfType<FrameworkElement>())
            {
                bool collapsed = hidden || child.Visibility != Visibility.Visible;
                if (child.Name.Length > 0)
                {
                    text.WriteLine(indent + Describe(child, collapsed));
                }
                ItemsControl list = child as ItemsControl;
                if (list == null || list.ItemsSource == null && !(list is ListBox))
                {
                    ShowNamed(text, child, indent, collapsed);
                    continue;
                }
                for (int i = 0; i < list.Items.Count; i++)
                {
                    FrameworkElement row = Row(list, i);
                    text.WriteLine(indent + "  " + i + Chosen(list, i) + ": " + PhoneInput.TextOf(row));
                    ShowNamed(text, list.ItemContainerGenerator.ContainerFromIndex(i), indent + "    ", collapsed);
                }
            }
        }

        private static string Chosen(ItemsControl list, int index)
        {
            MultiselectList ticked = list as MultiselectList;
            if (ticked != null)
            {
                return ticked.SelectedItems.Contains(list.Items[index]) ? " (ticked)" : "";
            }
            Selector selector = list as Selector;
            return selector != null && selector.SelectedIndex == index ? " (selected)" : "";
        }

        /// <summary>
        /// An element's name and class, whether it is collapsed, its item count and the row it is
        /// scrolled to, a browser's address, the size of the picture it shows and its text.
        /// </summary>
        private static string Describe(FrameworkElement element, bool collapsed)
        {
            string line = element.Name + " (" + element.GetType().Name + ")";
            if (collapsed)
            {
                line += " collapsed";
            }
            ItemsControl items = element as ItemsControl;
            if (items != null)
            {
                line += " items=" + items.Items.Count;
            }
            ListBox scrolled = element as ListBox;
            if (scrolled != null && scrolled.ScrolledIntoView != null && scrolled.Items.Contains(scrolled.ScrolledIntoView))
            {
                line += " scrolled to " + scrolled.Items.IndexOf(scrolled.ScrolledIntoView);
            }
            WebBrowser browser = element as WebBrowser;
            if (browser != null)
            {
                line += " source=" + browser.Source;
            }
            BitmapSource picture = Picture(element);
            if (picture != null)
            {
                line += " picture=" + picture.PixelWidth + "x" + picture.PixelHeight;
            }
            string shown = PhoneInput.TextOf(element);
            if (shown.Length > 0)
            {
                line += ": " + shown;
            }
            return line;
        }

        private static string Describe(PropertyInfo property, object owner)
        {
            object value;
            try
            {
                value = property.GetValue(owner);
            }
            catch (TargetInvocationException e)
            {
                return "(" + e.InnerException.GetType().Name + ")";
            }
            if (value == null)
            {
                return "null";
            }
            if (value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return value.ToString();
            }
            IEnumerable list = value as IEnumerable;
            if (list != null)
            {
                return "[" + list.Cast<object>().Count() + " items]";
            }
            return value.GetType().Name;
        }
    }
}
