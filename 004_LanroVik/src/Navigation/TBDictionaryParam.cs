/*
 * A plain dictionary of objects keyed by string, used as extra navigation parameters; it adds no
 * members of its own.
 */
using System;
using System.Collections.Generic;
using Microsoft.Phone.Controls;
using System.Windows;
using System.Windows.Controls;
using LanroVik.Core;
using System.Windows.Resources;
using LanroVik.MVVM;

namespace LanroVik.Navigation
{
    /// <summary>
    /// for extend param
    /// </summary>
    public class TBDictionaryParam : Dictionary<string, Object>
    {
        public TBDictionaryParam()
            : base()
        { }
    }
}
