/*
 * Holds the navigation operations as settable delegates, so another part of the program supplies
 * how going back, navigating and replacing pages actually work. Every member starts null, and
 * calling one that was never set throws NullReferenceException.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace LanroVik.Navigation
{
    public class TBNavigationService : INavigationService
    {
        public System.Action GoBack { get; set; }

        public System.Action<Dictionary<string, object>> GoBackWithParam { get; set; }

        public System.Action<IPageType> RequestNavigation { get; set; }

        public System.Action<IPageType, Dictionary<string, object>> RequestNavigationWithParam { get; set; }

        public System.Action<IPageType, Dictionary<string, object>> RequestNavigationReplaceWithParam { get; set; }

        public System.Action<IPageType, Dictionary<string, object>> RequestNavigationReplaceCurrentWithParam { get; set; }
    }
}
