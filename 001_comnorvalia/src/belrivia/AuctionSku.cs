/*
 * Models the SKU data of an item detail: properties with their selectable values, and concrete
 * SKUs, each with a price, a quantity and a Ppath of property:value pairs joined by ';'. Assigning
 * Skus recomputes LowPrice and HighPrice. GetSelInfo finds the SKU whose Ppath matches a list of
 * selected pairs exactly. GetDisabledRef uses GetSelInfo to list, per property, the values that
 * cannot complete the current selection.
 */
namespace com.norvalia.belrivia {
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using com.norvalia.common;

	using Newtonsoft.Json;
	using com.norvalia.communication;


	/**
	 * @brief 获取宝贝详情中SKU相关数据
	 * 
	 */
	public class AuctionSku {
		/**
		 * @brief 获取宝贝详情中SKU相关数据
		 * 
		 */
	    public AuctionSku() {
	        Reset();
	    }
	    
		/**
		 * @brief 重置宝贝详情中SKU相关数据
		 * 
		 */
	    public void Reset() {
	    	LowPrice = 0;
	    	HighPrice = 0;
	        Props = new List<AuctionSkuProp>();
	        skus = new List<AuctionSkuRef>();
	    }
	    
		/**
		 * @brief 获取宝贝详情中SKU相关数据的最低价格
		 * 
		 */	    
	    public double LowPrice {
	        get;
	        set;
	    }
	    
		/**
		 * @brief 获取宝贝详情中SKU相关数据的最高价格
		 * 
		 */	    
	    public double HighPrice {
	        get;
	        set;
	    }
	    //---------------------------------
	
		/**
		 * @brief 获取宝贝详情中SKU的属性
		 * 
		 */	    
	    public List<AuctionSkuProp> Props {
	        get;
	        set;
	    }

	    private List<AuctionSkuRef> skus;

		/**
		 * @brief 获取宝贝详情的SKU中具体的ref
		 * @see Skus SKU列表
		 */	
	    [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
	    public List<AuctionSkuRef> Skus {
	        get { return skus; }
	        // ObjectCreationHandling.Replace makes Json.NET build a new list and assign it through
	        // this setter instead of filling the existing one, so the price range below is
	        // computed on deserialization.
	        set {
	            if (skus != value) {
	                skus = value;
	            }
	            // A null or empty list leaves LowPrice and HighPrice unchanged. Example: prices
	            // 19.99, 29.99 and 9.99 start both bounds at 19.99; 29.99 then raises HighPrice
	            // and 9.99 lowers LowPrice, giving 9.99 to 29.99. The else-if is enough because
	            // LowPrice never exceeds HighPrice.
	            if (value != null && value.Count > 0) {
	            	LowPrice = value[0].Price;
	            	HighPrice = value[0].Price;
	            	foreach(AuctionSkuRef s in value) {
	            		if (s.Price > HighPrice) {
	            			HighPrice = s.Price;
	            		} else if (s.Price < LowPrice) {
	            			LowPrice = s.Price;
	            		}
	            	}
	            }
	        }
	    }

		/**
		 * @brief 通过skulist启动获取相应的sku
		 * 
		 */	    
	    public AuctionSkuRef GetSelInfo(List<string> selKeyList) {
	        // A SKU matches when every selected key occurs in its Ppath (a substring test) and the
	        // key count equals the number of ';'-separated parts. Example: Ppath "1:2;3:4" matches
	        // ["1:2","3:4"] but not ["1:2"], since 1 is not 2. The first match wins, and an empty
	        // key list never matches, so it yields null.
	        foreach (AuctionSkuRef around in Skus) {
	            for (int j = 0; j < selKeyList.Count; j++) {
	                if (!around.Ppath.Contains(selKeyList[j])) {
	                    break;
	                }
	                if (j == selKeyList.Count - 1) {
	                    if (selKeyList.Count == around.Ppath.Split(';').Length) {
	                        return around;
	                    }
	                }
	            }
	        }
	        return null;
	    }

		/**
		 * @brief 通过skulist启动以获取具体的被禁用的sku列表
		 * 
		 */	    	    
	    public List<AuctionSkuProp> GetDisabledRef(List<string> selKeyList) {
	        List<AuctionSkuProp> disabled = new List<AuctionSkuProp>();
	        foreach (AuctionSkuProp prop in Props) {
	            AuctionSkuProp propItem = new AuctionSkuProp();
	            propItem.PropId = prop.PropId;
	            propItem.PropName = prop.PropName;
	            propItem.Values = new List<AuctionSkuProp.SkuPropValue>();
	            foreach (AuctionSkuProp.SkuPropValue value in prop.Values) {
	                List<string> checkList = new List<string>();
	                // For a property that StrListPartialContains reports as not covered by the
	                // selection, the value is tested together with the whole selection. For a
	                // covered property, a value the helper finds in the selection is tested alone.
	                // Any other value keeps an empty list and so is never disabled.
	                if(Tools.StrListPartialContains(selKeyList, prop.PropId) == false) {
	                	checkList.AddRange(selKeyList);
	                	checkList.Add(prop.PropId + ":" + value.ValueId);
	                } else if (Tools.StrListPartialContains(selKeyList, value.ValueId)) {
	                	checkList.Add(prop.PropId + ":" + value.ValueId);
	                }
	                AuctionSkuRef checkRef = GetSelInfo(checkList);
	                // A value is disabled only when no SKU matches or the match has Quantity "0",
	                // and the tested list has one entry per property. Example: with two
	                // properties, selection ["1:2"] and property 3 uncovered, value 3:4 is tested
	                // as ["1:2","3:4"] and disabled if that SKU is absent or has quantity "0".
	                if (checkRef == null || checkRef.Quantity.Equals("0")) {
	                    if (checkList.Count == Props.Count) {
	                        propItem.Values.Add(value);
	                    }
	                }
	            }
	            // Properties with no disabled values are left out of the result.
	            if (propItem.Values.Count > 0) {
	                disabled.Add(propItem);
	            }
	        }
	        return disabled;
	    }	
	        
	    
	    //-------------------------
		/**
		 * @brief 获取宝贝详情的SKU的属性
		 * 
		 */	    
	    public class AuctionSkuProp {	    
		    public AuctionSkuProp() {
		        Reset();
		    }

		    public void Reset() {
		        PropId = "";
		        PropName = "";
		        Values = new List<SkuPropValue>();
		    }
		    
		    public SkuPropValue GetValueById(string id) {
		        foreach (SkuPropValue value in Values) {
		            if (value.ValueId.Equals(id)) {
		                return value;
		            }
		        }
		        return null;
			}
				    
		    public string PropId {
		        get;
		        set;
		    }
		    
		    [JsonConverter(typeof(HtmlConverter))]
		    public string PropName {
		        get;
		        set;
		    }
		    
		    public List<SkuPropValue> Values {
		        get;
		        set;
		    }
		    
		    public class SkuPropValue {
		        public SkuPropValue() {
		            Reset();
		        }
		
		        public void Reset() {
		            ImgUrl = "";
		            Name = "";
		            ValueAlias = "";
		            ValueId = "";
		        }
		        
		        public string ImgUrl {
		            get;
		            set;
		        }
		        
		        [JsonConverter(typeof(HtmlConverter))]
		        public string Name {
		            get;
		            set;
		        }
		        
		        [JsonConverter(typeof(HtmlConverter))]
		        public string ValueAlias {
		            get;
		            set;
		        }
		        
		        public string ValueId {
		            get;
		            set;
		        }
		    }
	    
	    }
	
	    
	    //-------------------------------
		/**
		 * @brief 获取具体详情的SKU列表
		 * 
		 */	    
	    public class AuctionSkuRef {
		    public AuctionSkuRef() {
		        Reset();
		    }
		    
		    public void Reset() {
		        SkuId = "";
		        JsonPrice = 0;
		        Quantity = "";
		        Ppath = "";
		    }
		    
		    public string SkuId {
		        get;
		        set;
		    }
		    
		    [JsonProperty(PropertyName = "price")]
		    public double JsonPrice {
		        get;
		        set;
		    }
		
		    private double price;
		    
		    public double Price {
		        get {
		            // The JSON price is divided by 100, so 1999 becomes 19.99.
		            return JsonPrice / 100;
		        }
		    }
		    
		    public string Quantity {
		        get;
		        set;
		    }
		    
		    public string Ppath {
		        get;
		        set;
		    }
	    }
	    
	}

	
}
