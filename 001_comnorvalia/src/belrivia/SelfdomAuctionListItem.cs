/*
 * Plain data object for one channel section: its code, name, type, item count and the items listed
 * in it. Reset, which the constructor calls, gives every field an empty or zero value and
 * ItemDetailList a new empty list, so none of them starts null.
 */
namespace com.norvalia.belrivia {
	using System;
	using System.Collections.Generic;
	
	
	using Newtonsoft.Json;
	using System.IO.IsolatedStorage;

	
	
	/**
	 * @brief 频道列表中的最上面的类型、宝贝列表等信息
	 * 
	 */
	public class SelfdomAuctionListItem {
		/**
		 * @brief 频道列表中的最上面的类型、宝贝列表等信息
		 * 
		 */
	    public SelfdomAuctionListItem() {
	        Reset();
	    }
	    
	    /**
		 * @brief 重置频道相关信息
		 * 
		 */
	    public void Reset() {
	    	Code = "";
	        ItemDetailList = new List<SelfdomAuctionItem>();
	        Name = "";
	        Type = 0;
	        ItemNum = 0;
	    }
	    
	    /**
		 * @brief 获取频道的标识符
		 * 
		 */
	    public string Code {
	        get;
	        set;
	    }
	    
		/**
		 * @brief 获取频道列表中的列表
		 * 
		 */
	    public List<SelfdomAuctionItem> ItemDetailList {
	        get;
	        set;
	    }
	    
		/**
		 * @brief 获取频道的名称
		 * 
		 */
	    public string Name {
	        get;
	        set;
	    }
	    
		/**
		 * @brief 频道的类型
		 * 
		 */
	    public int Type {
	        get;
	        set;
	    }
	    
		/**
		 * @brief 宝贝数
		 * 
		 */
	    public long ItemNum {
	        get;
	        set;
	    }
	}
}
