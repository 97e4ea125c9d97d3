// The phone's part, for this project only: it starts the app as the phone would, passes a user's
// taps and typing in, and tells what the current page shows. The example and the tests drive the
// app through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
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
        /// Runs the dispatcher until the app has nothing left to do: no queued work, and nothing
        /// arriving from the network for a moment; then prints what an open popup shows anew.
        /// </summary>
        public void Settle()
        {
            Dispatcher dispatcher = Deployment.Current.Dispatcher;
            DateTime end = DateTime.UtcNow.AddSeconds(30);
            do
            {
                dispatcher.RunUntilIdle();
            }
            while (DateTime.UtcNow < end && dispatcher.WaitForWork(TimeSpan.FromMilliseconds(400)));
            foreach (Popup popup in Popup.OpenPopups)
            {
                ShowPopup(popup);
            }
        }

        /// <summary>
        /// A named element of the current page, or an application-bar button or menu item by its text.
        /// </summary>
        public object Find(string name)
        {
            object found = Page.FindName(name);
            if (found == null && Page.ApplicationBar != null)
            {
                found = Page.ApplicationBar.Buttons.Cast<object>().Concat(Page.ApplicationBar.MenuItems.Cast<object>())
                    .OfType<IApplicationBarMenuItem>().FirstOrDefault(b => b.Text == name);
            }
            if (found == null)
            {
                throw new ArgumentException("no element or app-bar button named " + name + " on " + Page.GetType().Name);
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
                    PhoneInput.Select(SelectorIn(Find(words[1])), int.Parse(words[2]));
                    break;
                case "scroll":
                    ScrollToEnd((ItemsControl)Find(words[1]));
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
        /// Prints what a popup shows when it opens, and again when its text changes while it stays
        /// open (a toast shown anew with another message).
        /// </summary>
        private void ShowPopup(Popup popup)
        {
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
        private static Selector SelectorIn(object element)
        {
            UserControl control = element as UserControl;
            return (Selector)(control != null ? control.Content : element);
        }

        /// <summary>
        /// The user scrolls a paging list to its end: as the list's scrolled-to-bottom does, its
        /// model is told to fetch more (the stand-in has no scroll viewer to report the end).
        /// </summary>
        private static void ScrollToEnd(ItemsControl list)
        {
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
        /// The page's class, its named elements (text, visibility, items) and its view model's
        /// public properties.
        /// </summary>
        public string Show()
        {
            StringWriter text = new StringWriter();
            text.WriteLine("page " + Page.GetType().FullName);
            foreach (FieldInfo field in Page.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                UIElement element = field.GetValue(Page) as UIElement;
                if (element == null)
                {
                    continue;
                }
                string line = "  " + field.Name + " (" + element.GetType().Name + ")";
                if (element.Visibility != Visibility.Visible)
                {
                    line += " collapsed";
                }
                ItemsControl items = element as ItemsControl;
                if (items != null)
                {
                    line += " items=" + items.Items.Count;
                }
                string shown = PhoneInput.TextOf(element);
                if (shown.Length > 0)
                {
                    line += ": " + shown;
                }
                text.WriteLine(line);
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
