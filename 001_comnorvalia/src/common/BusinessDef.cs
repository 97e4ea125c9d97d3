namespace com.norvalia.common
{
/// <summary>
/// Each array is {server error code, user message}, and the plain strings name the group.
/// CART_ITEM_QUANTITY_LACK appears twice, with a different message for adding to the cart and for
/// updating the count.
/// </summary>
public class BusinessDef
{
  public static string AddItemToCartError = "AddItemToCartError";
  public static string[] AddItemToCartError_MaxNum = new string[] { "MEMBER_CART_ITEM_OVER_MAX_NUM", "加入购物车失败，购物车已满！" };
  public static string[] AddItemToCartError_BBuyer = new string[] { "CART_B_SELLER_CANNOT_BUY", "加入购物车失败，不支持商城买家！" };
  public static string[] AddItemToCartError_BuySelf = new string[] { "CART_SELLER_CANNOT_BUY_SELF", "加入购物车失败，无法购买自己的宝贝!" };
  public static string[] AddItemToCartError_QuantityLack = new string[] { "CART_ITEM_QUANTITY_LACK", "加入购物车失败，库存不足!" };

  public static string AlreadyCollection = "ALREADY_COLLECTION";
  public static string[] AlreadyCollection_AC = new string[] { "ALREADY_COLLECTION", "该宝贝已收藏，请不要重复收藏!" };

  public static string UpdateCartCountError = "UpdateCartCountError";
  public static string[] UpdateCartCountError_QuantityLack = new string[] { "CART_ITEM_QUANTITY_LACK", "更新数量失败，库存不足！" };
}

}
