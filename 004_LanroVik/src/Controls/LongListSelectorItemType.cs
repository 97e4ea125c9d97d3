/*
 * Lists the kinds of entries a long list selector can hold; Unknown comes first, so it is the
 * default value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation.Peers;
using System.Windows.Controls.Primitives;
using Microsoft.Phone.Controls;
using System.Windows.Media.Animation;

namespace LanroVik.Controls
{
    public enum LongListSelectorItemType
    {
        Unknown,
        Item,
        GroupHeader,
        GroupFooter,
        ListHeader,
        ListFooter
    }
}
