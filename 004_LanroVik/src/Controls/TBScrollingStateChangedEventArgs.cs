/*
 * Event data for a scrolling-state change, holding the previous and new Boolean state, each set
 * once in the constructor.
 */
using System;

namespace LanroVik.Controls
{
    public class TBScrollingStateChangedEventArgs : System.EventArgs
    {
        #region Public Properties
        public Boolean OldValue { get; private set; }
        public Boolean NewValue { get; private set; }
        #endregion

        public TBScrollingStateChangedEventArgs(Boolean oldValue, Boolean newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }
    }
}
