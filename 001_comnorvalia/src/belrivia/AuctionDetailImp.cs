/*
 * Fetches the details of one auction by its item id and keeps the parsed result for later reads.
 * FetchData lazily builds one ApiRequest, registers this object as its observer, sets the
 * itemNumId parameter and sends the request. It returns the need-async code at once. The result
 * comes back later through AsyncRequestCallback, which stores resultData only for a ViewAuction
 * callback with an OK code. Callers set the item id first and call GetAuctionDetail only after
 * that callback.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using com.norvalia.common;

using com.norvalia.communication;

namespace com.norvalia.belrivia
{
    public class AuctionDetailImp :BaseBusiness        
    {
        private AuctionDetailParam m_Params = new AuctionDetailParam();
        private ApiRequest m_AuctionDetailReq;


        private AuctionDetailItem m_AuctionDetail;

        public AuctionDetailImp()
        {
        }

        public override void SetParams(BaseParam param)
        {
            m_Params = param as AuctionDetailParam;
        }
        public void SetItemNumId(string itemNumId)
        {
            m_Params.ItemNumId = itemNumId;
        }

        public TbResultCode FetchData(Object context = null)
        {
            // The request object is built on the first call only and reused by every later fetch.
            if (m_AuctionDetailReq == null)
            {
                m_AuctionDetailReq = new ApiRequest(new AuctionDetailConnHelper());
            }
            m_AuctionDetailReq.registerObserver(this);
            m_AuctionDetailReq.setMtopApiParams("itemNumId", m_Params.ItemNumId);
            //业务操作
            //发送更新请求
            m_AuctionDetailReq.SendApiRequest(context, (int)TBApiRequestType.AT_ONCE_CALLBACK);
            //如果需要业务层特殊返回处理，可以赋值code
            return TbResultCode.RESULT_NEEDASYNCDATAORREQUEST;
        }

        public AuctionDetailItem GetAuctionDetail()
        {
            return m_AuctionDetail;
        }

        public override void AsyncRequestCallback(int reqType, TbResultCode resultInt, string description, object context, Dictionary<string, object> auctionResult)
        {           
            switch (reqType)
            {
                case (int)CommonReqType.ViewAuction:
                    // On a non-OK result, the previous m_AuctionDetail stays as it was.
                    if ((TbResultCode)CommonResCode.ResultOK == resultInt)
                    {
                        if (auctionResult.ContainsKey("resultData"))
                        {
                            // The as cast stores null when resultData holds some other type,
                            // replacing any earlier detail.
                            m_AuctionDetail = (auctionResult["resultData"]) as AuctionDetailItem;
                        }
                    }
                    break;
                
            }
            // Base handling runs for every request type and result, after the stored detail has
            // been updated.
            base.AsyncRequestCallback(reqType, resultInt, description, context, auctionResult);
        }
    }

}
