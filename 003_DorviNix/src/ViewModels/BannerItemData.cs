/*
 * Holds the layout and content settings for a banner as plain strings: four shared values, a
 * CellOne group of thirteen properties and a CellTwo group of twelve. Every setter stores the
 * value and raises PropertyChanged only when it differs from the stored one, so bindings refresh
 * once per real change. Nothing here parses, validates or links the values; each property stands
 * alone.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.ComponentModel;

namespace DorviNix.ViewModels
{
    public class BannerItemData : INotifyPropertyChanged
    {
        #region data
        private string _mainBgColor;
        /// <summary>
        /// Color values are stored as the given text; no color parsing happens in this class.
        /// </summary>
        public string MainBgColor
        {
            set 
            {
                // String != compares content, so setting "red" and then "red" again raises one
                // event, not two; null to an empty string counts as a change and raises the event.
                if (value != _mainBgColor)
                {
                    _mainBgColor = value;
                    NotifyPropertyChanged("MainBgColor");
                }
            }
            get
            {
                return _mainBgColor;
            }
        }

        private string _cellWidth;

        /// <summary>
        /// Width and height are kept as strings, so conversion is left to the consumer; an
        /// unparseable value is stored as readily as a number.
        /// </summary>
        public string CellWidth
        {
            set
            {
                if (value != _cellWidth)
                {
                    // The field is updated before notification, so a handler that reads CellWidth
                    // sees the new value.
                    _cellWidth = value;
                    NotifyPropertyChanged("CellWidth");
                }
            }
            get
            {
                return _cellWidth;
            }
        }

        /// <summary>
        /// Starts as null like every field here; until it is set, bindings read null.
        /// </summary>
        private string _cellHeight;

        public string CellHeight
        {
            set
            {
                if(value != _cellHeight)
                {
                    _cellHeight = value;
                    NotifyPropertyChanged("CellHeight");
                }
            }
            get
            {
                return _cellHeight;
            }
        }

        /// <summary>
        /// Separate from MainBgColor; setting one never changes or notifies for the other.
        /// </summary>
        private string _cellBgColor;

        public string CellBgColor
        {
            set
            {
                if (value != _cellBgColor)
                {
                    _cellBgColor = value;
                    NotifyPropertyChanged("CellBgColor");
                }
            }
            get
            {
                return _cellBgColor;
            }
        }

        /// <summary>
        /// Each CellOne property follows the same store-then-notify pattern; the name passed to
        /// NotifyPropertyChanged must equal the property name exactly, or bound targets will not
        /// refresh.
        /// </summary>
        private string _cellOneMargin;

        public string CellOneMargin
        {
            set
            {
                if (value != _cellOneMargin)
                {
                    _cellOneMargin = value;
                    NotifyPropertyChanged("CellOneMargin");
                }
            }
            get
            {
                return _cellOneMargin;
            }
        }

        private string _cellOneWidth;

        public string CellOneWidth
        {
            set
            {
                if (value != _cellOneWidth)
                {
                    _cellOneWidth = value;
                    NotifyPropertyChanged("CellOneWidth");
                }
            }
            get
            {
                return _cellOneWidth;
            }
        }

        private string _cellOneHeight;

        public string CellOneHeight
        {
            set
            {
                if (value != _cellOneHeight)
                {
                    _cellOneHeight = value;
                    NotifyPropertyChanged("CellOneHeight");
                }
            }
            get
            {
                return _cellOneHeight;
            }
        }

        private string _cellOneImgMargin;

        public string CellOneImgMargin
        {
            set
            {
                if (value != _cellOneImgMargin)
                {
                    _cellOneImgMargin = value;
                    NotifyPropertyChanged("CellOneImgMargin");
                }
            }
            get
            {
                return _cellOneImgMargin;
            }
        }

        /// <summary>
        /// Holds the image address exactly as given; no URI is built or checked here.
        /// </summary>
        private string _cellOneImgURL;

        public string CellOneImgURL
        {
            set
            {
                if (value != _cellOneImgURL)
                {
                    _cellOneImgURL = value;
                    NotifyPropertyChanged("CellOneImgURL");
                }
            }
            get
            {
                return _cellOneImgURL;
            }
        }

        private string _cellOneImgWidth;

        public string CellOneImgWidth
        {
            set
            {
                if (value != _cellOneImgWidth)
                {
                    _cellOneImgWidth = value;
                    NotifyPropertyChanged("CellOneImgWidth");
                }
            }
            get
            {
                return _cellOneImgWidth;
            }
        }

        private string _cellOneImgHeight;

        public string CellOneImgHeight
        {
            set
            {
                if (value != _cellOneImgHeight)
                {
                    _cellOneImgHeight = value;
                    NotifyPropertyChanged("CellOneImgHeight");
                }
            }
            get
            {
                return _cellOneImgHeight;
            }
        }

        /// <summary>
        /// Text is stored unchanged, and an empty string counts as a value distinct from null.
        /// </summary>
        private string _cellOneText;

        public string CellOneText
        {
            set
            {
                if (value != _cellOneText)
                {
                    _cellOneText = value;
                    NotifyPropertyChanged("CellOneText");
                }
            }
            get
            {
                return _cellOneText;
            }
        }

        /// <summary>
        /// The property name is spelled TextAligh, and the notification uses the same spelling, so
        /// bindings must use it too.
        /// </summary>
        private string _cellOneTextAligh;

        public string CellOneTextAligh
        {
            set
            {
                if (value != _cellOneTextAligh)
                {
                    _cellOneTextAligh = value;
                    NotifyPropertyChanged("CellOneTextAligh");
                }
            }
            get
            {
                return _cellOneTextAligh;
            }
        }

        /// <summary>
        /// Text size is a string like the others; conversion is left to whatever reads it.
        /// </summary>
        private string _cellOneTextSize;

        public string CellOneTextSize
        {
            set
            {
                if (value != _cellOneTextSize)
                {
                    _cellOneTextSize = value;
                    NotifyPropertyChanged("CellOneTextSize");
                }
            }
            get
            {
                return _cellOneTextSize;
            }
        }

        private string _cellOneTextColor;

        public string CellOneTextColor
        {
            set
            {
                if (value != _cellOneTextColor)
                {
                    _cellOneTextColor = value;
                    NotifyPropertyChanged("CellOneTextColor");
                }
            }
            get
            {
                return _cellOneTextColor;
            }
        }

        /// <summary>
        /// Only CellOne has a text margin property; CellTwo has no counterpart.
        /// </summary>
        private string _cellOneTextMargin;

        public string CellOneTextMargin
        {
            set
            {
                if (value != _cellOneTextMargin)
                {
                    _cellOneTextMargin = value;
                    NotifyPropertyChanged("CellOneTextMargin");
                }
            }
            get
            {
                return _cellOneTextMargin;
            }
        }

        private string _CellTwoMargin;

        public string CellTwoMargin
        {
            set
            {
                if (value != _CellTwoMargin)
                {
                    _CellTwoMargin = value;
                    NotifyPropertyChanged("CellTwoMargin");
                }
            }
            get
            {
                return _CellTwoMargin;
            }
        }

        private string _CellTwoWidth;

        public string CellTwoWidth
        {
            set
            {
                if (value != _CellTwoWidth)
                {
                    _CellTwoWidth = value;
                    NotifyPropertyChanged("CellTwoWidth");
                }
            }
            get
            {
                return _CellTwoWidth;
            }
        }

        private string _CellTwoHeight;

        public string CellTwoHeight
        {
            set
            {
                if (value != _CellTwoHeight)
                {
                    _CellTwoHeight = value;
                    NotifyPropertyChanged("CellTwoHeight");
                }
            }
            get
            {
                return _CellTwoHeight;
            }
        }

        private string _CellTwoImgMargin;

        public string CellTwoImgMargin
        {
            set
            {
                if (value != _CellTwoImgMargin)
                {
                    _CellTwoImgMargin = value;
                    NotifyPropertyChanged("CellTwoImgMargin");
                }
            }
            get
            {
                return _CellTwoImgMargin;
            }
        }

        /// <summary>
        /// Independent of CellOneImgURL; the two cells never share a value through this class.
        /// </summary>
        private string _CellTwoImgURL;

        public string CellTwoImgURL
        {
            set
            {
                if (value != _CellTwoImgURL)
                {
                    _CellTwoImgURL = value;
                    NotifyPropertyChanged("CellTwoImgURL");
                }
            }
            get
            {
                return _CellTwoImgURL;
            }
        }

        private string _CellTwoImgWidth;

        public string CellTwoImgWidth
        {
            set
            {
                if (value != _CellTwoImgWidth)
                {
                    _CellTwoImgWidth = value;
                    NotifyPropertyChanged("CellTwoImgWidth");
                }
            }
            get
            {
                return _CellTwoImgWidth;
            }
        }

        private string _CellTwoImgHeight;

        public string CellTwoImgHeight
        {
            set
            {
                if (value != _CellTwoImgHeight)
                {
                    _CellTwoImgHeight = value;
                    NotifyPropertyChanged("CellTwoImgHeight");
                }
            }
            get
            {
                return _CellTwoImgHeight;
            }
        }

        private string _cellTwoText;

        public string CellTwoText
        {
            set
            {
                if (value != _cellTwoText)
                {
                    _cellTwoText = value;
                    NotifyPropertyChanged("CellTwoText");
                }
            }
            get
            {
                return _cellTwoText;
            }
        }

        /// <summary>
        /// Uses the same TextAligh spelling as CellOneTextAligh, in both the property name and the
        /// notification.
        /// </summary>
        private string _CellTwoTextAligh;

        public string CellTwoTextAligh
        {
            set
            {
                if (value != _CellTwoTextAligh)
                {
                    _CellTwoTextAligh = value;
                    NotifyPropertyChanged("CellTwoTextAligh");
                }
            }
            get
            {
                return _CellTwoTextAligh;
            }
        }

        private string _CellTwoTextSize;

        public string CellTwoTextSize
        {
            set
            {
                if (value != _CellTwoTextSize)
                {
                    _CellTwoTextSize = value;
                    NotifyPropertyChanged("CellTwoTextSize");
                }
            }
            get
            {
                return _CellTwoTextSize;
            }
        }

        private string _CellTwoTextColor;

        public string CellTwoTextColor
        {
            set
            {
                if (value != _CellTwoTextColor)
                {
                    _CellTwoTextColor = value;
                    NotifyPropertyChanged("CellTwoTextColor");
                }
            }
            get
            {
                return _CellTwoTextColor;
            }
        }

        /// <summary>
        /// IDs are strings too, and remain null until set.
        /// </summary>
        private string _cellOneID;

        public string CellOneID
        {
            set
            {
                if (value != _cellOneID)
                {
                    _cellOneID = value;
                    NotifyPropertyChanged("CellOneID");
                }
            }
            get
            {
                return _cellOneID;
            }
        }

        /// <summary>
        /// The backing field is named _cellTowID, but the property and its notification use
        /// CellTwoID, which is the name bindings see.
        /// </summary>
        private string _cellTowID;

        public string CellTwoID
        {
            set
            {
                if (value != _cellTowID)
                {
                    _cellTowID = value;
                    NotifyPropertyChanged("CellTwoID");
                }
            }
            get
            {
                return _cellTowID;
            }
        }
        #endregion

        #region implement
        /// <summary>
        /// Raised synchronously inside each setter on the caller's thread; no dispatcher is
        /// involved, so a setter called from a background thread raises the event there.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;


        // NotifyPropertyChanged will raise the PropertyChanged event,
        // passing the source property that is being updated.
        private void NotifyPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null and the call is skipped, so setters then just
            // store the value.
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
