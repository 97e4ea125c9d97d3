/*
 * Navigation is exposed as settable delegates instead of methods, so whoever assigns them decides
 * how going back or moving to a page type is done.
 */
using System;
using System.Windows;
using System.Collections.Generic;

namespace LanroVik.Navigation
{
    public interface INavigationService
    {
        /// <summary>
        /// Each delegate is null until assigned, and invoking a null delegate throws, so an
        /// implementation must set it before callers use it.
        /// </summary>
        Action GoBack { get; set; }

        Action<Dictionary<string, object>> GoBackWithParam { get; set; }


        Action<IPageType> RequestNavigation { get; set; }

        Action<IPageType, Dictionary<string, object>> RequestNavigationWithParam { get; set; }


        Action<IPageType, Dictionary<string, object>> RequestNavigationReplaceWithParam { get; set; }


        Action<IPageType, Dictionary<string, object>> RequestNavigationReplaceCurrentWithParam { get; set; }
    }
}
