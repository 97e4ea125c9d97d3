/*
 * Represents one trade record read from JSON keys such as "adjust_fee", and as a UnitService also
 * sends follow-up requests for that trade. RemindSeller, FetchFullInfoData, GetConfirmGoodsUrl and
 * the two comment methods each fill a lazily created ApiRequest, keyed on Tid and, for some, the
 * login session id. Each method registers this object as observer and then sends the request.
 * Results come back through AsyncRequestCallback, which copies seller phone numbers or the
 * confirm-goods URL into this object and releases the observer for comment and reminder requests.
 * It then hands every result to the base class. Tid needs to be set before any of these calls.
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
//交易单元数据
//------------------------------------------
public class TradeItem : UnitService
{
	/// <summary>
	/// 返回的卖家所有电话-handson字段
	/// </summary>
	public const string FIELD_STR = "alipay_no, seller_mobile, seller_phone";

	/// <summary>
	/// Each ApiRequest field is created on first use and reused by later calls on the same
	/// TradeItem.
	/// </summary>
	ApiRequest m_ReminderReq;           //催发货请求
	public ApiRequest m_GetTradeFullInfoReq;
	ApiRequest m_GetConfirmGoodsUrlReq;
	/// <summary>
	/// Shared by both comment methods. AsyncRequestCallback removes this object as its observer for
	/// either comment request type.
	/// </summary>
	ApiRequest m_AddCommentReq;			//后台发起专用request句柄
	/// <summary>
	/// Last comment parameters used. AddAuctionComment falls back to them when called without
	/// parameters, and writes Tid into them.
	/// </summary>
	AddCommentParam m_CommentParam = null;
	AddCommentForMallParam m_CommentParamForMall;

	public TradeItem()
    {
		Reset();
    }
	/// <summary>
	/// Orders gets a new OrdersItem so that OrderList, which reads Orders.order, has an object to
	/// read. PicPath is reset through its setter.
	/// </summary>
	public void Reset()
	{
		AdjustFee = "";
		BuyerNick = "";
		BuyerObtainPointFee = "";
		BuyerRate = "";
		CodFee = "";
		CodStatus ="";
		ConsignTime = "";
		Created = "";
		DiscountFee = "";
		Modified = "";
		Num = "";
		NumIid = "";
		PayTime = "";
		Payment = "";
		PicPath = "";
		PointFee = "";
		PostFee = "";
		Price = "";
		RealPointFee = "";
		ReceivedPayment = "";
		ReceiverAddress = "";
		ReceiverCity = "";
		ReceiverDistrict = "";
		ReceiverMobile = "";
		ReceiverName = "";
		ReceiverPhone = "";
		ReceiverState = "";
		ReceiverZip = "";
		SellerNick = "";
		SellerMobile = "";
		SellerPhone = "";
		SellerRate = "";
		ShippingType = "";
		Sid = "";
		Status = "";
		Tid = "";
		Title = "";
		TotalFee = "";
		Type = "";
		CanRate = "";
		AlipayNo = "";
		Orders = new OrdersItem();
	}

	[JsonProperty(PropertyName = "adjust_fee")]
	public string AdjustFee
	{
		get;
		set;
	}

	[JsonProperty(PropertyName = "buyer_nick")]
	[JsonConverter(typeof(HtmlConverter))]
    public string BuyerNick
    {
		get;
		set;
    }

	[JsonProperty(PropertyName = "buyer_obtain_point_fee")]
	public string BuyerObtainPointFee
    {
		get;
		set;
    }

	[JsonProperty(PropertyName = "buyer_rate")]
	public string BuyerRate
    {
		get;
		set;
    }

	[JsonProperty(PropertyName = "can_rate")]
	public string CanRate
	{
		get;
		set;
	}

	[JsonProperty(PropertyName = "cod_fee")]
	public string CodFee
    {
		get;
		set;
    }

	[JsonProperty(PropertyName = "cod_status")]
	public string CodStatus
    {
		get;
		set;
    }

	[JsonProperty(PropertyName = "consign_time")]
	public string ConsignTime
	{
		get;
		set;
	}

	[JsonProperty(PropertyName = "created")]
	public string Created
	{
		get;
		set;
	}

	[JsonProperty(PropertyName = "discount_fee")]
	public string DiscountFee
	{
		get;
		set;
	}

	[JsonProperty(PropertyName = "modified")]
	public string Modified
    {
		get;
		set;
    }

	[JsonProperty(PropertyName = "num")]
	public string Num
	{
		get;
		set;
	}

	[JsonProperty(PropertyName = "num_iid")]
	public string NumIid
	{
		get;
		set;
	}

	[JsonProperty(PropertyName = "pay_time")]
	public string PayTime
	{
		get;
		set;
	}

	[JsonProperty(PropertyName = "payment")]
	public string Payment
	{
		get;
		set;
	}

	[JsonConverter(typeof(PixSizeSlashConverter))]
	[JsonProperty(PropertyName = "pic_path")]
	public string PicPath
	{
		// When the trade has no picture path of its own, the first order's PicPath is returned
		// instead. This relies on OrderList holding at least one entry whenever picPath is empty.
		get
		{
			if (picPath.Equals(""))
			{
				return OrderList[0].PicPath;
			}
			return picPath;
		}
		set
		{
			if (picPath != value)
			{
				picPath = value;
			}
		}
	}
	private string picPath = "";

	[JsonProperty(PropertyName = "point_fee")]
	public string PointFee
	{
		get;
		set;
	}

	[JsonProperty(PropertyName = "post_fee")]
	public string PostFee
	{
		get;
		set;
	}

	[JsonProperty(PropertyName = "price")]
	public string Price
	{
		get;
		set;
	}

	[JsonProperty(PropertyName = "real_point_fee")]
	public string RealPointFee
	{
		get;
		set;
	}

	[JsonProperty(PropertyName = "received_payment")]
	public string ReceivedPayment
	{
		get;
		set;
	}

	[JsonConverter(typeof(HtmlConverter))]
	[JsonProperty(PropertyName = "receiver_address")]
	public string ReceiverAddress
	{
		get;
		set;
	}

	[JsonProperty(PropertyName = "receiver_city")]
	public string ReceiverCity
	{
		get;
		set;
	}

	[JsonProperty(PropertyName = "receiver_district")]
	public string ReceiverDistrict
	{
		get;
		set;
	}

	[JsonProperty(PropertyName = "receiver_mobile")]
	public string ReceiverMobile
	{
		get;
		set;
	}

	[JsonProperty(PropertyName = "receiver_name")]
	[JsonConverter(typeof(HtmlConverter))]
	public string ReceiverName
	{
		get;
		set;
	}

	[JsonProperty(PropertyName = "receiver_phone")]
	public string ReceiverPhone
	{
		get;
		set;
	}

	[JsonProperty(PropertyName = "receiver_state")]
	public string ReceiverState
	{
		get;
		set;
	}

	[JsonProperty(PropertyName = "receiver_zip")]
	public string ReceiverZip
	{
		get;
		set;
	}

	[JsonProperty(PropertyName = "seller_nick")]
	[JsonConverter(typeof(HtmlConverter))]
	public string SellerNick
	{
		get;
		set;
	}

	[JsonProperty(PropertyName = "seller_mobile")]
	public string SellerMobile
	{
		get;
		set;
	}

	[JsonProperty(PropertyName = "seller_phone")]
	public string SellerPhone
	{
		get;
		set;
	}

	[JsonProperty(PropertyName = "seller_rate")]
	public string SellerRate
	{
		get;
		set;
	}

	[JsonProperty(PropertyName = "shipping_type")]
	public string ShippingType
	{
		get;
		set;
	}

	[JsonProperty(PropertyName = "sid")]
	public string Sid
	{
		get;
		set;
	}

	[JsonProperty(PropertyName = "status")]
	public string Status
	{
		get;
		set;
	}

	[JsonProperty(PropertyName = "tid")]
	public string Tid
	{
		get;
		set;
	}

	[JsonProperty(PropertyName = "title")]
	[JsonConverter(typeof(HtmlConverter))]
	public string Title
	{
		get;
		set;
	}

	[JsonProperty(PropertyName = "total_fee")]
	public string TotalFee
	{
		get;
		set;
	}

	[JsonProperty(PropertyName = "type")]
	public string Type
	{
		get;
		set;
	}

	[JsonProperty(PropertyName = "alipay_no")]
	public string AlipayNo
	{
		get;
		set;
	}
	[JsonProperty(PropertyName = "orders")]
	public OrdersItem Orders
	{
		get;
		set;
	}

	/// <summary>
	/// Passes through to Orders.order. The setter writes only when a different list is given, and
	/// both directions need Orders to be non-null, which Reset ensures.
	/// </summary>
	public List<OrderItem> OrderList
	{
		get
		{
			return Orders.order;
		}
		set
		{
			if (Orders.order != value)
			{
				Orders.order = value;
			}
		}
	}

	/// <summary>
	/// Filled by AsyncRequestCallback after a successful GetConfirmGoodsUrl; it stays empty until
	/// then.
	/// </summary>
	public string ConfirmGoodsUrl = "";
	/// <summary>
	/// Builds the order-detail page address on each call from LoginImp.GetSID and from Tid as
	/// pay_order_id, so it reflects the current session.
	/// </summary>
	public string GetTradeDetailUrl()
	{
		return "http://wap.norvalia.com/trade/order/order_detail.htm?sid=" + LoginImp.GetSID() + "&pay_order_id=" + Tid;
	}

	//请求催发货
	public TbResultCode RemindSeller(Object context = null)
	{
		// The reminder is sent only while Status equals the name of
		// TradeStatus.WAIT_SELLER_SEND_GOODS. Any other status returns tbReturnParamerInvalid and
		// sends nothing.
		if (!Status.Equals(TradesRecordDo.TradeStatus.WAIT_SELLER_SEND_GOODS.ToString()))
		{
			return TbResultCode.tbReturnParamerInvalid;
		}
		if (m_ReminderReq == null)
			m_ReminderReq = new ApiRequest(new RemindSellerConnHelper());
		// Registered on every call and removed in AsyncRequestCallback when the remindSeller
		// result arrives.
		m_ReminderReq.registerObserver(this);
		m_ReminderReq.setMtopApiParams("sid", LoginImp.GetSID());
		m_ReminderReq.setMtopApiParams("orderId", Tid);
		m_ReminderReq.SendApiRequest(context);
		// tbReturnOk here means the request was sent, not that the reminder succeeded.
		return TbResultCode.tbReturnOk;
	}

	public TbResultCode FetchFullInfoData(Object context = null)
	{
		// The request asks for the FIELD_STR fields of this Tid. The callback copies only
		// SellerMobile and SellerPhone from the returned TradeItem.
		if (m_GetTradeFullInfoReq == null)
			m_GetTradeFullInfoReq = new ApiRequest(new GetTradeFullInfoConnHelper());
		//添加层叠过滤字段
		m_GetTradeFullInfoReq.setParam("fields", FIELD_STR);
		m_GetTradeFullInfoReq.setParam("tid", Tid);
		m_GetTradeFullInfoReq.registerObserver(this);
		m_GetTradeFullInfoReq.SendApiRequest(context);
		return TbResultCode.tbReturnOk;
	}

	public TbResultCode GetConfirmGoodsUrl(Object context = null)
	{
		if (m_GetConfirmGoodsUrlReq == null)
			m_GetConfirmGoodsUrlReq = new ApiRequest(new GetConfirmGoodsUrlConnHelper());
		// The confirmation URL arrives in AsyncRequestCallback, which stores it in ConfirmGoodsUrl
		// with a tclient query parameter appended.
		m_GetConfirmGoodsUrlReq.setMtopApiParams("payOrderId", Tid);
		m_GetConfirmGoodsUrlReq.setMtopApiParams("sid", LoginImp.GetSID());
		m_GetConfirmGoodsUrlReq.registerObserver(this);
		m_GetConfirmGoodsUrlReq.SendApiRequest(context);
		return TbResultCode.tbReturnOk;
	}

	public void SetAddCommentParam(AddCommentParam param)
	{
		m_CommentParam = param;
	}

	public AddCommentParam GetAddCommentParam()
	{
		return m_CommentParam;
	}

	/// <summary>
	/// A non-null CommentParam replaces the stored parameters, and a null one falls back to them.
	/// If neither exists, the method returns tbReturnParamerInvalid without sending.
	/// </summary>
	public TbResultCode AddAuctionComment(AddCommentParam CommentParam=null, Object context = null)
	{
		if (CommentParam == null)
		{
			if (m_CommentParam == null)
			{
				return TbResultCode.tbReturnParamerInvalid;
			}
		}
		else
		{
			m_CommentParam = CommentParam;
		}
		if (m_AddCommentReq == null)
		{
			m_AddCommentReq = new ApiRequest(new AddCommentConnHelper());
		}
		// Tid is written into the parameter object itself, so the caller's AddCommentParam is
		// changed as well.
		m_CommentParam.tid = Tid;
		m_AddCommentReq.setParam("tid", m_CommentParam.tid);
		m_AddCommentReq.setParam("oid", m_CommentParam.oid);
		m_AddCommentReq.setParam("result", m_CommentParam.result.ToString());
		m_AddCommentReq.setParam("role", "buyer");
		// content is removed before it may be set again, so that text from an earlier comment on
		// the reused request is not sent with one that has none.
		m_AddCommentReq.removeParam("content");
		if (!Tools.IsNullOrEmpty(m_CommentParam.Content))
		{
			m_AddCommentReq.setParam("content", m_CommentParam.Content);
		}
		// The anony value is lower-cased, so a value whose text is "True" is sent as "true".
		m_AddCommentReq.setParam("anony", m_CommentParam.anony.ToString().ToLower());
		m_AddCommentReq.registerObserver(this);
		m_AddCommentReq.SendApiRequest(context);
		return TbResultCode.tbReturnOk;
	}

    public void SetAddCommentForMallParam(AddCommentForMallParam param)
    {
        m_CommentParamForMall=param;
    }

    public AddCommentForMallParam GetAddCommentForMallParam()
    {
        return m_CommentParamForMall;
    }

    /// <summary>
    /// Uses the same parameter fallback as AddAuctionComment. It sends orderId taken from Tid, the
    /// three scores, the getArrString text and the session id.
    /// </summary>
    public TbResultCode AddAuctionCommentForMall(AddCommentForMallParam CommentParam = null, Object context = null)
    {
        if (CommentParam == null)
        {
            if (m_CommentParamForMall == null)
            {
                return TbResultCode.tbReturnParamerInvalid;
            }
        }
        else
        {
            m_CommentParamForMall=CommentParam;
        }
        if (m_AddCommentReq == null)
        {
            m_AddCommentReq = new ApiRequest(new AddCommentForMallConnHelper());
        }
        m_CommentParamForMall.orderId=this.Tid;
        m_AddCommentReq.setMtopApiParams("orderId", m_CommentParamForMall.orderId);
        m_AddCommentReq.setMtopApiParams("serviceQualityScore", m_CommentParamForMall.serviceQualityScore);
        m_AddCommentReq.setMtopApiParams("saleConsignmentScore", m_CommentParamForMall.saleConsignmentScore);
        m_AddCommentReq.setMtopApiParams("logisticsServiceScore", m_CommentParamForMall.logisticsServiceScore);
        m_AddCommentReq.setMtopApiParams("arr", m_CommentParamForMall.getArrString());
        m_AddCommentReq.setMtopApiParams("sid", LoginImp.GetSID());
        m_AddCommentReq.registerObserver(this);
        m_AddCommentReq.SendApiRequest(context);
        return TbResultCode.tbReturnOk;
    }

	/// <summary>
	/// Each case acts only on its own request type. base.AsyncRequestCallback runs afterwards for
	/// every type, including types not listed here, so the base class sees every result.
	/// </summary>
	public override void AsyncRequestCallback(int reqType, TbResultCode resultInt,
	String description, Object context, Dictionary<string, object> auctionResult)
	{
		switch(reqType)
		{
			case (int)BusinessServiceRequestType.addAuctionComment:
            case (int)BusinessServiceRequestType.addAuctionCommentForMall:
				// Releases this object as observer of the shared comment request, whichever
				// comment type finished.
				if (m_AddCommentReq != null)
				{
					m_AddCommentReq.removeObserver(this);	/// 释放本次订制连接所占用的资源 留意相关生命周期
				}
				break;
			case (int)BusinessServiceRequestType.getTradeFullInfo:
				//全链路获取联系方式
				if (resultInt == TbResultCode.tbReturnOk)
				{
					// Only the two seller numbers are copied; the other fields of the fetched
					// TradeItem are dropped. A failed result or a resultData that is not a
					// TradeItem leaves them unchanged.
					TradeItem tmpTradeItem = auctionResult["resultData"] as TradeItem;
					if (tmpTradeItem != null)
					{
						SellerMobile = tmpTradeItem.SellerMobile;
						SellerPhone = tmpTradeItem.SellerPhone;
					}
				}
				break;
			case (int)BusinessServiceRequestType.getConfirmGoodsUrl:
				if (resultInt == TbResultCode.tbReturnOk)
				{
					// A failed result, or a resultData that is not a string, leaves
					// ConfirmGoodsUrl as it was.
					String responseStr = auctionResult["resultData"] as string;
					if (responseStr != null)
					{
						ConfirmGoodsUrl = responseStr + "&tclient=wp7";
					}
				}
				break;
			case (int)BusinessServiceRequestType.remindSeller:
				if (m_ReminderReq != null)
				{
					m_ReminderReq.removeObserver(this);	/// 释放本次订制连接所占用的资源 留意相关生命周期
				}
				break;
		}
		base.AsyncRequestCallback(reqType, resultInt, description, context, auctionResult);
	}
}
}
