/*
 * Holds the display values of one home-page category tile as bindable properties: size, title,
 * background colour, picture, margin and subtitles. Every setter ignores null, so once a property
 * is set it cannot be cleared back to null. Each non-null assignment raises PropertyChanged with
 * the property's own name, even when the value is the same. Background colour and margin start
 * with defaults; the other fields start as null.
 */
using System.Collections.Generic;
using System.ComponentModel;
using TMSDK.TmClient;

namespace DorviNix.ViewModels
{
    /// <summary>
    /// 用于显示首页类目的属性
    /// </summary>
    public class MainCategoryProperty : INotifyPropertyChanged
    {
        /// <summary>
        /// 背景色
        /// </summary>
        private string mCP_BgColor = "#a60100";

        /// <summary>
        /// Height, width, colour and margin are all kept as strings, and this class neither parses
        /// nor validates them.
        /// </summary>
        public string MCP_Height
        {
            get { return mCP_Height; }
            set {
                // A null value is dropped without notification, so the previous height stays.
                if (value != null)
                {
                    mCP_Height = value;
                    NotifyPropertyChanged("MCP_Height");
                }
            }
        }
        /// <summary>
        /// 宽度
        /// </summary>
        public string MCP_Width
        {
            get { return mCP_Width; }
            set {
                if (value != null)
                {
                    mCP_Width = value;
                    NotifyPropertyChanged("MCP_Width");
                }
            }
        }
        
        /// <summary>
        /// Title文字
        /// </summary>
        public string MCP_Title
        {
            get { return mCP_Title; }
            set {
                if (value != null)
                {
                    mCP_Title = value;
                    NotifyPropertyChanged("MCP_Title");
                }
            }
        }
        /// <summary>
        /// 背景色
        /// </summary>
        public string MCP_BgColor
        {
            get { return mCP_BgColor; }
            set {
                if (value != null)
                {
                    mCP_BgColor = value;
                    NotifyPropertyChanged("MCP_BgColor");
                }
            }
        }
        /// <summary>
        /// 图片的URL
        /// </summary>
        public string MCP_Pic
        {
            get { return mCP_Pic; }
            set {
                if (value != null)
                {
                    mCP_Pic = value;
                    NotifyPropertyChanged("MCP_Pic");
                }
            }
        }
        /// <summary>
        /// 副标题模板
        /// </summary>
        public List<SubTitle> SubTitles
        {
            get { return subTitles; }
            set {
                // The list is stored as given. Because it is a plain List, later changes to its
                // contents raise no notification; only assigning a new list does.
                if (value != null)
                {
                    subTitles = value;
                    NotifyPropertyChanged("SubTitles");
                }
            }
        }

        public string MCP_Margin
        {
            get { return mCP_Margin; }
            set {
                if (value != null)
                {
                    mCP_Margin = value;
                    NotifyPropertyChanged("MCP_Margin");
                }
            }
        }

        private string mCP_Height;
        private string mCP_Width;
        private string mCP_Title;
        private string mCP_Pic;
        private List<SubTitle> subTitles;
        
        /// <summary>
        /// If bound to a Thickness, this default reads as left 0, top 0, right 12 and bottom 12.
        /// </summary>
        private string mCP_Margin = "0,0,12,12";

        
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Subscribers are checked for first, because invoking the null delegate when nobody is
        /// listening would throw.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }


}
