/*
 * PromotionItem wraps the "promotion" array, and each UMPPromotionInfo entry is read through
 * converters. Type and Price arrive as text and are turned into an enum and a double, while Name
 * and Description pass through HtmlConverter.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Windows.Controls;
using com.norvalia.common;
using com.norvalia.communication;

namespace com.norvalia.belrivia
{
//------------------------------------------
//提交订单返回的促销信息
//------------------------------------------
public class PromotionItem
{
	public PromotionItem()
    {
		Reset();
    }

	public void Reset()
	{
        promotion = new List<UMPPromotionInfo>();
	}

	[JsonProperty(PropertyName = "promotion")]
    public List<UMPPromotionInfo> promotion { get; set; }
}

public class UMPPromotionInfo
{
    /// <summary>
    /// NONE is 0, so it is both the value Reset assigns and the default of an unset Type.
    /// </summary>
    public enum PromotionType
    {
        NONE = 0,
        MJS,    //满就送
        LIMIT,  //限时打折
        TJB,    //淘金币优惠
        PROMOTION//内部促销
    }

    public UMPPromotionInfo()
    {
        Reset();
    }

    public void Reset()
    {
        Name = "";
        Type = UMPPromotionInfo.PromotionType.NONE;
        Description = "";
        Price = 0.0;
        Ext = new Dictionary<string, string>();
    }

    [JsonConverter(typeof(HtmlConverter))]
    public string Name { get; set; }

    [JsonConverter(typeof(Str2EnumConverter<UMPPromotionInfo.PromotionType>))]
    public UMPPromotionInfo.PromotionType Type { get; set; }

    [JsonConverter(typeof(HtmlConverter))]
    public string Description { get; set; }

    [JsonConverter(typeof(PriceCharConverter))]
    public double Price { get; set; }

    /// <summary>
    /// Private, so only this class can read the extra key-value pairs. Reset gives it an empty
    /// dictionary.
    /// </summary>
    [JsonConverter(typeof(Json2DictConverter<Dictionary<string, string>>))]
    private Dictionary<string, string> Ext { get; set; }
}
}
