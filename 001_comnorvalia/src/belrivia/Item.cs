/*
 * Holds one auction item: JSON fills it through the attributed members, and its price, fee and
 * image setters raise PropertyChanged for bindings. Three fetch methods each reuse one lazily
 * created ApiRequest, register the item as observer and return WAIT_RESP at once;
 * AsyncRequestCallback then matches the reqType, unregisters from that request and stores the
 * result, and Close unregisters and drops all three. SerializeBytes and DeserializeBytes turn a
 * subset of the fields into and out of a semicolon-separated string in which text fields carry a
 * length prefix.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.ComponentModel;
using com.norvalia.common;
using com.norvalia.communication;

namespace com.norvalia.belrivia {
public class Item : Unit, INotifyPropertyChanged, ImageObserver, ItemProvider, EventNotifier {


private const int PAGE_BATCH = 4;
private const int MAX_CACHE_COUNT = 2;

private TbResultCode m_fetchResultCode;


public event PropertyChangedEventHandler PropertyChanged;


/// <summary>
/// Copies the delegate to a local first, so a handler removed between the null check and the call
/// cannot leave a null to invoke.
/// </summary>
void OnPropertyChanged(String propertyName)
{
    PropertyChangedEventHandler handler = PropertyChanged;
    if (handler != null)
    {
        handler(this, new PropertyChangedEventArgs(propertyName));
    }
}


public Item() {
    InitBlock();
    Reset();
}


void InitBlock()
{
  m_fetchResultCode = TbResultCode.SUCCESS;
}


/// <summary>
/// On a reused item the notifying setters raise PropertyChanged only for properties whose value
/// actually changes, e.g. ReservePrice going from "12.5" back to "0.0". IsLimitProm, m_ImageProxy
/// and the base state are not touched here.
/// </summary>
public void Reset() {
  AuctionId = "";
  Title = "";
  IsB2C = false;
  Spuid = 0;
  Biz30day = 0;
  PriceWithRate = 0;
  FastPostFee = "0.0";
  SellerDescription = "";
  SpuDescription = "";
  ReservePrice = "0.0";
  Ratesum = 0;
  Nick = "";
  Userid = 0;
  Loc = "";
  Catmap = 0;
  UserType = 0;
  AuctionUrl = "";
  BuyUrl = "";
  CollectUrl = "";
  ImageBitmap = null;
  ImageSource = null;

  // Init
  auctionDescription = null;
  // Reset leaves the three fetched results empty rather than null, whereas Close sets them to
  // null.
  auctionHtmlDetail = "";
  buyAuctionDeliverInfoList = new List<BuyAuctionDeliverItem>();
}


/// <summary>
/// Each block runs only if its request was created; it stops that request calling back into this
/// item and discards its result, so after Close the matching getters return null until Reset. The
/// base Close runs last.
/// </summary>
public virtual void Close()
{
   if (this.m_AuctionDescriptionReq != null) {
     this.m_AuctionDescriptionReq.removeObserver(this);
     this.m_AuctionDescriptionReq = null;
     this.auctionDescription = null;
   }

   if (this.m_HtmlDetailReq != null) {
     this.m_HtmlDetailReq.removeObserver(this);
     this.m_HtmlDetailReq = null;
     this.auctionHtmlDetail = null;
   }

   if (this.m_BuyDeliverInfoReq != null) {
     this.m_BuyDeliverInfoReq.removeObserver(this);
     this.m_BuyDeliverInfoReq = null;
     this.buyAuctionDeliverInfoList = null;
   }

   base.Close();
}


/// <summary>
/// Sets ImageSource from Pic, raising PropertyChanged if it differs, and hands defaultImage back
/// unchanged. The Uri constructor throws when Pic is null or not an absolute URI.
/// </summary>
public Stream fetchImgThumbnail(Stream defaultImage = null, object context = null)
{
    ImageSource = new Uri(Pic, UriKind.Absolute); // fetch from net
    return defaultImage;
}


/// <summary>
/// A failure in GetImage is logged at level 1 and ImageBitmap keeps its previous value.
/// </summary>
public void showThumbnailImg(TBImage imgSource)
{
    try 
    {
      ImageBitmap = imgSource.GetImage();
    }
    catch (Exception)
    {
      LogMgr.log(1, "error");
    }
}


/// <summary>
/// Acts only on success with a thumbnail context; context must then be a non-null FetchImgContext,
/// as the cast throws for any other type.
/// </summary>
public void onFetchImageDone(TbResultCode resultInt, string description, object context, TBImage mediaData)
{
    if (resultInt == TbResultCode.SUCCESS) {
      FetchImgContext extdata = (FetchImgContext)context;
      if (extdata.type == Unit.FetchImgContext.TYPE_THUMBNAIL) {
        this.showThumbnailImg(mediaData);
      }
    }
}


/// <summary>
/// Reads and writes the same itemId field that the JSON key "itemId" fills directly, so either key
/// sets it; unlike the price setters it raises no PropertyChanged.
/// </summary>
[JsonPropertyAttribute(PropertyName = "item_id")]
public string AuctionId {
    get
    {
      return this.itemId;
    }
    set
    {
        if (this.itemId != value)
        {
            this.itemId = value;
        }
    }
}

[JsonPropertyAttribute(PropertyName = "title")]
[JsonConverter(typeof(HtmlConverter))]
public string Title { get; set; }
public bool IsB2C { get; set; }
public long Spuid { get; set; }
public long Biz30day { get; set; }
public bool IsLimitProm { get; set; }
/// <summary>
/// JSON key "promotion" is converted by PriceCharConverter straight into this field, bypassing the
/// PriceWithRate setter, so deserialization raises no PropertyChanged.
/// </summary>
[JsonConverter(typeof(PriceCharConverter))]
[JsonPropertyAttribute(PropertyName = "promotion")]
public double priceWithRate = 0.0;
public double PriceWithRate {
    get
    {
      return this.priceWithRate;
    }
    set
    {
        if (this.priceWithRate != value)
        {
            this.priceWithRate = value;
            this.OnPropertyChanged("PriceWithRate");
        }
    }
}

private string fastPostFee = "0.0";
public string FastPostFee {
    get
    {
      return this.fastPostFee;
    }
    set
    {
        if (this.fastPostFee != value)
        {
            this.fastPostFee = value;
            this.OnPropertyChanged("FastPostFee");
        }
    }
}


public string SellerDescription { get; set; }
public string SpuDescription { get; set; }


/// <summary>
/// Kept as text; SerializeBytes and DeserializeBytes use this field directly, so they too bypass
/// the notifying setter.
/// </summary>
private string reservePrice = "0.0";
[JsonPropertyAttribute(PropertyName = "price")]
public string ReservePrice {
    get
    {
      return this.reservePrice;
    }
    set
    {
        if (this.reservePrice != value)
        {
            this.reservePrice = value;
            this.OnPropertyChanged("ReservePrice");
        }
    }
}

public int Ratesum { get; set; }
public string Nick { get; set; }
public long Userid { get; set; }
public string Loc { get; set; }
public int Catmap { get; set; }
public int UserType { get; set; }
public string AuctionUrl { get; set; }
public string BuyUrl { get; set; }
public string CollectUrl { get; set; }
[JsonPropertyAttribute(PropertyName = "itemId")]
public string itemId = "";

private BitmapImage imageBitmap = null;
public BitmapImage ImageBitmap {
    get
    {
      return this.imageBitmap;
    }
    set
    {
        if (this.imageBitmap != value)
        {
          this.imageBitmap = value;
          this.OnPropertyChanged("ImageBitmap");
        }
    }
}

private Uri imageSource = null;
public Uri ImageSource {
    get
    {
      return this.imageSource;
    }
    set
    {
        if (this.imageSource != value)
        {
          this.imageSource = value;
          this.OnPropertyChanged("ImageSource");
        }
    }
}

public ImageProxy m_ImageProxy;


// for Auction detail
private ApiRequest m_AuctionDescriptionReq = null;
/// <summary>
/// Created empty by FetchAuctionDescription when null, replaced by the object from a successful 225
/// callback and set to null by Close.
/// </summary>
private AuctionDescriptionItem auctionDescription = null;
/// <summary>
/// Neither this setter nor those of AuctionHtmlDetail and BuyAuctionDeliverInfoList raise
/// PropertyChanged.
/// </summary>
public AuctionDescriptionItem AuctionDescription
{
  get {
    return auctionDescription;
  }


  set {
    if (this.auctionDescription != value) {
      this.auctionDescription = value;
    }
  }
}

private string auctionHtmlDetail = "";
private ApiRequest m_HtmlDetailReq = null;
public string AuctionHtmlDetail
{
  get{
    return this.auctionHtmlDetail;
  }


  set{
    if (this.auctionHtmlDetail != value) {
      this.auctionHtmlDetail = value;
    }
  }
}


private List<BuyAuctionDeliverItem> buyAuctionDeliverInfoList = new List<BuyAuctionDeliverItem>();
public List<BuyAuctionDeliverItem> BuyAuctionDeliverInfoList
{
  get {
    return this.buyAuctionDeliverInfoList;
  }


  set {
    if (this.buyAuctionDeliverInfoList != value) {
      this.buyAuctionDeliverInfoList = value;
    }
  }
}


private ApiRequest m_BuyDeliverInfoReq = null;

/// <summary>
/// Ensures auctionDescription exists, since its DescriptionPageInfo supplies the page to ask for:
/// dp is curPage + 1, so curPage 2 asks for page 3. The request is built once with IsNeedEscape
/// set, and the observer is registered on every call because the callback removes it. Case 225 of
/// the callback stores the result.
/// </summary>
public TbResultCode FetchAuctionDescription (object context = null)
{
  if (this.auctionDescription == null) {
      this.auctionDescription = new AuctionDescriptionItem();
  }

  if (m_AuctionDescriptionReq == null) {
    m_AuctionDescriptionReq = new ApiRequest(new AuctionDescriptionConnHelper());
    m_AuctionDescriptionReq.IsNeedEscape = true;
  }
  m_AuctionDescriptionReq.registerObserver(this);
  m_AuctionDescriptionReq.setParam("item_num_id", this.AuctionId);

  m_AuctionDescriptionReq.setParam("dp", this.auctionDescription.DescriptionPageInfo.curPage + 1);
  m_AuctionDescriptionReq.SendApiRequest(context, 3);

  return TbResultCode.WAIT_RESP;
}

    
/// <summary>
/// Requests the next description page only when the first fetch has made the request, none is in
/// flight and pages remain; e.g. pageCount 3 with curPage 2 sends dp 3, while curPage 3 returns
/// PARAM_ERROR. Testing the request for null first also keeps a null auctionDescription after Close
/// from being read.
/// </summary>
public TbResultCode FetchAuctionDescriptionMore (object context = null) 
{
    if (m_AuctionDescriptionReq != null && m_AuctionDescriptionReq.RequestStatus.Equals(RequestStatusType.Requesting))
      return TbResultCode.PARAM_ERROR;

    if (m_AuctionDescriptionReq == null || this.auctionDescription.DescriptionPageInfo.pageCount == 0 ||
       this.auctionDescription.DescriptionPageInfo.curPage == this.auctionDescription.DescriptionPageInfo.pageCount)
      return TbResultCode.PARAM_ERROR;

    m_AuctionDescriptionReq.registerObserver(this);
    m_AuctionDescriptionReq.setParam("dp", this.auctionDescription.DescriptionPageInfo.curPage + 1);
    m_AuctionDescriptionReq.SendApiRequest(context, 3);

    return TbResultCode.WAIT_RESP;    
}


/// <summary>
/// Asks for the "desc" field of item AuctionId; case 228 of the callback stores the reply string in
/// auctionHtmlDetail.
/// </summary>
public TbResultCode FetchAuctionHtmlDetail(object context = null)
{
    if (m_HtmlDetailReq == null)
    {
      m_HtmlDetailReq = new ApiRequest(new AuctionHtmlDetailConnHelper());
    }
    
    m_HtmlDetailReq.setParam("fields", "desc");
    m_HtmlDetailReq.setParam("num_iid", AuctionId);
    m_HtmlDetailReq.registerObserver(this);
    m_HtmlDetailReq.SendApiRequest(context, 3);

    return TbResultCode.WAIT_RESP;
}


/// <summary>
/// quantity is passed through as text and deliverId defaults to "all"; includeDeliver is always
/// "true". Case 230 of the callback replaces buyAuctionDeliverInfoList with the returned list.
/// </summary>
public TbResultCode FetchBuyAuctionDeliverInfo (string quantity, string deliverId = "all", object context = null)
{
    if (m_BuyDeliverInfoReq == null) {
      m_BuyDeliverInfoReq = new ApiRequest(new BuyAuctionDeliverInfoConnHelper());
    }

    m_BuyDeliverInfoReq.setMtopApiParams("itemId", AuctionId);
    m_BuyDeliverInfoReq.setMtopApiParams("address", deliverId);
    m_BuyDeliverInfoReq.setMtopApiParams("quantity", quantity);
    m_BuyDeliverInfoReq.setMtopApiParams("includeDeliver", "true");
    m_BuyDeliverInfoReq.registerObserver(this);
    m_BuyDeliverInfoReq.SendApiRequest(context, 3);

    return TbResultCode.WAIT_RESP;    
}
      

/// <summary>
/// Each handled case unregisters from its request whatever the outcome, which is why every fetch
/// registers again before sending. On failure the previous result is left in place.
/// base.AsyncRequestCallback runs for every reqType, handled or not.
/// </summary>
public override void AsyncRequestCallback(int reqType,
                                          TbResultCode resultInt,
                                          string description,
                                          object context,
                                          Dictionary<string, object> auctionResult)
{
    switch(reqType)
    {
       case 3:
       {
          FetchImgContext extdata = (FetchImgContext)context;
       }
       break;

       case 225:
       {
          if (m_AuctionDescriptionReq != null) {
            m_AuctionDescriptionReq.removeObserver(this);
          }

          if (resultInt == TbResultCode.SUCCESS) // 查询商品详情成功
          {
              // The whole object is replaced; pageInfo overrides its page info only when the reply
              // carries that key.
              auctionDescription = (AuctionDescriptionItem)auctionResult["resultData"];
              
              if (auctionResult.ContainsKey("pageInfo")) {
                this.auctionDescription.DescriptionPageInfo = (PageInfo)auctionResult["pageInfo"];
              }
          }
       }
       break;

       case 228:
       {
          if (m_HtmlDetailReq != null) {
            m_HtmlDetailReq.removeObserver(this);
          }

          if (resultInt == TbResultCode.SUCCESS) // 查询商品详情成功
          {
              this.auctionHtmlDetail = (string)auctionResult["resultData"];
          }          
       }
       break;

       case 230:
       {
          if (m_BuyDeliverInfoReq != null) {
            m_BuyDeliverInfoReq.removeObserver(this);
          }

          if (resultInt == TbResultCode.SUCCESS)
          {
              this.buyAuctionDeliverInfoList = (List<BuyAuctionDeliverItem>)auctionResult["resultData"];
          }          
       }
       break;

       default:
       break;
    }

    base.AsyncRequestCallback(reqType, resultInt, description, context, auctionResult);
}


/// <summary>
/// Writes version 1, then the fields in a fixed order, each ending in ';'. Text fields other than
/// AuctionId are written as length;text; so they may contain ';', e.g. Title "a;b" gives "3;a;b;".
/// AuctionId has no prefix and so must not contain ';'. Title, reservePrice, Nick, Loc, AuctionUrl
/// and pic must be non-null, as their Length is read.
/// </summary>
public virtual StringBuilder SerializeBytes()
{
  StringBuilder strBuilder = new StringBuilder();

  // CLASS_SERIALIZE_VERSION;1;
  UInt32 version = 1;

  strBuilder.Append(version);  
  strBuilder.Append(";");


  // auctionid
  strBuilder.Append(AuctionId);
  strBuilder.Append(";");

  // title length, title
  strBuilder.Append(Title.Length);
  strBuilder.Append(";");
  strBuilder.Append(Title);
  strBuilder.Append(";");

  strBuilder.Append(Spuid);
  strBuilder.Append(";");

  strBuilder.Append(Biz30day);
  strBuilder.Append(";");

  strBuilder.Append(reservePrice.Length);
  strBuilder.Append(";");
  strBuilder.Append(reservePrice);
  strBuilder.Append(";");

  strBuilder.Append(Ratesum);
  strBuilder.Append(";");

  strBuilder.Append(Nick.Length);
  strBuilder.Append(";");
  strBuilder.Append(Nick);  
  strBuilder.Append(";");

  strBuilder.Append(Userid);
  strBuilder.Append(";");

  strBuilder.Append(Loc.Length);
  strBuilder.Append(";");
  strBuilder.Append(Loc);
  strBuilder.Append(";");

  strBuilder.Append(Catmap);
  strBuilder.Append(";");

  strBuilder.Append(UserType);
  strBuilder.Append(";");

  strBuilder.Append(AuctionUrl.Length);
  strBuilder.Append(";");
  strBuilder.Append(AuctionUrl);
  strBuilder.Append(";");

  strBuilder.Append(pic.Length);
  strBuilder.Append(";");
  strBuilder.Append(pic);  
  strBuilder.Append(";");

  strBuilder.Append(thumbRID);
  strBuilder.Append(";");

  return strBuilder;
}


/// <summary>
/// Reads fields in the order SerializeBytes writes them. Any exception, such as a missing ';'
/// (IndexOf gives -1, which Substring rejects) or a non-numeric field, is logged and makes the
/// method return null instead of a partly filled item.
/// </summary>
public static Item DeserializeBytes (string str)
{
    Item item = new Item();

    try
    {
      string tmpstr;
      int startIdx = str.IndexOf(';');
      tmpstr = str.Substring(0, startIdx);

      int version = Int32.Parse(tmpstr);
      // A version other than 1 is only logged; parsing carries on with the version 1 layout.
      if (version != 1)
      {
          LogMgr.log(1, "wrong serialize version");
      }

      str = str.Substring(startIdx + 1);
      startIdx = str.IndexOf(';');
      tmpstr = str.Substring(0, startIdx);
      item.AuctionId = tmpstr;

      str = str.Substring(startIdx + 1);
      startIdx = str.IndexOf(';');
      tmpstr = str.Substring(0, startIdx);

      // A text field is read by count, not by searching for ';': with remaining "3;a;b;42;", the
      // length is 3, Title becomes "a;b", and skipping length + 1 characters leaves "42;".
      int chinesetitlelen = Int32.Parse(tmpstr);
      str = str.Substring(startIdx + 1);

      int titlelen = chinesetitlelen;
      item.Title = str.Substring(0, titlelen);

      str = str.Substring(titlelen + 1);
      startIdx = str.IndexOf(';');
      tmpstr = str.Substring(0, startIdx);
      item.Spuid = Int32.Parse(tmpstr);

      str = str.Substring(startIdx + 1);
      startIdx = str.IndexOf(';');
      tmpstr = str.Substring(0, startIdx);
      item.Biz30day = Int32.Parse(tmpstr);

      str = str.Substring(startIdx + 1);
      startIdx = str.IndexOf(';');
      tmpstr = str.Substring(0, startIdx);
      chinesetitlelen = Int32.Parse(tmpstr);
      str = str.Substring(startIdx + 1);
      titlelen = chinesetitlelen;
      item.reservePrice = str.Substring(0, titlelen);

      str = str.Substring(titlelen + 1);
      startIdx = str.IndexOf(';');
      tmpstr = str.Substring(0, startIdx);
      item.Ratesum = Int32.Parse(tmpstr);

      str = str.Substring(startIdx + 1);
      startIdx = str.IndexOf(';');
      tmpstr = str.Substring(0, startIdx);
      chinesetitlelen = Int32.Parse(tmpstr);
      str = str.Substring(startIdx + 1);
      titlelen = chinesetitlelen;
      item.Nick = str.Substring(0, titlelen);

      str = str.Substring(titlelen + 1);
      startIdx = str.IndexOf(';');
      tmpstr = str.Substring(0, startIdx);
      item.Userid = Int64.Parse(tmpstr);

      str = str.Substring(startIdx + 1);
      startIdx = str.IndexOf(';');
      tmpstr = str.Substring(0, startIdx);
      chinesetitlelen = Int32.Parse(tmpstr);
      str = str.Substring(startIdx + 1);
      titlelen = chinesetitlelen;
      item.Loc = str.Substring(0, titlelen);

      str = str.Substring(titlelen + 1);
      startIdx = str.IndexOf(';');
      tmpstr = str.Substring(0, startIdx);
      item.Catmap = Int32.Parse(tmpstr);

      str = str.Substring(startIdx + 1);
      startIdx = str.IndexOf(';');
      tmpstr = str.Substring(0, startIdx);
      item.UserType = Int32.Parse(tmpstr);

      str = str.Substring(startIdx + 1);
      startIdx = str.IndexOf(';');
      tmpstr = str.Substring(0, startIdx);
      chinesetitlelen = Int32.Parse(tmpstr);
      str = str.Substring(startIdx + 1);
      titlelen = chinesetitlelen;
      item.AuctionUrl = str.Substring(0, titlelen);

      str = str.Substring(titlelen + 1);
      startIdx = str.IndexOf(';');
      tmpstr = str.Substring(0, startIdx);
      chinesetitlelen = Int32.Parse(tmpstr);
      str = str.Substring(startIdx + 1);
      titlelen = chinesetitlelen;
      item.pic = str.Substring(0, titlelen);

      str = str.Substring(titlelen + 1);
      startIdx = str.IndexOf(';');
      tmpstr = str.Substring(0, startIdx);
      item.thumbRID = Int32.Parse(tmpstr);
    }
    catch (Exception ex)
    {
      LogMgr.log(1, ex.StackTrace);
      LogMgr.log(0, "ex convert item");
      return null;
    }

    return item;
}

} // class Item

} // namespace com.norvalia.belrivia
