/*
 * Describes one delivery choice for buying an item: an address, which may be null, and its postage
 * options, each pairing a shipping type with a price string and a description.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using com.norvalia.communication;


namespace com.norvalia.belrivia
{
public class BuyAuctionDeliverItem
{

  public BuyAuctionDeliverItem()
  {
      Reset();
  }


  public void Reset()
  {
      // Postage becomes a new empty list rather than null.
      Address = null;
      Postage = new List<PostageItem>();
  }


  public AddressListItem Address { get; set; }

  public List<PostageItem> Postage { get; set; }


  public class PostageItem
  {

    public PostageItem()
    {
        Reset();
    }


    public void Reset()
    {
        Shipping = TradeOrderParam.ShippingType.FREE;
        Price = "0.0";
        Desc = "";
    }


    [JsonConverter(typeof(Num2EnumConverter<TradeOrderParam.ShippingType>))]
    public TradeOrderParam.ShippingType Shipping { get; set; }

    public string Price { get; set; }

    public string Desc { get; set; }
  }

}

}
