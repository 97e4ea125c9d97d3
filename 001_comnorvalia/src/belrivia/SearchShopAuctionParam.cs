/*
 * Holds the filters for a shop item search. The copy constructor copies every field, SetPrevKey
 * keeps such a copy in PrevParam, and IsEqual compares all eight fields with another
 * SearchShopAuctionParam. Prices use -1 for no bound, and the page size starts at
 * BusinessConfigRes.PageSize.
 */
using System;
using com.norvalia.common;
namespace com.norvalia.belrivia
{
	/// <summary>
	///搜索宝贝（a.shop.bought.auctions)参数
	/// </summary>
	public class SearchShopAuctionParam:BaseParam
	{
		public SearchShopAuctionCriteria.SC_Type	m_SortType;		/*属性bid,popularity 等搜索条件*/
		public String	m_Uid="";			/*需要搜索的uid*/
		public String 	m_NewDays="";
		public String	m_CatId="";		/*类目Id*/
		public String	m_KeyValue="";	/*搜索关键词*/
		public int	m_StartPrice=-1;	/*最小价格*/
		public int	m_EndPrice=-1;		/*最大价格*/
		public int	m_PageSize=BusinessConfigRes.PageSize;		/*获取条数*/


		public SearchShopAuctionParam(){}
		public SearchShopAuctionParam(SearchShopAuctionParam preSearchShopAuctionParam)
		{
			m_Uid = preSearchShopAuctionParam.m_Uid;
			m_SortType = preSearchShopAuctionParam.m_SortType;
			m_NewDays = preSearchShopAuctionParam.m_NewDays;
			m_CatId = preSearchShopAuctionParam.m_CatId;
			m_KeyValue = preSearchShopAuctionParam.m_KeyValue;
			m_StartPrice = preSearchShopAuctionParam.m_StartPrice;
			m_EndPrice = preSearchShopAuctionParam.m_EndPrice;
			m_PageSize = preSearchShopAuctionParam.m_PageSize ;
		}
		public void resetParams(){
			m_Uid="";	/*需要搜索的uid*/
			// A new object keeps the enum default 0, which is SC_POPULAR, while resetParams sets
			// SC_INVALID, so the two starting states differ in sort type.
			m_SortType=SearchShopAuctionCriteria.SC_Type.SC_INVALID;		/*属性bid,popularity 等搜索条件*/
			m_NewDays="";
			m_CatId="";		/*类目Id*/
			m_KeyValue="";	/*搜索关键词*/
			m_StartPrice=-1;	/*最小价格*/
			m_EndPrice=-1;		/*最大价格*/
			m_PageSize=BusinessConfigRes.PageSize;		/*获取条数*/
		}
		
		public override void SetPrevKey()
		{
			// Stores a separate copy, so later edits to this object leave PrevParam unchanged.
			PrevParam = new SearchShopAuctionParam(this);
		}

		public override bool IsEqual(BaseParam _sp)
		{
			// A null or differently typed argument makes the cast yield null, and the method
			// returns false.
			SearchShopAuctionParam sp = _sp as SearchShopAuctionParam;
			if (sp != null)
			{
				// This object's strings must be non-null because Equals is called on them; a null
				// string in the argument just compares unequal.
				if (m_KeyValue.Equals(sp.m_KeyValue)
					&&m_Uid.Equals(sp.m_Uid)
				    &&m_NewDays.Equals(sp.m_NewDays)
					&&m_CatId.Equals(sp.m_CatId)
					&&m_PageSize.Equals(sp.m_PageSize)
					&&m_SortType.Equals(sp.m_SortType)
					&&m_StartPrice.Equals(sp.m_StartPrice)
					&&m_EndPrice.Equals(sp.m_EndPrice))
					return true;
			}
			return false;
		}
	}
}
