/*
 * Plain data object describing one channel: code, display name, selection state, face string and
 * width, type, order and a flag. The constructor runs Reset, so strings start empty, numbers start
 * at zero, flags start false and ChannelType starts at the normal category.
 */
namespace com.norvalia.belrivia {
	using Newtonsoft.Json;
	using System.IO.IsolatedStorage;
	
	
	
	using com.norvalia.common;
	using com.norvalia.communication;
	
	/**
	 * @brief 获取频道相关信息
	 * 
	 */
	public class SelfdomChannelItem {
		/**
		 * @brief 获取频道相关信息
		 * 
		 */
	    public SelfdomChannelItem() {
	        Reset(); 
	    }
	    
		/**
		 * @brief 重置频道的相关信息
		 * 
		 */
	    public void Reset() {
	        ChannelCode = "";
	        ChannelName = "";
	        IsSelected = false;
	        ChannelFace = "";
	        FaceWidth = 0;
	        // ChannelType is stored as an int, so the ChannelCate value is cast on the way in.
	        ChannelType = (int)ChannelCate.CHANNEL_CATE_NORMAL;
	        Sequence = 0;
	        IsMagic = false;
	    }
	    
		/**
		 * @brief 获取频道的id标识
		 * 
		 */
	    public string ChannelCode {
	        get;
	        set;
	    }
	    
		/**
		 * @brief 获取频道的名称
		 * 
		 */
	    [JsonConverter(typeof(HtmlConverter))]
	    public string ChannelName {
	        get;
	        set;
	    }
	
		/**
		 * @brief 获取是否频道被选中
		 * 
		 */
	    public bool IsSelected {
	        get;
	        set;
	    }
	    
		/**
		 * @brief 是否人气频道
		 * 
		 */
	    public string ChannelFace {
	        get;
	        set;
	    }
	    
		/**
		 * @brief 获取频道列表之间的间隔
		 * 
		 */
	    public int FaceWidth {
	        get;
	        set;
	    }
	    
		/**
		 * @brief 获取频道类型(1-[0,20000], 2-[20001,40000], 3-长首尾, 4-短首尾)
		 * 
		 */
	    public int ChannelType {
	        get;
	        set;
	    }
	    
		/**
		 * @brief 获取频道的顺序
		 * 
		 */
	    public int Sequence {
	        get;
	        set;
	    }
	    
		/**
		 * @brief 获取是否推出新功能的频道
		 * 
		 */
	    public bool IsMagic {
	        get;
	        set;
	    }
	}

}
