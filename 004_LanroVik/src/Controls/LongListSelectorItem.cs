/*
 * Plain data holder pairing an entry kind with a group object and an item object.
 */
using System;

namespace LanroVik.Controls
{
    public class LongListSelectorItem
    {
        public LongListSelectorItemType ItemType { get; set; }

        public Object Group { get; set; }

        public Object Item { get; set; }
    }
}
