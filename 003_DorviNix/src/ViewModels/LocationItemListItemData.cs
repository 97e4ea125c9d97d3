/*
 * A data-contract serializable list row for a category, with a title, a count and colour strings
 * that views bind to. Changing the highlight state switches the foreground colour.
 */
using System.Runtime.Serialization;
using LanroVik.ViewModels;

namespace DorviNix.ViewModels
{
    [KnownType(typeof(LocationItemListItemData))]
    [DataContract]
    public class LocationItemListItemData : TBPageListItemData
    {
        /// <summary>
        /// A serialized public field that raises no change notice.
        /// </summary>
        [DataMember]
        public string CategoryID;

        /// <summary>
        /// Has no DataMember attribute, so data-contract serialization leaves it out.
        /// </summary>
        public bool isLeaf;//是否为最底层

        private string title;

        [DataMember]
        public string Title
        {
            get { return title; }
            set
            {
                if (title != value)
                {
                    title = value;
                    RaisePropertyChanged("Title");
                }
            }
        }
        private int count;
        [DataMember]
        public int Count
        {
            get { return count; }
            // Count raises no change notice.
            set { count = value; }
        }

        /// <summary>
        /// Starts true so that the constructor's set to false counts as a change and gives
        /// Foreground the grey colour. Without that change, Foreground would stay null.
        /// </summary>
        private bool isHightlighted = true;
        [DataMember]
        public bool IsHightlighted
        {
            get { return isHightlighted; }

            set
            {
                if (value != isHightlighted)
                {
                    isHightlighted = value;
                    // No notice is raised for IsHightlighted itself; views see the change through
                    // Foreground.
                    Foreground = isHightlighted ? "#bf0000" : "#333333";
                }
            }
        }

        private string background;

        [DataMember]
        public string Background
        {
            get { return background; }
            set
            {
                if (value != background)
                {
                    background = value;
                    RaisePropertyChanged("Background");
                }
            }
        }

        private string foreground;

        [DataMember]
        public string Foreground
        {
            get { return foreground; }
            set
            {
                if (value != foreground)
                {
                    foreground = value;
                    RaisePropertyChanged("Foreground");
                }
            }
        }
        public LocationItemListItemData(int index, bool isMoreInfoItem = false)
            : base(index)
        {
            IsHightlighted = false;
        }
    }
}
