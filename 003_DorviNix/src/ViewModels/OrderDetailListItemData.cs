/*
 * Bindable row data for one purchased item in an order. It keeps the trade item together with the
 * title, picture path, price and quantity as strings for the view. Every setter drops null input,
 * so once a field holds a value it cannot be cleared back to null. Each accepted assignment, even
 * of the same value, raises PropertyChanged with that property's name through
 * NotifyPropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using com.norvalia.belrivia;

namespace DorviNix.ViewModels
{
    public class OrderDetailListItemData : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field that is set only through Item, which rejects null.
        /// </summary>
        com.norvalia.belrivia.TradeItem item;
        /// <summary>
        /// 宝贝详细信息
        /// </summary>
        public com.norvalia.belrivia.TradeItem Item { 
            set{
                if( value != null )
                {
                    this.item = value;
                    this.NotifyPropertyChanged("Item");
                }
            }
            get{ 
                return item;
                
            } }

        string title;
        /// <summary>
        /// 宝贝标题
        /// </summary>
        public string Title { 
            get{ return title; }
            set { 
                if( value != null ){
                    title = value;
                    this.NotifyPropertyChanged("Title");
                } 
            } 
        }

        string picPath;
        /// <summary>
        /// 宝贝图片url
        /// </summary>
        public string PicPath { 
            get { return picPath; }
            set { 
                if( value != null )
                {
                    picPath = value;
                    this.NotifyPropertyChanged("PicPath");
                } 
            } 
        }

        /// <summary>
        /// Price and quantity are kept as the strings supplied; nothing here parses or formats them
        /// as numbers.
        /// </summary>
        string price;
        /// <summary>
        /// 宝贝价格
        /// </summary>
        public string Price { 
            get { return price; }
            set { 
                if( value != null )
                {
                    price = value;
                    this.NotifyPropertyChanged("Price");
                } 
            } 
        }

        string num;
        /// <summary>
        /// 宝贝购买数量
        /// </summary>
        public string Num { 
            get { return num; }
            set { 
                if( value != null )
                    {
                        num = value;
                        this.NotifyPropertyChanged("Num");
                    } 
            } 
        }

        /// <summary>
        /// 通知UI刷新
        /// </summary>
        /// <param name="propertyName"></param>
        private void NotifyPropertyChanged(String propertyName)
        {
            // Copying the event to a local first means a handler removed on another thread between
            // the null check and the call cannot make the invocation hit null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raised with the property name; when there are no subscribers, NotifyPropertyChanged does
        /// nothing.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
