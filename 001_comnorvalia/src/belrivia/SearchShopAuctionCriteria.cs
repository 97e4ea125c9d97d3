/*
 * Defines the sort options and maps each one to the request string that getString returns;
 * SC_INVALID and any unlisted value get the same string as SC_POPULAR.
 */
using System;

namespace com.norvalia.belrivia
{
	public class SearchShopAuctionCriteria
	{
		public enum SC_Type{
			SC_INVALID=-1,
			SC_POPULAR,/*综合排序*/
			SC_QUANTITIY,/*月销量降序*/
			SC_PRICE_RISE,/*价格升序*/
			SC_PRICE_DOWN,/*价格降序*/
			SC_OLDSTATUS/*上架时间降序*/
		}

        public static String getString(SC_Type criteria)
		{
			switch(criteria){
			case SC_Type.SC_POPULAR:
				return "coefp";
			case SC_Type.SC_QUANTITIY:
				return "hotsell" ;
			case SC_Type.SC_PRICE_RISE:
				return "bid"  ;
			case SC_Type.SC_PRICE_DOWN:
				return "_bid";
			case SC_Type.SC_OLDSTATUS:
				return "oldstarts";
		    default:
                return "coefp";
			}
		}    
    }
}
