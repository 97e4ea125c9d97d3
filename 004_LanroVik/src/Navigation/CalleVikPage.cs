/*
 * Base phone page that ties a view model taken from its "ViewModel" resource to the page's
 * navigation lifecycle and to tombstoning. A new navigation registers the page with
 * TBTombstoneHelper, loads the view model, notifies it and sets DataContext. Setting DataContext
 * triggers a handler that wires a dialog and a navigation service, and on first Loaded also the
 * visual-state and navigation callbacks. Leaving the page by any route other than Back saves
 * view-model and page state into State. A Back arrival after tombstoning restores that state once.
 * The static MyNavigationContext is shared by all pages and is cleared after each arrival.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using LanroVik.Controls;
using LanroVik.Core;
using LanroVik.MVVM;
using LanroVik.MVVM.Contracts;

namespace LanroVik.Navigation
{
    public class CalleVikPage : PhoneApplicationPage
    {
        /// <summary>
        /// The key LoadViewModel looks up in the page's Resources.
        /// </summary>
        public const string ViewModelResourceKey = "ViewModel";

        /// <summary>
        /// Reset from the navigation URI on every arrival and used as this page's key in
        /// TBTombstoneHelper.
        /// </summary>
        public string PageUrl { get; private set; }


        /// <summary>
        /// Set when TBTombstoneHelper reports this page was tombstoned, and cleared once the Back
        /// arrival has restored state.
        /// </summary>
        private bool NeedRecoverData;
        /// <summary>
        /// Keeps restoration to once per page instance, even if the helper reports a tombstone
        /// again.
        /// </summary>
        private bool DataRecovered;


        /// <summary>
        /// Set by LoadViewModel and again by the DataContext-change handler, and released when the
        /// page leaves the journal.
        /// </summary>
        CalleVikViewModel vm;

        /// <summary>
        /// Static, so the context is shared by every page. Only code in this assembly can set it,
        /// and OnNavigatedTo clears it after each arrival.
        /// </summary>
        private static TBNavigationContext myNavigationContext;
        public static TBNavigationContext MyNavigationContext
        {
            get { return myNavigationContext; }
            internal set
            {
                if (value != myNavigationContext)
                {
                    myNavigationContext = value;
                }
            }
        }

        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            if (this.IsActivity())
            {
                TBProgressBar.HideAll();
            }
            base.OnNavigatingFrom(e);
            // Blocks taps while the page is being left; OnNavigatedTo turns hit testing back on
            // when the page is shown again.
            IsHitTestVisible = false;
        }

        /// <summary>
        /// The page has left the back stack, so its tombstone record is dropped and the view model
        /// released. Any exception from clearing DataContext is swallowed.
        /// </summary>
        protected override void OnRemovedFromJournal(JournalEntryRemovedEventArgs e)
        {
            base.OnRemovedFromJournal(e);
            TBTombstoneHelper.RemovePageTombstoneState(PageUrl);
            vm = null;
            try
            {
                DataContext = null;
            }
            catch (Exception)
            {
            }
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            PageUrl = e.Uri.ToString();
            // For example, after the app resumes from tombstoning, the helper reports this URL,
            // NeedRecoverData is set, and the helper's flag is reset so a later arrival is not
            // treated as a tombstone again.
            if (TBTombstoneHelper.IsPageTombstone(PageUrl))
            {
                //如果上次是tombstone，则需要回复data
                if (!DataRecovered)
                {
                    //只需要回复一次data (任何一个地方做过此动作后，就应该置 DataRecovered 为true
                    NeedRecoverData = true;
                }
                TBTombstoneHelper.ResetPageTombstoneState(PageUrl);
            }




            if (e.NavigationMode == NavigationMode.New)
            {
                //新页面
                TBTombstoneHelper.AddPageToTombstoneStack(PageUrl);
                // Setting DataContext triggers CalleVikPage_PropertyValueChanged, which assigns vm
                // and wires its dialog, navigation and states.
                if (vm == null)
                {
                    vm = LoadViewModel();
                    if (vm != null && vm != null)
                    {
                        // The view model is notified before DataContext is set, so it sees the
                        // navigation context before the change handler wires it.
                        vm.OnNavigatedTo(MyNavigationContext, e.NavigationMode, NavigationContext);
                        DataContext = vm;
                    }
                }
                else
                {
                    vm.OnNavigatedTo(MyNavigationContext, e.NavigationMode, NavigationContext);
                }
            }
            else if (e.NavigationMode == NavigationMode.Back)
            {
                //返回
                if (NeedRecoverData && !DataRecovered)
                {
                    // After tombstoning, the page instance is new, so vm is usually null and the
                    // view model is taken from resources again.
                    if (vm == null)
                    {
                        vm = LoadViewModel();
                    }
                    if (vm != null)
                    {
                        // Saved state is restored before OnNavigatedTo, so the view model handles
                        // the arrival with its data already back.
                        if (vm is ITombstoneFriendly)
                        {
                            TBLog.WriteLine("TOMBSTONELOG:  " + vm.ToString() + " is ITombstoneFriendly. Call Restore()");
                            (vm as ITombstoneFriendly).Restore(State);
                        }
                        vm.OnNavigatedTo(MyNavigationContext, e.NavigationMode, NavigationContext);
                        DataContext = vm;
                    }

                    if (this is ITombstoneFriendly)
                    {
                        TBLog.WriteLine("TOMBSTONELOG:  " + PageUrl + "  is ITombstoneFriendly. Call Restore()");
                        (this as ITombstoneFriendly).Restore(State);
                    }
                    DataRecovered = true;
                    NeedRecoverData = false;
                }
                else
                {
                    // An ordinary Back arrival keeps the view model in memory, so it is only
                    // notified and the saved State is discarded.
                    if (vm != null)
                    {
                        vm.OnNavigatedTo(MyNavigationContext, e.NavigationMode, NavigationContext);
                        State.Clear();
                    }
                }
            }
            // The context is cleared through the dispatcher, so it stays readable until the
            // current work on the UI thread ends and is null for the next navigation.
            System.Windows.Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                MyNavigationContext = null;
            });
            IsHitTestVisible = true;
        }


        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            if (vm != null)
            {
                // The view model hears about every departure, including Back, before any state is
                // saved.
                vm.OnNavigatedFrom(MyNavigationContext, e.NavigationMode, NavigationContext);
            }
            // A Back departure takes the page off the stack, so nothing is saved for it.
            if (e.NavigationMode == NavigationMode.Back)
            {
                return;
            }

            if (vm != null && vm is ITombstoneFriendly)
            {
                // A failure while the view model saves is logged and swallowed; the page's own
                // Save below has no such guard.
                try
                {
                    TBLog.WriteLine("TOMBSTONELOG:  " + vm.ToString() + " is ITombstoneFriendly. Call Save()");
                    (vm as ITombstoneFriendly).Save(State);
                }
                catch (Exception ex)
                {
                    TBLog.WriteLine("TOMBSTONELOG:  SaveState failed.");
                    TBLog.WriteLine(ex.ToString());
                }
            }

            if (this is ITombstoneFriendly)
            {
                TBLog.WriteLine("TOMBSTONELOG:  " + PageUrl + " is ITombstoneFriendly. Call Save()");
                (this as ITombstoneFriendly).Save(State);
            }
        }

        public CalleVikPage()
        {
            // Any later DataContext assignment, whether from XAML or from OnNavigatedTo, runs the
            // wiring handler.
            TBPropertyValueChangedNotify.Create("DataContext", this).PropertyValueChanged += CalleVikPage_PropertyValueChanged;
        }

        /// <summary>
        /// Returns null when the "ViewModel" resource is missing or is not a CalleVikViewModel.
        /// </summary>
        protected virtual CalleVikViewModel LoadViewModel()
        {
            if (Resources.Contains(ViewModelResourceKey))
            {
                var vm = Resources[ViewModelResourceKey];
                if (vm != null && vm is CalleVikViewModel)
                {
                    TBLog.WriteLine("CalleVikPage.LoadViewModel() successed.");
                    return vm as CalleVikViewModel;
                }
                TBLog.WriteLine("CalleVikPage.LoadViewModel() failed. viewModel is not kind of CalleVikViewModel.");
                return null;
            }
            TBLog.WriteLine("CalleVikPage.LoadViewModel() failed. ViewModel == null");
            return null;
        }

        void CalleVikPage_PropertyValueChanged(DependencyObject d, PropertyValueChangedEventArgs e0)
        {
            // Nothing is wired in the designer. A null value, such as the one set in
            // OnRemovedFromJournal, is also skipped.
            if (DesignerProperties.IsInDesignTool) return;
            if (e0.NewValue == null) return;
            // A value that is not a CalleVikViewModel leaves vm null and nothing is wired.
            vm = e0.NewValue as CalleVikViewModel;
            if (vm == null) return;
            // Each DataContext assignment gives the view model a fresh Dialog and
            // TBNavigationService.
            vm.Dialog = new LanroVik.MVVM.Dialog();
            vm.NavigationService = new TBNavigationService();


            // Declared before it is assigned so that the delegate can unsubscribe itself; the
            // wiring then runs on the first Loaded only.
            RoutedEventHandler loaded = null;
            loaded = new RoutedEventHandler(delegate(object sender, RoutedEventArgs e)
            {
                Action<string, bool> govs = (state, useTransitions) => TBUIExtention.ExecuteOnUI(() =>
                {
                    VisualStateManager.GoToState(this, state, useTransitions);
                });
                Loaded -= loaded;
                // The view model's visual-state and navigation requests are carried out by this
                // page. GoToVisualState passes the caller's transition flag.
                vm.GoToVisualState = new Action<string, bool>(delegate(string state, bool useTransitions)
                {
                    TBLog.WriteLine("CalleVikPage GoToVisualState");
                    govs(state, useTransitions);
                });
                // Each request is forwarded to the page's NavigationService. The plain forms pass
                // null parameters, as GoBack does below.
                vm.NavigationService.RequestNavigation = new Action<IPageType>(delegate(IPageType newPage)
                {
                    NavigationService.Navigate(newPage, null);
                });
                vm.NavigationService.RequestNavigationWithParam = new Action<IPageType, Dictionary<string, object>>(delegate(IPageType newPage, Dictionary<string, object> parameters)
                {
                    NavigationService.Navigate(newPage, parameters);
                });
                vm.NavigationService.RequestNavigationReplaceWithParam = new Action<IPageType, Dictionary<string, object>>(delegate(IPageType newPage, Dictionary<string, object> parameters)
                {
                    NavigationService.NavigateReplace(newPage, parameters);
                });
                vm.NavigationService.RequestNavigationReplaceCurrentWithParam = new Action<IPageType, Dictionary<string, object>>(delegate(IPageType newPage, Dictionary<string, object> parameters)
                {
                    NavigationService.NavigateReplaceCurrent(newPage, parameters);
                });
                vm.NavigationService.GoBackWithParam = new Action<Dictionary<string, object>>(parameters =>
                {
                    NavigationService.GoBack(parameters);
                });
                vm.NavigationService.GoBack = new Action(() =>
                {
                    NavigationService.GoBack(null);
                });
                // The page is loaded and the view model wired: it may now run its requests.
                vm.OnInitializedFinished();
            });
            Loaded += loaded;
        }
    }
}
