/*
 * A XAML trigger action that navigates from the page currently shown in the application's root
 * frame, using the inherited TargetPage and a dictionary of parameters. NavigateMode picks which
 * of four NavigationService calls Invoke makes on that page's NavigationService.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Expression.Interactivity;
using System.Windows.Interactivity;
using LanroVik.Core;
using LanroVik.Navigation;

namespace LanroVik.Actions
{
    /// <summary>
    /// Chooses which NavigationService method Invoke calls; New is the default registered for
    /// NavigateMode.
    /// </summary>
    public enum TBNavigateMode
    {
        /// <summary>
        /// redirect to page with new params
        /// </summary>
        New,
        /// <summary>
        /// Pop last page with new params
        /// </summary>
        Replace,
        /// <summary>
        /// Replace last page with new params
        /// </summary>
        ReplaceCurrent,

        /// <summary>
        /// Go Back to last page with new params
        /// </summary>
        GoBack
    }

    public class TBNavigateToPageAction : Microsoft.Expression.Interactivity.Core.NavigateToPageAction
    {
        /// <summary>
        /// Parameter defaults to null, and whatever value it holds is handed to whichever
        /// navigation call runs.
        /// </summary>
        public static readonly DependencyProperty ParameterProperty
                = DependencyProperty.Register("Parameter", typeof(Dictionary<string,object>), typeof(TBNavigateToPageAction), new PropertyMetadata(null));

        public Dictionary<string,object> Parameter
        {
            get { return (Dictionary<string,object>)GetValue(ParameterProperty); }
            set { SetValue(ParameterProperty, value); }
        }

        public static readonly DependencyProperty NavigateModeProperty =
                DependencyProperty.Register("NavigateMode", typeof(TBNavigateMode), typeof(TBNavigateToPageAction), new PropertyMetadata(TBNavigateMode.New));

        public TBNavigateMode NavigateMode
        {
            get { return (TBNavigateMode)GetValue(NavigateModeProperty); }
            set { SetValue(NavigateModeProperty, value); }
        }

        #region constructors
        public TBNavigateToPageAction() : base()
		{
		}
        #endregion

        /// <summary>
        /// Only GoBack may run with an empty TargetPage; every other mode returns early when no
        /// target is set.
        /// </summary>
        protected override void Invoke(object parameter)
        {
            if (NavigateMode != TBNavigateMode.GoBack &&
                String.IsNullOrEmpty(TargetPage))
            {
                return;
            }

            // The root visual is cast directly to PhoneApplicationFrame, so a different root type
            // throws; a frame whose content is not a PhoneApplicationPage leads to no navigation
            // at all.
            PhoneApplicationPage frame = ((PhoneApplicationFrame)Application.Current.RootVisual).Content as PhoneApplicationPage;
            if (frame != null)
            {
                switch (NavigateMode)
                {
                    case TBNavigateMode.New:
                        frame.NavigationService.Navigate(TargetPage, Parameter);
                        break;
                    case TBNavigateMode.Replace:
                        frame.NavigationService.NavigateReplace(TargetPage, Parameter);
                        break;
                    case TBNavigateMode.ReplaceCurrent:
                        frame.NavigationService.NavigateReplaceCurrent(TargetPage, Parameter);
                        break;
                    case TBNavigateMode.GoBack:
                        frame.NavigationService.GoBack(Parameter);
                        break;
                    // A value outside the four named modes does nothing.
                    default:
                        break;
                }
            }
        }
    }
}
