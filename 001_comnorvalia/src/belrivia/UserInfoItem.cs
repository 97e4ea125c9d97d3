/*
 * Plain data object with a user's profile fields, all kept as strings and set to empty strings by
 * the constructor. FIELDS is a fixed comma-separated list of field names. getPicUrl builds the
 * user's avatar address from Nick.
 */
namespace com.norvalia.belrivia {
	using System;

	using com.norvalia.common;

	/**
	 * @brief 获取用户的基本信息
	 * 
	 */
	public class UserInfoItem {
		public const string FIELDS = "avater,user_id,nick,sex,buyer_credit,seller_credit,location.city,location.state,location.country,created,last_visit";

	    public UserInfoItem() {
	        Reset();
	    }

		/**
		 * @brief 重置用户信息
		 * 
		 */
	    public void Reset() {
	        Nick = "";
	        UserId = "";
	        Sex = "";
	        Created = "";
	        LastVisit = "";
	        BuyerGoodNum = "";
	        BuyerLevel = "";
	        BuyerScore = "";
	        BuyerTotalNum = "";
	        City = "";
	        State = "";
	        SellerGoodNum = "";
	        SellerLevel = "";
	        SellerScore = "";
	        SellerTotalNum = "";
	    }

	    public string Nick {
	        get;
	        set;
	    }

	    public string UserId {
	        get;
	        set;
	    }

	    public string Sex {
	        get;
	        set;
	    }

	    public string Created {
	        get;
	        set;
	    }

	    public string LastVisit {
	        get;
	        set;
	    }

	    public string BuyerGoodNum {
	        get;
	        set;
	    }

	    public string BuyerLevel {
	        get;
	        set;
	    }

	    public string BuyerScore {
	        get;
	        set;
	    }

	    public string BuyerTotalNum {
	        get;
	        set;
	    }

	    public string City {
	        get;
	        set;
	    }

	    public string State {
	        get;
	        set;
	    }

	    public string SellerGoodNum {
	        get;
	        set;
	    }

	    public string SellerLevel {
	        get;
	        set;
	    }

	    public string SellerScore {
	        get;
	        set;
	    }

	    public string SellerTotalNum {
	        get;
	        set;
	    }

		/**
		 * @brief 获取用户头像的URL
		 * 
		 */
	    public string getPicUrl() {
	        // A blank or whitespace-only nick yields an empty string instead of an address, and
	        // Nick must not be null because Trim is called on it. Otherwise the nick is encoded
	        // with TaoUtils.StringGBKEncode and appended to a fixed address.
	        if (Nick.Trim().Equals("")) {
	            return "";
	        }
	        return "http://avatar.mobile-mall.example/wangwang/headshow.htm?longId=cnmall" + TaoUtils.StringGBKEncode(Nick);
	    }
	}
}
