/*
 * One product row in the shopping cart, bound by the view and read by the cart view model when
 * paying or deleting. Each setter stores a new value and raises PropertyChanged only when the
 * value differs from the current one. The display fields cover seller, title, image, price,
 * quantity and sku text. The Hidden fields carry the cart entry id, item id, sku id and raw price
 * that the pay and delete code send on. TemplateHeight starts at "100" and is set row by row by
 * the view model.
 */
using LanroVik.MVVM;
using System.Windows;

namespace DorviNix.ViewModels
{
    /// <summary>
    /// 购物车中宝贝信息
    /// </summary>
    public class MyShoppingCartItem : CalleVikNotify
    {
        string sellerName = null;

        /// <summary>
        /// 卖家昵称
        /// </summary>
        public string SellerName
        {
            get
            {
                return sellerName;
            }
            set
            {
                // String != compares contents, so assigning an equal string raises no
                // PropertyChanged.
                if (value != sellerName)
                {
                    sellerName = value;
                    RaisePropertyChanged(() => SellerName);
                }
            }
        }

        string sellerID = null;
        /// <summary>
        /// 卖家ID
        /// </summary>
        public string SellerID
        {
            get
            {
                return sellerID;
            }
            set
            {
                if (value != sellerID)
                {
                    sellerID = value;
                    RaisePropertyChanged(() => SellerID);
                }
            }
        }

        string imageURL = null;

        /// <summary>
        /// 图片路径
        /// </summary>
        public string ImageURL
        {
            get
            {
                return imageURL;
            }
            set
            {
                if (value != imageURL)
                {
                    imageURL = value;
                    RaisePropertyChanged(() => ImageURL);
                }
            }
        }

        /// <summary>
        /// Display price as text. The cart view model computes totals from HiddenRawPrice, not from
        /// this value.
        /// </summary>
        string price = null;

        /// <summary>
        /// 价格
        /// </summary>
        public string Price
        {
            get
            {
                return price;
            }
            set
            {
                if (value != price)
                {
                    price = value;
                    RaisePropertyChanged(() => Price);
                }
            }
        }

        /// <summary>
        /// Quantity is a long, but PayCommand converts it with int.Parse of its text, so a quantity
        /// beyond int range throws there.
        /// </summary>
        long quantity = 0;

        /// <summary>
        /// 数量
        /// </summary>
        public long Quantity
        {
            get
            {
                return quantity;
            }
            set
            {
                if (value != quantity)
                {
                    quantity = value;
                    RaisePropertyChanged(() => Quantity);
                }
            }
        }

        string title = null;

        /// <summary>
        /// 商品名称
        /// </summary>
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                if (value != title)
                {
                    title = value;
                    RaisePropertyChanged(() => Title);
                }
            }
        }

        /// <summary>
        /// SkuInfo is an object, so != compares references. A new object with the same contents
        /// still raises PropertyChanged.
        /// </summary>
        object skuInfo = null;
        /// <summary>
        /// Sku信息
        /// </summary>
        public object SkuInfo
        {
            get
            {
                return skuInfo;
            }
            set
            {
                if (value != skuInfo)
                {
                    skuInfo = value;
                    RaisePropertyChanged(() => SkuInfo);
                }
            }
        }

        /// <summary>
        /// Sku text that PayCommand passes on as SelectedSkuStr.
        /// </summary>
        string sku = null;
        /// <summary>
        /// Sku信息
        /// </summary>
        public string Sku
        {
            get
            {
                return sku;
            }
            set
            {
                if (value != sku)
                {
                    sku = value;
                    RaisePropertyChanged(() => Sku);
                }
            }
        }

        /// <summary>
        /// Cart entry id. The delete request sends it in DelCartParam.CartIds, and paying sends it
        /// in the cartID list.
        /// </summary>
        string hiddenCartID = null;
        /// <summary>
        /// 购物车项id
        /// </summary>
        public string HiddenCartID
        {
            get
            {
                return hiddenCartID;
            }
            set
            {
                if (value != hiddenCartID)
                {
                    hiddenCartID = value;
                    RaisePropertyChanged(() => HiddenCartID);
                }
            }
        }

        /// <summary>
        /// Sent as AuctionId when paying.
        /// </summary>
        string hiddenItemID = null;

        /// <summary>
        /// 商品Id
        /// </summary>
        public string HiddenItemID
        {
            get
            {
                return hiddenItemID;
            }
            set
            {
                if (value != hiddenItemID)
                {
                    hiddenItemID = value;
                    RaisePropertyChanged(() => HiddenItemID);
                }
            }
        }
        /// <summary>
        /// Unit price as text. PayCommand parses it with double.Parse and multiplies it by
        /// Quantity, so "12.50" with quantity 2 gives a TotalPrice of "25". A null or non-numeric
        /// value throws there.
        /// </summary>
        string hiddenRawPrice = null;

        /// <summary>
        /// 隐藏域—价格
        /// </summary>
        public string HiddenRawPrice
        {
            get { return hiddenRawPrice; }
            set 
            {
                if (value != hiddenRawPrice)
                {
                    hiddenRawPrice = value;
                    RaisePropertyChanged(() => HiddenRawPrice);
                }
            }
        }
        /// <summary>
        /// Sent as SelectedSkuId when paying.
        /// </summary>
        string hiddenSkuID = null;

        /// <summary>
        /// 隐藏域—skuID
        /// </summary>
        public string HiddenSkuID
        {
            get { return hiddenSkuID; }
            set 
            {
                if (value != hiddenSkuID)
                {
                    hiddenSkuID = value;
                    RaisePropertyChanged(() => HiddenSkuID);
                }
            }
        }

        string hiddenJsonOldPrice = null;
        /// <summary>
        /// 隐藏域—OldPrice
        /// </summary>
        public string HiddenJsonOldPrice
        {
            get { return hiddenJsonOldPrice; }
            set
            {
                if (value != hiddenJsonOldPrice)
                {
                    hiddenJsonOldPrice = value;
                    RaisePropertyChanged(() => HiddenJsonOldPrice);
                }
            }
        }
        /// <summary>
        /// Row height as text, "100" by default. On returning to the page the view model resets
        /// every valid row to "100" and gives the last one "148".
        /// </summary>
        string templateHeight = "100";
        /// <summary>
        /// 购物车当中每次宝贝的高度
        /// </summary>
        public string TemplateHeight
        {
            get { return templateHeight; }
            set 
            {
                if (value != templateHeight)
                {
                    templateHeight = value;
                    RaisePropertyChanged(() => TemplateHeight);
                }
            }
        }

    }
}
