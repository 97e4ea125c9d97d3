using System;
using System.Windows;
using System.Windows.Controls;

namespace LanroVik.Controls
{
    /// <summary>
    /// Carries the ContentPresenter the event is about. It can be set only through the constructor.
    /// </summary>
    public class LinkUnlinkEventArgs : EventArgs
    {
        public LinkUnlinkEventArgs(ContentPresenter cp)
        {
            ContentPresenter = cp;
        }

        public ContentPresenter ContentPresenter { get; private set; }
    }

    /// <summary>
    /// The constructor is internal, so only this assembly can create these arguments. Outside code
    /// only reads ItemsControl.
    /// </summary>
    public class GroupViewOpenedEventArgs : EventArgs
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="GroupViewOpenedEventArgs"/> class.
        /// </summary>
        /// <param name="itemsControl">The items control.</param>
        internal GroupViewOpenedEventArgs(ItemsControl itemsControl)
        {
            ItemsControl = itemsControl;
        }
        #endregion Constructors

        #region Public Properties
        /// <summary>
        /// Gets the items control.
        /// </summary>
        public ItemsControl ItemsControl { get; private set; }
        #endregion Public Properties
    }

    /// <summary>
    /// Cancel is the only settable member and starts as false. A handler sets it to true to ask
    /// that closing stop; the code raising the event decides whether to honour it.
    /// </summary>
    public class GroupViewClosingEventArgs : EventArgs
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="GroupViewClosingEventArgs"/> class.
        /// </summary>
        /// <param name="itemsControl">The items control.</param>
        /// <param name="selectedGroup">The selected group.</param>
        internal GroupViewClosingEventArgs(ItemsControl itemsControl, object selectedGroup)
        {
            ItemsControl = itemsControl;
            SelectedGroup = selectedGroup;
        }
        #endregion Constructors

        #region Public Properties
        /// <summary>
        /// Gets the items control.
        /// </summary>
        public ItemsControl ItemsControl { get; private set; }

        /// <summary>
        /// Gets the selected group.
        /// </summary>
        public object SelectedGroup { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="GroupViewClosingEventArgs"/> is cancel.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if cancel; otherwise, <c>false</c>.
        /// </value>
        public bool Cancel { get; set; }
        #endregion Public Properties
    }
}
