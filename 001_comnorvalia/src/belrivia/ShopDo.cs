/*
 * Holds the seller information of an item detail and can load the seller's rating on demand.
 * FetchShopRate prepares a ShopRateItem, reuses or creates a single ApiRequest, registers this
 * object as its observer and sends the request. The answer comes back through
 * AsyncRequestCallback, which unregisters the observer and, on success, replaces shopRate. Only
 * ImageBitmap raises PropertyChanged; the other properties are plain and filled from JSON.
 */
namespace com.norvalia.belrivia {
	using System.Collections.Generic;
    using System.ComponentModel;
	
	using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;

	using com.norvalia.common;
	using com.norvalia.communication;


	

	/**
	 * @brief 获取宝贝详情中卖家信息
	 *
	 */
	public class ShopDo : UnitService, INotifyPropertyChanged {

		private ShopRateItem shopRate;

		/**
		 * @brief 获取卖家信用信息
		 *
		 */
	    public ShopRateItem ShopRate {
	        get { return shopRate; }
	        // The setter raises no change event, so bindings to ShopRate are not told about new
	        // values.
	        set {
	            if (shopRate != value) {
	                shopRate = value;
	            }
	        }
	    }
	    
	    /**
		 * @brief 获取卖家信用信息
		 *
		 */
	    private ApiRequest shopRateReq;

	    /**
		 * @brief 获取卖家信用信息
		 *
		 */
	    public TbResultCode FetchShopRate(string itemNumId, object context=null) {
	        // An empty ShopRateItem is in place at once, so readers see a non-null ShopRate while
	        // the request is pending.
	        if (shopRate == null) {
	            shopRate = new ShopRateItem();
	        }
	        
	        if (shopRateReq == null) {
	        	// Created once and reused by later calls; each call registers the observer again
	        	// before sending.
	        	shopRateReq = new ApiRequest(new RateInfoConnHelper());
	        }
	        shopRateReq.registerObserver(this);
	        shopRateReq.setParam("item_num_id", itemNumId);
	        shopRateReq.SendApiRequest(context, 3);
	        
	        // The rating is not yet available when this returns.
	        return TbResultCode.RESULT_ASYNC_CALL;
	    }

		/**
		 * @brief 获取卖家相关信息(卖家旺旺、掌柜头像等)
		 *
		 */
	    public ShopDo() {
	        Reset();
	    }

		/**
		 * @brief 重置卖家相关信息
		 *
		 */
	    public void Reset() {
	        // Clears the rating and the strings and points PicUrl at the local no-picture path.
	        // ImageBitmap and any pending request are left untouched.
	        ShopRate = null;
	        Title = "";
	        PicUrl = LocalUrlConfig.NoPicPath;
	        Location = "";
	        RateSum = "";
	        KeyBiz = "";
	        IsB2C = false;
	        ShopType = "";
	        BShopType = "";
	        Tag = "";
	        Id = "";
	        Uid = "";
	        Sid = "";
	        Nick = "";
	    }
		//------------------------------
		// add extract data member
		//------------------------------

		/// <summary>
		/// Occurs when a property changes.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raises the PropertyChanged event with the provided arguments.
		/// </summary>
		/// <param name="propertyName">Name of the property whose value has changed.
		/// </param>
		private void OnPropertyChanged(string propertyName) {
			System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
			if ((null != handler)) {
				handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		[Newtonsoft.Json.JsonConverter(typeof(HtmlConverter))]
		public string Title {
			get;
			set;
		}

		[Newtonsoft.Json.JsonConverter(typeof(ShopPicUrlConverter))]
		public string PicUrl {
			get;
			set;
		}

		[Newtonsoft.Json.JsonConverter(typeof(HtmlConverter))]
		public string Location {
			get;
			set;
		}

		public string RateSum {
			get;
			set;
		}

		[Newtonsoft.Json.JsonConverter(typeof(HtmlConverter))]
		public string KeyBiz {
			get;
			set;
		}

		[Newtonsoft.Json.JsonConverter(typeof(NumToBoolConverter))]
		[Newtonsoft.Json.JsonProperty(PropertyName = "isb")]
		public bool IsB2C {
			get;
			set;
		}

		public string ShopType {
			get;
			set;
		}

		public string BShopType {
			get;
			set;
		}

		[Newtonsoft.Json.JsonConverter(typeof(HtmlConverter))]
		public string Tag {
			get;
			set;
		}

		public string Id {
			get;
			set;
		}

		public string Uid {
			get;
			set;
		}

		public string Sid {
			get;
			set;
		}

		[Newtonsoft.Json.JsonConverter(typeof(HtmlConverter))]
		public string Nick {
			get;
			set;
		}	
		
		private System.Windows.Media.Imaging.BitmapImage imageBitmap;
	    public System.Windows.Media.Imaging.BitmapImage ImageBitmap {
	        get { return imageBitmap; }
	        set {
	            // Raises PropertyChanged only when a different bitmap instance is assigned.
	            if (imageBitmap != value) 
	            {
	                imageBitmap = value;
	                OnPropertyChanged("ImageBitmap");
	            }
	        }
	    }
		
		public override void AsyncRequestCallback(int reqType, TbResultCode resultInt, string description, object context, Dictionary<string, object> auctionResult) {
	        switch(reqType) {
	            case (int)ApiResultCode.APIRESULT_FETCH_SHOP_RATE:
	                if(shopRateReq != null) {
	                    // Unregisters on both success and failure, so a later FetchShopRate must
	                    // register again, which it does.
	                    shopRateReq.removeObserver(this);
	                }
	                // On success resultData must hold a ShopRateItem; another type throws
	                // here. The field is written directly, so no change is raised.
	                if(resultInt == TbResultCode.RESULT_SUCCESS) {
	                    shopRate = (ShopRateItem)auctionResult["resultData"];
	                }
	                break;
	            default: break;
	        }
	        
	        // The base callback runs for every request type, after any rating has been stored.
	        base.AsyncRequestCallback(reqType, resultInt, description, context, auctionResult);
	    }
	}
}
