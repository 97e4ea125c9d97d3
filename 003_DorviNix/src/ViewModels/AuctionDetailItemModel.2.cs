/*
 * Fetches one auction's detail through an AuctionDetailImp and copies the response into two data
 * objects owned by the view model. Callers hand over the data objects and the auction id with the
 * chained setters, then call FetchData. The RequestCallbackFunc override receives the result, tags
 * the method name, and on a normal result fills the item data and the seller/service data. The raw
 * response item stays in TmAuctionDetailItem so the view model can read it after completion.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using com.norvalia.belrivia;
using LanroVik.MVVM;
using LanroVik.Navigation;
using DorviNix.ViewModels;
using LanroVik.Core;
using com.norvalia.common;

namespace DorviNix.ViewModels
{
    public class AuctionDetailItemModel : ItemModelBase
    {
        private string _auctionId;
        private string _numiid;
        /// <summary>
        /// Created together with the model and registered through SetImpPro in the constructor, so
        /// the setters can forward ids to it before any fetch.
        /// </summary>
        private AuctionDetailImp _detailImp = new AuctionDetailImp();
        private AuctionDetailItemData _tmAuctionDetailItemData;
        private AuctionServiceAssuranceItemData _tmAuctionServiceAssuranceItemData;
        private AuctionDetailItem _tmAuctionDetailItem;
        /// <summary>
        /// The setter raises no change notice; the view model reads this value in GetDataCompleted.
        /// </summary>
        public AuctionDetailItem TmAuctionDetailItem
        {
            get
            {
                return _tmAuctionDetailItem;
            }
            set
            {
                if (_tmAuctionDetailItem != value)
                {
                    _tmAuctionDetailItem = value;
                }
            }
        }


        /// <summary>
        /// Each setter returns this so that calls chain, as in
        /// SetItemData(...).SetAuctionId(...).FetchData().
        /// </summary>
        public AuctionDetailItemModel SetAuctionId(string auctionId)
        {
            _auctionId = auctionId;
            _detailImp.SetAuctionId(auctionId);
            return this;
        }
        public AuctionDetailItemModel SetNick(string nick)
        {
            _detailImp.SetNick(nick);
            return this;
        }
        public AuctionDetailItemModel SetNum_iid(string num_iid)
        {
            _numiid = num_iid;
            _detailImp.SetNum_iid(num_iid);
            return this;
        }


        /// <summary>
        /// The callback writes straight into both objects, so they have to be set before the result
        /// arrives. The view model passes its own bound instances, so the filled values show up in
        /// its views.
        /// </summary>
        public AuctionDetailItemModel SetItemData(AuctionDetailItemData tmAuctionDetailItemData, AuctionServiceAssuranceItemData tmAuctionServiceAssuranceItemData)
        {
            _tmAuctionDetailItemData = tmAuctionDetailItemData;
            _tmAuctionServiceAssuranceItemData = tmAuctionServiceAssuranceItemData;
            return this;
        }

        public AuctionDetailItemModel()
        {
            this.SetImpPro(_detailImp);
        }


        /// <summary>
        /// Passes null to the Imp's FetchData; the result is handled in RequestCallbackFunc.
        /// </summary>
        public void FetchData()
        {
            _detailImp.FetchData(null);
        }

        public override void RequestCallbackFunc(int eId, TbResultCode rId)
        {
            switch (eId)
            {
                // Only the detail request id is handled; any other id falls to default and changes
                // nothing.
                case (int)TBRequestID.AUCTION_DETAIL_REQ:
                    // SetMethod runs before the success check, so the method name is tagged for
                    // every result code.
                    SetMethod("AUCTION_DETAIL_REQ");//指定请求方法
                    if (rId == TbResultCode.RESULT_NORMAL)
                    {
                        TmAuctionDetailItem = _detailImp.TDetailItem;
                        //数据处理
                        _tmAuctionDetailItemData.AuctionId = _detailImp.TDetailItem.AuctionInfo.ItemNumId;
                        _tmAuctionDetailItemData.Quantity = _detailImp.TDetailItem.AuctionInfo.Quantity.ToString();
                        // The first picture path becomes the main image; when there is no path
                        // list, the URL is an empty string.
                        _tmAuctionDetailItemData.PicUrl = _detailImp.TDetailItem.AuctionInfo.PicsPath != null ? _detailImp.TDetailItem.AuctionInfo.PicsPath[0] : "";
                        _tmAuctionDetailItemData.ExistPromInfo = _detailImp.TDetailItem.AuctionInfo.PromInfo != null;
                        string title = _detailImp.TDetailItem.AuctionInfo.Title;
                        _tmAuctionDetailItemData.Title = title;
                        _tmAuctionDetailItemData.Price = _detailImp.TDetailItem.AuctionInfo.Price.ToString();
                        // When promotion info exists and has a name list, the model takes the
                        // first name and the promotion price and sets ExistPromPrice. Without a
                        // name list, FirstPromName gets the regular price text and ExistPromPrice
                        // is cleared. Without promotion info, neither field is touched, so values
                        // from an earlier fill remain.
                        if (_tmAuctionDetailItemData.ExistPromInfo)
                        {
                            if (_detailImp.TDetailItem.AuctionInfo.PromInfo.Name != null)
                            {
                                _tmAuctionDetailItemData.FirstPromName = _detailImp.TDetailItem.AuctionInfo.PromInfo.Name[0];
                                _tmAuctionDetailItemData.ExistPromPrice = true;
                                _tmAuctionDetailItemData.PromPrice = _detailImp.TDetailItem.AuctionInfo.PromInfo.PromPrice.ToString();

                            }
                            else
                            {
                                _tmAuctionDetailItemData.FirstPromName = _tmAuctionDetailItemData.Price;
                                _tmAuctionDetailItemData.ExistPromPrice = false;
                            }
                        }
                        // This placeholder stays when the shipping fee list is empty; otherwise
                        // the first entry's price replaces it.
                        _tmAuctionDetailItemData.PostFee = "--";
                        //运费
                        if (_detailImp.TDetailItem.ShippingFeeInfo.ShippingFee.Count > 0)
                        {
                            _tmAuctionDetailItemData.PostFee = _detailImp.TDetailItem.ShippingFeeInfo.ShippingFee[0].Price.ToString();
                        }

                        // A SellerCount entry in the extra-info map is appended to a fixed prefix;
                        // for example, a count of 35 gives the prefix followed by 35.
                        if (_detailImp.TDetailItem.ExtInfo != null && _detailImp.TDetailItem.ExtInfo.ContainsKey("SellerCount"))
                        {
                            _tmAuctionDetailItemData.MonthSales = "成交" + _detailImp.TDetailItem.ExtInfo["SellerCount"];
                        }
                        else
                        {
                            _tmAuctionDetailItemData.MonthSales = "暂无交易";
                        }
                        // Replacing the collection whole raises one change notice instead of one
                        // per added row.
                        _tmAuctionDetailItemData.AuctionPropertyCollection = getAuctionPropertys();


                        _tmAuctionServiceAssuranceItemData.Nick = _detailImp.TDetailItem.SellerInfo.Nick;
                        _tmAuctionServiceAssuranceItemData.Credit = _detailImp.TDetailItem.SellerInfo.Credit.ToString();
                        _tmAuctionServiceAssuranceItemData.EvaluateCount = _detailImp.TDetailItem.SellerInfo.EvaluateCount.ToString();
                        // Missing feedback values fall back to the text 0.
                        _tmAuctionServiceAssuranceItemData.FeedbackInfo = _detailImp.TDetailItem.SellerInfo.FeedbackInfo != null ? _detailImp.TDetailItem.SellerInfo.FeedbackInfo.ToString() : "0";
                        _tmAuctionServiceAssuranceItemData.FeedbackScore = _detailImp.TDetailItem.SellerInfo.FeedbackScore != null ? _detailImp.TDetailItem.SellerInfo.FeedbackScore.ToString() : "0";
                        _tmAuctionServiceAssuranceItemData.FeedbackTotal = _detailImp.TDetailItem.SellerInfo.BadFBTotal.ToString();

                        // Each time, the entries are copied into a new dictionary rather than
                        // stored as the response's own map.
                        _tmAuctionServiceAssuranceItemData.ExistInStatisticalInfo = _detailImp.TDetailItem.SellerInfo.InStatisticalInfo != null;
                        if (_tmAuctionServiceAssuranceItemData.ExistInStatisticalInfo)
                        {
                            _tmAuctionServiceAssuranceItemData.InStatisticalInfo = new Dictionary<string, double>();
                            foreach (var item in _detailImp.TDetailItem.SellerInfo.InStatisticalInfo)
                            {
                                _tmAuctionServiceAssuranceItemData.InStatisticalInfo.Add(item.Key, item.Value);
                            }
                        }
                        // Each server entry becomes a new OtherSellerSerPart in a freshly created
                        // collection.
                        _tmAuctionServiceAssuranceItemData.ExistSerInfo = _detailImp.TDetailItem.ServerInfo != null;
                        if (_tmAuctionServiceAssuranceItemData.ExistSerInfo)
                        {
                            _tmAuctionServiceAssuranceItemData.ServerInfo = new ObservableCollection<OtherSellerSerPart>();
                            foreach (var item in _detailImp.TDetailItem.ServerInfo)
                            {
                                _tmAuctionServiceAssuranceItemData.ServerInfo.Add(new OtherSellerSerPart { Id = item.Id, Name = item.Name, Desc = item.Desc, ShortDesc = item.ShortDesc, Policy = item.Policy });
                            }
                        }
                        // This has to run after ServerInfo is filled above, because it joins the
                        // names from that collection.
                        _tmAuctionServiceAssuranceItemData.ServerListStr = sellerServerList();
                        // Uses the same SellerCount lookup as MonthSales but a different prefix.
                        _tmAuctionServiceAssuranceItemData.TaoCountSales = _detailImp.TDetailItem.ExtInfo != null && _detailImp.TDetailItem.ExtInfo.ContainsKey("SellerCount") ? "交易" + _detailImp.TDetailItem.ExtInfo["SellerCount"] : "暂无交易";
                        // A seller nick that starts with tmall yields TML; any other nick yields
                        // TB.
                        _tmAuctionServiceAssuranceItemData.SellerBaobei = _detailImp.TDetailItem.SellerInfo.Nick.StartsWith("tmall")?"TML":"TB";
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Builds a new collection of name/value rows from the response's property list, keeping
        /// the response's order.
        /// </summary>
        private ObservableCollection<AuctionProperty> getAuctionPropertys()
        {
            ObservableCollection<AuctionProperty> auctionPropertys = new ObservableCollection<AuctionProperty>();
            foreach (var item in _detailImp.TDetailItem.AuctionPropertyInfo)
            {
                auctionPropertys.Add(new AuctionProperty {  Name = item.PropertyName, Value = item.Value });
            }
            return auctionPropertys;
        }
        //获取服务列表名称
        private string sellerServerList()
        {
            // Each service name is followed by one space; for example, names A and B give "A B ".
            // An empty list gives a fixed none text, and a missing data object or list gives an
            // empty string.
            string serverList = "";
            if (this._tmAuctionServiceAssuranceItemData != null && this._tmAuctionServiceAssuranceItemData.ServerInfo != null)
            {
                if (this._tmAuctionServiceAssuranceItemData.ServerInfo.Count > 0)
                {
                    for (int i = 0; i < this._tmAuctionServiceAssuranceItemData.ServerInfo.Count; i++)
                    {
                        serverList += this._tmAuctionServiceAssuranceItemData.ServerInfo[i].Name + " ";
                    }
                }
                else
                {
                    serverList = "无";
                }
            }
            return serverList;
        }
    }
}
