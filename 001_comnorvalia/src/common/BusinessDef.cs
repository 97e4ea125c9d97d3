/*
 * Collects shared constants: cart and collection error codes paired with the messages shown to the
 * user, and request type numbers taken from BusinessRequestType.
 */
namespace com.norvalia.common
{
public class BusinessDef
{
  public static string AddItemToCartError = "AddItemToCartError";
  /// <summary>
  /// Each pair holds the server error code at index 0 and a Chinese user message at index 1; this
  /// one reports a full cart.
  /// </summary>
  public static string[] AddItemToCartError_MaxNum = new string[] { "MEMBER_CART_ITEM_OVER_MAX_NUM", "加入购物车失败，购物车已满！" };
  public static string[] AddItemToCartError_BBuyer = new string[] { "CART_B_SELLER_CANNOT_BUY", "加入购物车失败，不支持商城买家！" };
  public static string[] AddItemToCartError_BuySelf = new string[] { "CART_SELLER_CANNOT_BUY_SELF", "加入购物车失败，无法购买自己的宝贝!" };
  public static string[] AddItemToCartError_QuantityLack = new string[] { "CART_ITEM_QUANTITY_LACK", "加入购物车失败，库存不足!" };

  /// <summary>
  /// Equals the code at index 0 of AlreadyCollection_AC, whose message asks not to collect the item
  /// twice.
  /// </summary>
  public static string AlreadyCollection = "ALREADY_COLLECTION";
  public static string[] AlreadyCollection_AC = new string[] { "ALREADY_COLLECTION", "该宝贝已收藏，请不要重复收藏!" };

  public static string UpdateCartCountError = "UpdateCartCountError";
  /// <summary>
  /// Shares the code CART_ITEM_QUANTITY_LACK with AddItemToCartError_QuantityLack but its message
  /// speaks of a failed quantity update, so the code alone does not tell which message fits.
  /// </summary>
  public static string[] UpdateCartCountError_QuantityLack = new string[] { "CART_ITEM_QUANTITY_LACK", "更新数量失败，库存不足！" };

  // Request types, numbered as their BusinessRequestType rows.
  public const int RT_GetTmsUrl = communication.BusinessRequestType.GET_URL_CONFIG_REQ;
  /// <summary>
  /// Being const, these values are copied into calling code at compile time.
  /// </summary>
  public const int RT_CloudSync = communication.BusinessRequestType.CHECK_UPGRADE_REQ;
  public const int RT_FETCH_CURRENT_TRADEFULLINFO = communication.BusinessRequestType.GET_TRADEFULLINFO_REQ;
  public const int RT_GET_CONFIRMGOODSURL = communication.BusinessRequestType.GET_CONFIRMGOODSURL_REQ;
  public const int RT_FETCH_LOGISTICDETAIL = communication.BusinessRequestType.GET_LOGISTICSDETAIL_REQ;
  public const int RT_FeedBack = communication.BusinessRequestType.USERFEEDBACK_REQ;
  public const int RT_GetMainPageCat = communication.BusinessRequestType.GET_MAINCATEGORY_REQ;
  public const int RT_AddItemToCart = communication.BusinessRequestType.ADD_AUCTION_CART_REQ;
  public const int RT_DelItemFromCart = communication.BusinessRequestType.DEL_AUCTION_CART_REQ;
  public const int RT_UpdateCartCount = communication.BusinessRequestType.UPDATE_AUCTIONCOUNT_CART_REQ;
  public const int RT_FavCartItem = communication.BusinessRequestType.ADDFAV_AUCTION_CART_REQ;

  /// <summary>
  /// Passed to SendApiRequest as its retry count.
  /// </summary>
  public const int TIMEOUT_GENERAL = 2;
}

}
