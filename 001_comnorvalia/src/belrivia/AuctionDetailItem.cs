/*
 * Data classes that Newtonsoft.Json fills from an item-detail response. AuctionDetailItem is the
 * root and holds the item, seller, guarantees, delivery, trade, promotion, property, JhsItemInfo
 * and SKU sections as nested objects. Every class runs Reset from its constructor, so a new object
 * starts with empty strings, empty lists or nulls rather than leftover values. JsonProperty
 * attributes map short keys such as "item" and "seller" onto properties, and many string fields
 * are read through HtmlConverter. Two setters do more than store a value: PromotionInfo derives a
 * promotion price range, and AuctionInfo.JsonPics rewrites picture paths to a configured size.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Windows.Controls;
using com.norvalia.common;
using com.norvalia.communication;

namespace com.norvalia.belrivia
{
//------------------- JSON格式 Start---------------------
public class AuctionDetailItem
{
	/// <summary>
	/// Backing field for PromotionInfo, whose setter also derives PromLowPrice and PromHighPrice
	/// from the list it stores.
	/// </summary>
	private List<PromotionInfo> promotionInfo = null;

	public AuctionDetailItem()
    {
		Reset();
    }

	/// <summary>
	/// Guarantees and Propertise start as empty lists, so callers can enumerate them when a
	/// response omits those keys. The other sections stay null until the deserializer supplies
	/// them, and both promotion prices go back to 0.
	/// </summary>
	public void Reset()
	{
		this.AuctionInfo = null;
		this.SellerInfo = null;
		Guarantees = new List<Guarantee>();
		Delivery = null;
		TradeInfo = null;
		Propertise = new List<AuctionPropInfo>();
		this.JhsItemInfo = null;
		this.SkuInfo = null;
		PromLowPrice = 0;
		PromHighPrice = 0;
	}

	[JsonProperty(PropertyName = "item")]
    public AuctionInfo AuctionInfo { get; set; }

	[JsonProperty(PropertyName = "seller")]
    public SellerInfo SellerInfo { get; set; }

    /// <summary>
    /// Guarantees and Delivery have no JsonProperty attribute, so Newtonsoft matches them to JSON
    /// keys by their property names.
    /// </summary>
    public List<Guarantee> Guarantees { get; set; }

    public DeliveryInfo Delivery { get; set; }

    [JsonProperty(PropertyName = "trade")]
    public AuctionTradeInfo TradeInfo { get; set; }
	
	/// <summary>
	/// PromLowPrice and PromHighPrice are set by the PromotionInfo setter and stay 0 when no
	/// promotion has a non-empty Price.
	/// </summary>
	public double PromLowPrice
	{
		get;
		set;
	}

    public double PromHighPrice
    {
        get;
        set;
    }

    [JsonProperty(PropertyName = "promotion")]
    public List<PromotionInfo> PromotionInfo
	{
		get
		{
			return promotionInfo;
		}
		// Runs only when a different list is assigned. Each promotion with a non-empty Price
		// overwrites both bounds, so the last such entry in the list decides the final range.
		set
		{
			if (promotionInfo != value)
			{
				promotionInfo = value;

				foreach (PromotionInfo tmpPromotionInfo in value)
				{
					if (!tmpPromotionInfo.Price.Equals(""))
					{
						// A dash marks a range. For example, "12.50-30.00元" parses "12.50" as
						// PromLowPrice and, after cutting at 元, "30.00" as PromHighPrice. Without
						// a dash, as in "15元", the text before 元 is parsed as both bounds.
						String[] splits = tmpPromotionInfo.Price.Split('-');
						if (splits.Length <= 1)
						{
							PromLowPrice = TaoUtils.Str2DoubleParse(tmpPromotionInfo.Price.Split('元')[0]);
							PromHighPrice = TaoUtils.Str2DoubleParse(tmpPromotionInfo.Price.Split('元')[0]);
						}
						else
						{
							PromLowPrice = TaoUtils.Str2DoubleParse(splits[0]);
							PromHighPrice = TaoUtils.Str2DoubleParse(splits[1].Split('元')[0]);
						}
					}
				}
			}
		}
	}

    [JsonProperty(PropertyName = "props")]
    public List<AuctionPropInfo> Propertise { get; set; }

    public JhsItemInfo JhsItemInfo { get; set; }

    [JsonProperty(PropertyName = "sku")]
    public AuctionSku SkuInfo { get; set; }
}

//------------------- 商品基本信息JSON格式 Start---------------------
public class AuctionInfo
{
	public AuctionInfo()
    {
		Reset();
    }

	/// <summary>
	/// jsonPics is cleared through the field, not through the JsonPics setter, because that setter
	/// expects a list whose paths it can rewrite.
	/// </summary>
	public void Reset()
    {
        ItemNumId = "";
		Title = "";
		JsonPrice = 0;
		StuffStatus = "";
		ItemStatus = "";
		Location = "";
		jsonPics =  null;
        TotalSoldQuantity = "";
        EvaluateCount = "";
		Quantity = "";
		Soldout = "";
		Favcount = "";
		Sku = "";
		Tag = null;
    }

	public string ItemNumId {get; set;}

	[JsonConverter(typeof(HtmlConverter))]
	public string Title {get; set; }

	/// <summary>
	/// Raw value of the "price" key. Price divides it by 100, so 1999 reads as 19.99.
	/// </summary>
	[JsonProperty(PropertyName = "price")]
	public double JsonPrice
	{
		get;
		set;
	}

	public double Price
	{
		get
		{
			return ((double)JsonPrice) / 100;
		}
	}
    
    [JsonConverter(typeof(HtmlConverter))]
    public string StuffStatus { get; set; }

    [JsonConverter(typeof(HtmlConverter))]
    public string ItemStatus { get; set; }

    [JsonConverter(typeof(HtmlConverter))]
    public string Location { get; set; }

    /// <summary>
    /// When a different list arrives, the setter builds a new list with each path passed through
    /// Tools.replacePixSize using BusinessConfigRes.DetailPixSize. The stored paths can therefore
    /// differ from the JSON text, and the list passed in is not itself kept.
    /// </summary>
    [JsonProperty(PropertyName = "picsPath")]
    public List<string> JsonPics
    {
        get
        {
            return jsonPics;
        }
        set
        {
            if (value != jsonPics)
            {
                jsonPics = new List<string>();
                for (int i = 0; i < value.Count; i++)
                {
                    jsonPics.Add(Tools.replacePixSize(value[i],BusinessConfigRes.DetailPixSize));
                }
            }
        }
    }

	/// <summary>
	/// Returns a fresh empty list when no pictures were set, so display code needs no null check.
	/// Adding to that empty list changes nothing that is stored.
	/// </summary>
	public List<string> PicsPath
	{
		get
		{
			if( JsonPics == null)
			{
				return new List<string>();
			}
			return JsonPics;
		}
	}

    public string TotalSoldQuantity { get; set; }

    public string EvaluateCount { get; set; }

    public string Quantity { get; set; }

    [JsonConverter(typeof(HtmlConverter))]
    public string Soldout { get; set; }


    public string Favcount { get; set; }

    public string Sku { get; set; }

    public AuctionTag Tag { get; set; }
	
	private List<string> jsonPics = null;

    /// <summary>
    /// Params is excluded from the Polenter serializer, so only Value takes part in that
    /// serialization. Reset gives Value an empty string and Params null.
    /// </summary>
    public class AuctionTag
    {
        public AuctionTag()
        {
            Reset();
        }

        public void Reset()
        {
            Value = "";
            Params = null;
        }

        public string Value { get; set; }

        [Polenter.Serialization.ExcludeFromSerialization]
        public object Params { get; set; }
    }

	/// <summary>
	/// Members take implicit values in declaration order, from NORMAL at 0 to SOLDOUT at 5.
	/// </summary>
	public enum AuctionStatus
	{
		NORMAL,
		OFFSHELF,
		DELETE,
		NEVERONSEELF,
		CC,
		SOLDOUT,
	}
}
//------------------- 商品基本信息JSON格式 End---------------------

//------------------- 商品卖家信息JSON格式 Start---------------------
public class SellerInfo
{
	public SellerInfo()
    {
		Reset();
    }

	/// <summary>
	/// Credit starts null, while EvaluateInfo starts as an empty list. Code reading a response
	/// without a credit section must check Credit for null, but can enumerate EvaluateInfo unless
	/// the response itself sets it to null.
	/// </summary>
	public void Reset()
	{
		UserNumId = "";
		Location = "";
		Nick = "";
		Type = "";
		Phone = "";
		Mobile = "";
		Certify = "";
		Credit = null;
		GoodRatePercent = "";
		UserRegDate = "";
		EvaluateInfo =  new List<SellerEvaluateInfo>();
	}

    public string UserNumId { get; set; }

    [JsonConverter(typeof(HtmlConverter))]
    public string Location { get; set; }

    [JsonConverter(typeof(HtmlConverter))]
    public string Nick { get; set; }

    public string Type { get; set; }

    public string Phone { get; set; }

    public string Mobile { get; set; }

    [JsonConverter(typeof(HtmlConverter))]
    public string Certify { get; set; }

    public SellerCredit Credit { get; set; }

    [JsonConverter(typeof(HtmlConverter))]
    public string GoodRatePercent { get; set; }

    [JsonConverter(typeof(HtmlConverter))]
    public string UserRegDate { get; set; }

    public List<SellerEvaluateInfo> EvaluateInfo { get; set; }

    public class SellerCredit
    {
        public SellerCredit()
        {
            Reset();
        }
        public void Reset()
        {
            Level = "";
        }

        public string Level { get; set; }

    }
//------------------- 商品卖家评分详情JSON格式 Start---------------------

	public class SellerEvaluateInfo
	{
		/// <summary>
		/// One rating entry for the seller. Title and Score are read through HtmlConverter, while
		/// EvaluatorCount keeps the raw string.
		/// </summary>
		public SellerEvaluateInfo()
		{
			Reset();
		}
		
		public void Reset()
		{
			Title = "";
			Score = "";
			EvaluatorCount = "";
		}

		[JsonConverter(typeof(HtmlConverter))]
		public string Title { get; set; }

		[JsonConverter(typeof(HtmlConverter))]
		public string Score { get; set; }

		public string EvaluatorCount { get; set; }
    }
}
//------------------- 商品卖家评分详情JSON格式 End---------------------

//------------------- 商品服务保障内容JSON格式 Start---------------------
public class Guarantee
{
	public Guarantee()
	{
	Reset();
	}
	
    /// <summary>
    /// Title is read through HtmlConverter; Icon is stored as given.
    /// </summary>
    public void Reset()
    {
        Title = "";
        Icon = "";
    }

    [JsonConverter(typeof(HtmlConverter))]
    public string Title { get; set; }

    public string Icon { get; set; }
}
//------------------- 商品配送信息JSON格式 Start---------------------

public class DeliveryInfo
{
	public DeliveryInfo()
	{
		Reset();
	}
	
    /// <summary>
    /// DeliveryFeeType defaults to BUYERAFORD, not the first member NODELIVERY, so a response
    /// without that field leaves it at BUYERAFORD.
    /// </summary>
    public void Reset()
    {
        Title = "";
        DeliveryFeeType = DeliveryFeeTypeEnum.BUYERAFORD;
        DeliveryFees = new List<DeliveryFee>();
        Destination = "";
    }

    public class DeliveryFee
    {
        public DeliveryFee()
        {
            Reset();
        }
        public void Reset()
        {
            Title = "";
        }

        [JsonConverter(typeof(HtmlConverter))]
        public string Title { get; set; }
    }

    [JsonConverter(typeof(HtmlConverter))]
    public string Title { get; set; }

    /// <summary>
    /// Read through Num2EnumConverter. The members' implicit values are NODELIVERY 0, BUYERAFORD 1
    /// and SELLERAFORD 2.
    /// </summary>
    [JsonConverter(typeof(Num2EnumConverter<DeliveryFeeTypeEnum>))]
    public DeliveryFeeTypeEnum DeliveryFeeType { get; set; }

    public List<DeliveryFee> DeliveryFees { get; set; }

    [JsonConverter(typeof(HtmlConverter))]
    public string Destination { get; set; }

    public enum DeliveryFeeTypeEnum
    {
        NODELIVERY,
        BUYERAFORD,
        SELLERAFORD,
    }
}
//------------------- 商品交易详情JSON格式 Start---------------------

public class AuctionTradeInfo
{
	public AuctionTradeInfo()
	{
		Reset();
	}
	
	/// <summary>
	/// CartSupport defaults to false and the other fields to empty strings. BuySupport is a string,
	/// not a flag.
	/// </summary>
	public void Reset()
	{
	Tag = "";	
	CartSupport = false;
	BuySupport = "";
	Url = "";
	}

    public string Tag { get; set; }

    public bool CartSupport { get; set; }

    public string BuySupport { get; set; }

    public string Url { get; set; }
}
//------------------- 商品促销信息JSON格式 Start---------------------

public class PromotionInfo
{
	public PromotionInfo()
	{
		Reset();
	}
	
    /// <summary>
    /// Price is the raw text that the AuctionDetailItem.PromotionInfo setter parses into a range.
    /// While it stays "", that setter skips this promotion. Ext starts null.
    /// </summary>
    public void Reset()
    {
        Name = "";
        Type = "";
        Description = "";
        Price = "";
        Ext = null;
    }

    [JsonConverter(typeof(HtmlConverter))]
    public string Name { get; set; }
	
	public string Type { get; set; }

    [JsonConverter(typeof(HtmlConverter))]
    public string Description { get; set; }

    public string Price { get; set; }

    public ExtInfo Ext { get; set; }

    public class ExtInfo
    {
        /// <summary>
        /// All fields are strings; only Remaining and TjbNeed are read through HtmlConverter.
        /// </summary>
        public ExtInfo()
        {
            Reset();
        }
        public void Reset()
        {
            Remaining = "";
            Limit_count = "";
            TjbNeed = "";
            ItemId = "";
        }

        [JsonConverter(typeof(HtmlConverter))]
        public string Remaining { get; set; }

        public string Limit_count { get; set; }

        [JsonConverter(typeof(HtmlConverter))]
        public string TjbNeed { get; set; }

        public string ItemId { get; set; }
    }
}
//------------------- 商品属性信息JSON格式 Start---------------------

public class AuctionPropInfo
{
	public AuctionPropInfo()
	{
		Reset();
	}
	
	/// <summary>
	/// Values starts as an empty list. propId and propName keep their lower-case names, and
	/// Newtonsoft still matches them to JSON keys by name.
	/// </summary>
	public void Reset()
	{
		propId = "";
		propName = "";
		Values = new List<PropValue>();
	}
	
	public string propId { get; set; }
	
	[JsonConverter(typeof(HtmlConverter))]
	public string propName { get; set; }
	
	public List<PropValue> Values { get; set; }

    public class PropValue
    {
        public PropValue()
        {
            Reset();
        }
        public void Reset()
        {
            Id = "";
            Name = "";
            ValueAlias = "";
            ImgUrl = "";
        }

        public string Id { get; set; }
		
		[JsonConverter(typeof(HtmlConverter))]
        public string Name { get; set; }
		
		[JsonConverter(typeof(HtmlConverter))]
        public string ValueAlias { get; set; }
		
        public string ImgUrl { get; set; }
    }
}

//------------------- 商品聚划算信息JSON格式 Start---------------------

public class JhsItemInfo
{
	public JhsItemInfo()
	{
		Reset();
	}
	
	/// <summary>
	/// Every field is kept as a string, including ActivityPrice, SoldCount and LimitNum, so callers
	/// must convert them. Only the two time fields are read through HtmlConverter.
	/// </summary>
	public void Reset()
	{
		ActivityPrice = "";
		Discount = "";
		GroupId = "";
		SoldCount = "";
		LimitNum = "";
		OnlineStartTime = "";
		OnlineEndTime = "";
	}

    public string ActivityPrice { get; set; }

    public string Discount { get; set; }

    public string GroupId { get; set; }

    public string SoldCount { get; set; }

    public string LimitNum { get; set; }

    [JsonConverter(typeof(HtmlConverter))]
    public string OnlineStartTime { get; set; }

    [JsonConverter(typeof(HtmlConverter))]
    public string OnlineEndTime { get; set; }
}
}
