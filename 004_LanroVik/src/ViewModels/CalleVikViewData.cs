using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using LanroVik.MVVM;

namespace LanroVik.ViewModels
{
    /// <summary>
    /// extend ListItemData
    /// provid RefreshInfo Property
    /// </summary>
    [KnownType(typeof(TBListItemData))]
    [DataContract]
    public abstract class TBListItemData : CalleVikNotify
    {
        /// <summary>
        /// RefreshInfo and MoreInfo both raise PropertyChanged only when the value actually
        /// changes.
        /// </summary>
        private string refreshInfo;
        /// <summary>
        /// Index of List
        /// </summary>
        public int Index { get; private set; }
        /// <summary>
        /// constructed function
        /// </summary>
        /// <param name="index"></param>
        public TBListItemData(int index)
        {
            this.Index = index;
        }
        /// <summary>
        /// no param constructed function
        /// </summary>
        public TBListItemData()
        {
            // Index -1 marks an item created without a list position.
            this.Index = -1;
        }
        /// <summary>
        /// flag for a fixed RefreshInfo item
        /// </summary>
        public bool isRefreshInfoItem { get; internal set; }
        /// <summary>
        /// RefreshInfo Property
        /// raise PropertyChanged
        /// </summary>
        public string RefreshInfo
        {
            get
            {
                return this.refreshInfo;
            }
            set
            {
                // String != compares text, not references. Assigning equal text, or null over
                // null, raises no notification.
                if (value != this.refreshInfo)
                {
                    this.refreshInfo = value;
                    RaisePropertyChanged("RefreshInfo");
                }
            }
        }

    }
    /// <summary>
    /// extend TBListItemData
    /// provid MoreInfo Property
    /// </summary>
    [KnownType(typeof(TBPageListItemData))]
    [DataContract]
    public abstract class TBPageListItemData : TBListItemData
    {
        private string moreInfo;
        /// <summary>
        /// flag for a fixed MoreInfo item
        /// </summary>
        public bool isMoreInfoItem { get; internal set; }
        /// <summary>
        /// MoreInfo Property
        /// raise PropertyChanged
        /// </summary>
        public string MoreInfo
        {
            get
            {
                return this.moreInfo;
            }
            set
            {
                // Same rule as RefreshInfo: equal text raises nothing.
                if (value != this.moreInfo)
                {
                    this.moreInfo = value;
                    RaisePropertyChanged("MoreInfo");
                }
            }
        }
        /// <summary>
        /// constructed function
        /// </summary>
        /// <param name="index"></param>
        public TBPageListItemData(int index):base(index)
        {
            this.isMoreInfoItem = isMoreInfoItem;
        }
        /// <summary>
        /// no param constructed function
        /// </summary>
        public TBPageListItemData():base()
        {
            // The parameterless path always leaves the MoreInfo flag cleared.
            this.isMoreInfoItem = false;
        }
    }
}
