/*
 * Loads one product's detail and copies it into two bound data objects, one for the product and
 * one for seller service and guarantees. Callers chain SetItemData and SetAuctionId before
 * FetchData: the request uses the stored id, and the callback writes into both objects without
 * null checks. When the AUCTION_DETAIL_REQ response arrives, RequestCallbackFunc tags the method.
 * On success it maps prices, promotions, postage, properties, seller ratings and the seven-day
 * return guarantee.
 */
using System.Collections.Generic;
using System.Linq;
using com.norvalia.belrivia;
using LanroVik.ViewModels;
using System;
using com.norvalia.common;
using System.Windows;

namespace DorviNix.ViewModels
{
    /// <summary>
    /// 商品详情被购列表Model类
    /// </summary>
    public class AuctionDetailItemModel : ItemModelBase
    {
        /// <summary>
        /// Detail implementation registered with the base class through SetImpPro; it sends the
        /// request and holds the parsed result.
        /// </summary>
        private com.norvalia.belrivia.AuctionDetailImp auctionDetailImp;
        
        /// <summary>
        /// Last successful detail response, replaced on each successful callback.
        /// </summary>
        public com.norvalia.belrivia.AuctionDetailItem TmAuctionDetailItem{get;set;}     

        private AuctionDetailItemData itemData_detail;
        private AuctionServiceAssuranceItemData itemData_srviceAssurance;

        public AuctionDetailItemModel()
        {
            if (null == auctionDetailImp)
            {
                auctionDetailImp = new com.norvalia.belrivia.AuctionDetailImp();
            }
            SetImpPro(auctionDetailImp);

        }

        /// <summary>
        /// Stores the two objects the callback fills and returns this so calls can be chained.
        /// </summary>
        public AuctionDetailItemModel SetItemData(AuctionDetailItemData itemData_detail, AuctionServiceAssuranceItemData itemData_srviceAssurance)
        {
            this.itemData_detail = itemData_detail;
            this.itemData_srviceAssurance = itemData_srviceAssurance;
            return this;
        }

        public AuctionDetailItemModel SetAuctionId(string id)
        {
            // The id is kept on the implementation and used when FetchData sends the request.
            auctionDetailImp.SetItemNumId(id);
            return this;
        }

        public void FetchData()
        {
            auctionDetailImp.FetchData(null);
        }

        public override void RequestCallbackFunc(int eId, TbResultCode rId)
        {
            switch (eId)
            {
                case com.norvalia.communication.BusinessRequestType.AUCTION_DETAIL_REQ: {//获取商品信息
                        // The method is tagged before the result check, so failed responses are
                        // tagged too.
                        SetMethod("AUCTION_DETAIL_REQ");
                        if (rId == TbResultCode.RESULT_SUCCESS)
                        {
                            TmAuctionDetailItem = auctionDetailImp.GetAuctionDetail();

                            itemData_detail.AuctionId = TmAuctionDetailItem.AuctionInfo.ItemNumId;
                            itemData_detail.Quantity = TmAuctionDetailItem.AuctionInfo.Quantity;
                            itemData_detail.MonthSales = TmAuctionDetailItem.AuctionInfo.TotalSoldQuantity;
                            itemData_detail.Title = TmAuctionDetailItem.AuctionInfo.Title;

                            // Only the first picture path is shown; a null or empty list leaves
                            // PicUrl unchanged.
                            if (null != TmAuctionDetailItem.AuctionInfo.PicsPath && TmAuctionDetailItem.AuctionInfo.PicsPath.Count > 0)
                            {
                                itemData_detail.PicUrl = TmAuctionDetailItem.AuctionInfo.PicsPath[0];
                            }
                            //促销信息
                            if (null!=TmAuctionDetailItem.PromotionInfo&&TmAuctionDetailItem.PromotionInfo.Count>0)
                            {
                                // Only the first promotion's name is shown.
                                itemData_detail.ExistPromInfo = true;
                                itemData_detail.FirstPromName = TmAuctionDetailItem.PromotionInfo[0].Name;
                            }
                            
                            //促销价格
                            if (TmAuctionDetailItem.PromHighPrice != 0 && TmAuctionDetailItem.PromLowPrice != 0 && TmAuctionDetailItem.AuctionInfo.Price != TmAuctionDetailItem.PromHighPrice && TmAuctionDetailItem.AuctionInfo.Price != TmAuctionDetailItem.PromLowPrice)
                            {
                                // Reached only when both promotion bounds are non-zero and the
                                // list price equals neither of them. For example, price 99, low 79
                                // and high 89 give "79.00-89.00", while low and high both 79 give
                                // "79.00".
                                itemData_detail.ExistPromPrice = true;
                                if (TmAuctionDetailItem.PromHighPrice != TmAuctionDetailItem.PromLowPrice)
                                {
                                    itemData_detail.PromPrice = string.Format("{0:0.00}", TmAuctionDetailItem.PromLowPrice) + "-" + string.Format("{0:0.00}", TmAuctionDetailItem.PromHighPrice);
                                }
                                else
                                {
                                    itemData_detail.PromPrice = string.Format("{0:0.00}", TmAuctionDetailItem.PromLowPrice);
                                }
                            }
                            //正常价格
                            itemData_detail.Price = string.Format("{0:0.00}", TmAuctionDetailItem.AuctionInfo.Price);
                            //邮费
                            if (TmAuctionDetailItem.Delivery.DeliveryFeeType==DeliveryInfo.DeliveryFeeTypeEnum.BUYERAFORD)
                            {
                                // When the buyer pays postage, each fee title is appended with a
                                // trailing space, so fees "A" and "B" give "A B ". The text is
                                // appended to, not reset first.
                                foreach (DeliveryInfo.DeliveryFee fee in TmAuctionDetailItem.Delivery.DeliveryFees)
                                {
                                    itemData_detail.PostFee += fee.Title + " ";
                                }
                            }else{
                                // Otherwise a single delivery title replaces the postage text.
                                itemData_detail.PostFee = TmAuctionDetailItem.Delivery.Title;
                            }
                            //属性
                            if (null != TmAuctionDetailItem.Propertise && TmAuctionDetailItem.Propertise.Count > 0)
                            {
                                List<AuctionPropInfo> list = TmAuctionDetailItem.Propertise;

                                foreach (AuctionPropInfo info in list)
                                {
                                    // One AuctionProperty per property, holding the property name
                                    // and its values joined by commas.
                                    AuctionProperty auctionProperty = new AuctionProperty();
                                    auctionProperty.Name = info.propName;
                                    string values = "";
                                    foreach (AuctionPropInfo.PropValue value in info.Values)
                                    {
                                        values += "," + value.Name;
                                    }
                                    // Each value adds a leading comma that Substring(1) removes,
                                    // so "Red" and "Blue" become "Red,Blue". A property with no
                                    // values leaves an empty string, which is kept as it is.
                                    auctionProperty.Value = values.Length > 0 ? values.Substring(1) : values;
                                    itemData_detail.AuctionPropertyCollection.Add(auctionProperty);
                                }
                            }
                            
                            itemData_srviceAssurance.Nick = TmAuctionDetailItem.SellerInfo.Nick;
                            itemData_srviceAssurance.Location = TmAuctionDetailItem.AuctionInfo.Location;
                            foreach (SellerInfo.SellerEvaluateInfo item in TmAuctionDetailItem.SellerInfo.EvaluateInfo)
                            {
                                AuctionSellerEvaluateInfo info = new AuctionSellerEvaluateInfo();
                                info.Description = item.Score;
                                info.Title = item.Title;
                                // The raw score text is kept as the description. The number is
                                // parsed after removing the "分" suffix, so "4.8分" gives 4.8;
                                // double.Parse uses the current culture.
                                info.Score = double.Parse(item.Score.Replace("分", ""));
                                itemData_srviceAssurance.AuctionSellerEvaluateInfoCollection.Add(info);
                            }
                            
                            if (null != TmAuctionDetailItem.Guarantees)
                            {
                                // Only a guarantee whose title is exactly "7天退换" sets
                                // IsSevenDaysReturned. When Guarantees is null, the flag keeps its
                                // previous value.
                                Guarantee guarantee = TmAuctionDetailItem.Guarantees.Where(w => w.Title == "7天退换").FirstOrDefault();
                                if (null != guarantee)
                                {
                                    itemData_srviceAssurance.IsSevenDaysReturned = true;
                                }
                                else
                                {
                                    itemData_srviceAssurance.IsSevenDaysReturned = false;
                                }
                            }
                        }
                    }
                    break;
            }
        }

    }
}
