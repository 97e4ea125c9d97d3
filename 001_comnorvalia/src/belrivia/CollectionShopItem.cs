/*
 * Holds one saved shop as read by Newtonsoft.Json. Every field is a string that Reset sets to
 * empty, and only PicUrl is altered while it is read.
 */
using Newtonsoft.Json;
using System.Windows.Controls;
using com.norvalia.common;
using com.norvalia.communication;

namespace com.norvalia.belrivia
{
//------------------- 收藏的单个店铺JSON格式 Start---------------------
public class CollectionShopItem
{
	public CollectionShopItem()
	{
		Reset();
	}
	public void Reset()
	{
		Title="";
		ShopId="";
		Credit="";
		Suid="";
		PicUrl="";
		Seller="";
		CollectorCount="";
		InfoId="";
	}

	public string Title
	{
		set;
		get;
	}

	public string ShopId
	{
		set;
		get;
	}

	public string Credit
	{
		set;
		get;
	}

	public string Suid
	{
		set;
		get;
	}

	/// <summary>
	/// Read through PixSizeConverter, so the stored URL can differ from the JSON text.
	/// </summary>
	[JsonConverter(typeof(PixSizeConverter))]
	public string PicUrl
	{
		set;
		get;
	}

	public string Seller
	{
		set;
		get;
	}

	public string CollectorCount
	{
		set;
		get;
	}

	public string InfoId
	{
		set;
		get;
	}
}
//------------------- 收藏的单个店铺JSON格式 End---------------------
}
