/*
 * Plain data object for one item in a channel list, filled from JSON by Newtonsoft.Json.
 * HtmlConverter and DetailPixSizeConverter transform single fields during conversion.
 * ItemGroupByDateList lets one instance hold further items of the same type under its GroupData
 * date.
 */
namespace com.norvalia.belrivia {
	using System;
	using System.Collections.Generic;
	using Newtonsoft.Json;
	using System.IO.IsolatedStorage;
	
	
	
	using com.norvalia.common;
	using com.norvalia.communication;
	
	/**
	 * @brief 频道列表中的宝贝信息
	 * 
	 */
	public class SelfdomAuctionItem {
		/**
		 * @brief 频道列表中的宝贝信息
		 * 
		 */
	    public SelfdomAuctionItem() {
	        Reset();
	    }
	
		/**
		 * @brief 重置频道列表中宝贝信息
		 * 
		 */
	    public void Reset() {
	    	// Both dates are reset to the current time rather than to a minimum value, so a reset
	    	// item carries the moment Reset ran. ItemGroupByDateList gets its own fresh empty
	    	// list, so lists are not shared between items unless someone assigns one.
	    	GmtFollow = System.DateTime.Now;
	    	FavoriteCount = 0;
	    	ReplyCount = 0;
	    	JsonPrice = 0;
	    	ImageSmallUrl = "";
	    	ItemId = "";
	    	Describe = "";
	    	NextItemId = "";
	    	PreviousItemId = "";
	    	SmallBrandImage = "";
	    	MaterialUserNick = "";
	    	IsvCName = "";
	    	IsvCode = "";
	    	Follow = false;
	    	GroupData = System.DateTime.Now;
	    	ItemGroupByDateList = new List<SelfdomAuctionItem>();
	        NextIsvCode = "";
	        PreviousIsvCode = "";
	    }
	    
	    
	    
		/**
		 * @brief 获取创建时间 (时间是13位的整数)
		 * 
		 */
	    public DateTime GmtFollow {
	        get;
	        set;
	    }
	    
	    /**
		 * @brief 获取收藏人数
		 * 
		 */
	    public long FavoriteCount {
	        get;
	        set;
	    }
	    
	    /**
		 * @brief 评论数
		 * 
		 */
	    public long ReplyCount {
	        get;
	        set;
	    }
	    
	    /// <summary>
	    /// The JSON field originalPrice lands here, and OriginalPrice divides it by 100, so 12900
	    /// reads as 129.
	    /// </summary>
	    [JsonProperty(PropertyName = "originalPrice")]
	    public double JsonPrice {
	        get;
	        set;
	    }
	    
	    public double OriginalPrice {
	        get {
	            return JsonPrice / 100;
	        }
	    }
	    
		/**
		 * @brief 获取宝贝的小图片
		 * 
		 */
	    [JsonConverter(typeof(DetailPixSizeConverter))]
	    public string ImageSmallUrl {
	        get;
	        set;
	    }

		/**
		 * @brief 获取宝贝的Item Id
		 * 
		 */
	    public string ItemId {
	        get;
	        set;
	    }
	    
	    /// <summary>
	    /// Describe and IsvCName both pass through HtmlConverter during JSON conversion.
	    /// </summary>
	    [JsonConverter(typeof(HtmlConverter))]
	    public string Describe {
	        get;
	        set;
	    }
	    
		/**
		 * @brief 获取下一个宝贝的item id
		 * 
		 */
	    public string NextItemId {
	        get;
	        set;
	    }
	    
		/**
		 * @brief 获取前一个宝贝的item id
		 * 
		 */
	    public string PreviousItemId {
	    	get;
	    	set;
	    }
	    
		/**
		 * @brief 获取旺商聊小图片URL
		 * 
		 */
	    public string SmallBrandImage {
	        get;
	        set;
	    }
	    
		/**
		 * @brief 获取掌柜的昵称
		 * 
		 */
	    public string MaterialUserNick {
	        get;
	        set;
	    }
	    
		/**
		 * @brief 宝贝的名称
		 * 
		 */
	    [JsonConverter(typeof(HtmlConverter))]
	    public string IsvCName {
	        get;
	        set;
	    }
	    
		/**
		 * @brief 频道Code
		 * 
		 */
	    public string IsvCode {
	        get;
	        set;
	    }
	    
		/**
		 * @brief 宝贝对象
		 * 
		 */
	    public bool Follow {
	        get;
	        set;
	    }
	    
		/**
		 * @brief 时间
		 * 
		 */
	    public DateTime GroupData {
	        get;
	        set;
	    }
	    
		/**
		 * @brief 获取宝贝列表根据时间分组
		 * 
		 */
	    public List<SelfdomAuctionItem> ItemGroupByDateList {
	        get;
	        set;
	    }
	    
		/**
		 * @brief 获取下一个列表的频道code
		 * 
		 */
	    public string NextIsvCode {
	        get;
	        set;
	    }
	    
		/**
		 * @brief 获取前一个列表的频道code
		 * 
		 */
	    public string PreviousIsvCode {
	        get;
	        set;
	    }
	    
	}
}
