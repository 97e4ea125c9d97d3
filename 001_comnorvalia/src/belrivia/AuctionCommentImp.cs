/*
 * Wraps a remote data provider for one item's comment list. The constructor builds the provider
 * around an AuctionCommentConnHelper and registers this object as its observer. Each setter
 * changes one field of a single shared AuctionCommentParam and passes that object to the provider
 * again. Fetch, refresh and fetch-more return an asynchronous result code at once; rows arrive
 * later through AsyncDataCallback and are read back with GetSourceList and GetPageInfo.
 */
using System;
using System.Collections.Generic;
using com.norvalia.common;
using com.norvalia.communication;
using com.norvalia.datacache;

namespace com.norvalia.belrivia
{
    /// <summary>
    /// 宝贝评价列表
    /// </summary>
	public class AuctionCommentImp:BaseBusiness
	{
		/// <summary>
		/// Shared by every setter, which edits one field and then hands the same object to the
		/// provider again.
		/// </summary>
		private AuctionCommentParam m_AucComParam=new AuctionCommentParam();
		public TBRemoteDataProvider DataProvider_AuctionCommentList;//远程数据API需要有调用到
		
        public AuctionCommentImp()
		{
			// The field has no initializer, so it is null here and each instance always creates
			// its own provider.
			if (DataProvider_AuctionCommentList == null)
			{
				DataProvider_AuctionCommentList = new TBRemoteDataProvider(new AuctionCommentConnHelper());
			}
			DataProvider_AuctionCommentList.registerObserver(this);
		}

		public override void SetParams(BaseParam param)
		{
            // Callers must pass an AuctionCommentParam: any other type makes the cast yield null,
            // and the setters below then throw NullReferenceException.
            m_AucComParam = param as AuctionCommentParam;
			DataProvider_AuctionCommentList.setParam(m_AucComParam);
		}
		public void SetItemNumId(String auctionId)
		{
			m_AucComParam.itemNumId=auctionId;
            DataProvider_AuctionCommentList.setParam(m_AucComParam);
		}

        public void SetRateType(AddCommentParam.CommentResult rateType)
        {
            m_AucComParam.RateType = rateType;
            DataProvider_AuctionCommentList.setParam(m_AucComParam);
        }
		
		public void SetHasRateContent(AuctionCommentParam.HasRateContentType hasRateContent)
		{
			m_AucComParam.HasRateContent=hasRateContent;
			DataProvider_AuctionCommentList.setParam(m_AucComParam);
		}
        public void SetOrderType(AuctionCommentParam.RateOrderType orderType)
        {
            m_AucComParam.OrderType = orderType;
            DataProvider_AuctionCommentList.setParam(m_AucComParam);
        }
		/// <summary>
		/// Returns RESULT_ASYNCHRONISM without waiting; the data comes back through
		/// AsyncDataCallback.
		/// </summary>
		public TbResultCode FetchData(Int32 pageSize=0, Object context=null)
		{
            DataProvider_AuctionCommentList.FetchData(pageSize, context);
			return TbResultCode.RESULT_ASYNCHRONISM;
		}
        public TbResultCode RefreshData(Int32 pageSize=0, Object context=null)
		{
            DataProvider_AuctionCommentList.RefreshData(pageSize, context);
			return TbResultCode.RESULT_ASYNCHRONISM;
		}

        public TbResultCode FetchMore(Object context=null)
		{
			DataProvider_AuctionCommentList.FetchMore(context);
			return TbResultCode.RESULT_ASYNCHRONISM;
		}
        public List<Object> GetSourceList()
        {
            return DataProvider_AuctionCommentList.getData();
        }        

		public PageInfo GetPageInfo()
		{
			return DataProvider_AuctionCommentList.getPageInfo();
		}
		public override void AsyncDataCallback(int reqType, TbResultCode resultInt, string desc, Object context)
		{
            // Removing before adding keeps exactly one subscription of the provider's handler
            // however many callbacks arrive, and removing a handler that is not attached does
            // nothing.
            this.HandleTBEvent -= DataProvider_AuctionCommentList.handleTBEvent;
            this.HandleTBEvent += DataProvider_AuctionCommentList.handleTBEvent;
            base.AsyncDataCallback(reqType, resultInt, desc, context);		
		}
	}
}
