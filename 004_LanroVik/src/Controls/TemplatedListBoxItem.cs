/*
 * ListBoxItem that carries a LongListSelectorItem in its Tuple property alongside the item's
 * normal content.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using LanroVik.Core;

namespace LanroVik.Controls
{
    internal class TemplatedListBoxItem : ListBoxItem
    {
        public LongListSelectorItem Tuple { get; set; }

        public TemplatedListBoxItem() : base()
        {
        }
    }
}
