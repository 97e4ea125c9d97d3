/*
 * Settable properties hand the view model its visual-state, dialog and navigation hooks. Its
 * methods receive navigated-to and navigated-from calls with both contexts, plus a call when
 * initialization finishes.
 */
using System;
using System.Windows;
using System.Windows.Navigation;
using LanroVik.Navigation;

namespace LanroVik.MVVM.Contracts
{
    public interface IViewModel
    {
        Action<string, bool> GoToVisualState { get; set; }

        IDialog Dialog { get; set; }
        
        INavigationService NavigationService { get; set; }

        void OnNavigatedTo(TBNavigationContext context, NavigationMode mode, NavigationContext navigationContext);

        void OnNavigatedFrom(TBNavigationContext context, NavigationMode mode, NavigationContext navigationContext);

        void OnInitializedFinished();
    }
}
