/*
 * Bindable data for one recommendation cell with three image slots. Each slot keeps a height,
 * width, margin, URL and ID as strings, and the cell has its own overall height. Every setter
 * stores the value and raises PropertyChanged only when it differs from the current one. No
 * property parses sizes or checks URLs.
 */
using System;
using System.ComponentModel;
using com.norvalia.belrivia;

namespace DorviNix.ViewModels
{
    public class RecommendItemData : INotifyPropertyChanged
    {
        /// <summary>
        /// Every property here follows the same pattern: a private string field plus a setter that
        /// notifies on change.
        /// </summary>
        private String cellHeight;

        /// <summary>
        /// Strings compare by value with !=, so setting the same text again raises no event. Null
        /// is accepted and notifies when it replaces a non-null value.
        /// </summary>
        public String CellHeight
        {
            set
            {
                if (value != cellHeight)
                {
                    cellHeight = value;
                    NotifyPropertyChanged("CellHeight");
                }
            }
            get { return cellHeight; }
        }

        private String _imgOneHeight;

        /// <summary>
        /// Slot one's height as text; no unit or number format is enforced.
        /// </summary>
        public String ImgOneHeight
        {
            set
            {
                if (value != _imgOneHeight)
                {
                    _imgOneHeight = value;
                    NotifyPropertyChanged("ImgOneHeight");
                }
            }
            get
            {
                return _imgOneHeight;
            }
        }

        private String _imgOneWidth;
        public String ImgOneWidth
        {
            set
            {
                if (value != _imgOneWidth)
                {
                    _imgOneWidth = value;
                    NotifyPropertyChanged("ImgOneWidth");
                }
            }
            get { return _imgOneWidth; }
        }

        /// <summary>
        /// The margin is stored as text, and its format is left to whoever reads it.
        /// </summary>
        private String _imgOneMargin;
        public String ImgOneMargin
        {
            set
            {
                if (value != _imgOneMargin)
                {
                    _imgOneMargin = value;
                    NotifyPropertyChanged("ImgOneMargin");
                }
            }
            get { return _imgOneMargin; }
        }


        private String _imgOneUrl;
        /// <summary>
        /// The comparison operands are reversed here compared with the other setters, which makes
        /// no difference for string equality.
        /// </summary>
        public String ImgOneUrl
        {
            set
            {
                if (_imgOneUrl != value)
                {
                    _imgOneUrl = value;
                    NotifyPropertyChanged("ImgOneUrl");
                }
            }
            get { return _imgOneUrl; }
        }

        private String _imgOneID;
        /// <summary>
        /// Slot one's ID. Nothing ties it to ImgOneUrl, so callers set both.
        /// </summary>
        public String ImgOneID
        {
            set
            {
                if (value != _imgOneID)
                {
                    _imgOneID = value;
                    NotifyPropertyChanged("ImgOneID");
                }
            }
            get { return _imgOneID; }
        }

        private String _imgTwoHeight;
        /// <summary>
        /// Slot two repeats slot one's five properties with its own fields and event names.
        /// </summary>
        public String ImgTwoHeight
        {
            set
            {
                if (value != _imgTwoHeight)
                {
                    _imgTwoHeight = value;
                    NotifyPropertyChanged("ImgTwoHeight");
                }
            }
            get
            {
                return _imgTwoHeight;
            }
        }

        private String _imgTwoWidth;
        public String ImgTwoWidth
        {
            set
            {
                if (value != _imgTwoWidth)
                {
                    _imgTwoWidth = value;
                    NotifyPropertyChanged("ImgTwoWidth");
                }
            }
            get { return _imgTwoWidth; }
        }

        private String _imgTwoMargin;
        public String ImgTwoMargin
        {
            set
            {
                if (value != _imgTwoMargin)
                {
                    _imgTwoMargin = value;
                    NotifyPropertyChanged("ImgTwoMargin");
                }
            }
            get { return _imgTwoMargin; }
        }


        private String _imgTwoUrl;
        public String ImgTwoUrl
        {
            set
            {
                if (_imgTwoUrl != value)
                {
                    _imgTwoUrl = value;
                    NotifyPropertyChanged("ImgTwoUrl");
                }
            }
            get { return _imgTwoUrl; }
        }

        private String _imgTwoID;
        public String ImgTwoID
        {
            set
            {
                if (value != _imgTwoID)
                {
                    _imgTwoID = value;
                    NotifyPropertyChanged("ImgTwoID");
                }
            }
            get { return _imgTwoID; }
        }


        private String _imgThreeHeight;
        /// <summary>
        /// Slot three follows the same pattern. Each event name matches its own property name,
        /// which bindings depend on to refresh.
        /// </summary>
        public String ImgThreeHeight
        {
            set
            {
                if (value != _imgThreeHeight)
                {
                    _imgThreeHeight = value;
                    NotifyPropertyChanged("ImgThreeHeight");
                }
            }
            get
            {
                return _imgThreeHeight;
            }
        }

        private String _imgThreeWidth;
        public String ImgThreeWidth
        {
            set
            {
                if (value != _imgThreeWidth)
                {
                    _imgThreeWidth = value;
                    NotifyPropertyChanged("ImgThreeWidth");
                }
            }
            get { return _imgThreeWidth; }
        }

        private String _imgThreeMargin;
        public String ImgThreeMargin
        {
            set
            {
                if (value != _imgThreeMargin)
                {
                    _imgThreeMargin = value;
                    NotifyPropertyChanged("ImgThreeMargin");
                }
            }
            get { return _imgThreeMargin; }
        }


        private String _imgThreeUrl;
        public String ImgThreeUrl
        {
            set
            {
                if (_imgThreeUrl != value)
                {
                    _imgThreeUrl = value;
                    NotifyPropertyChanged("ImgThreeUrl");
                }
            }
            get { return _imgThreeUrl; }
        }

        private String _imgThreeID;
        /// <summary>
        /// Last of the fifteen slot properties; all three slots are independent, so any of them can
        /// be left unset.
        /// </summary>
        public String ImgThreeID
        {
            set
            {
                if (value != _imgThreeID)
                {
                    _imgThreeID = value;
                    NotifyPropertyChanged("ImgThreeID");
                }
            }
            get { return _imgThreeID; }
        }


        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event synchronously, so handlers run before the setter returns; nothing
        /// happens when there are no subscribers.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
