/*
 * Gives the request rows used by the address, trade, advertisement, statistic and remote-page
 * calls an enum name. Each member takes the number of its BusinessRequestType row, so a reply's
 * request type can be matched against it.
 */
using com.norvalia.communication;

namespace com.norvalia.belrivia
{
    /// <summary>
    /// 请求类型：取BusinessRequestType中对应一行的编号
    /// </summary>
    public enum RequestType
    {
        NEWPIE_STATISTIC = BusinessRequestType.STATISTIC_REQ,
        NEWPIE_ADVERTISEMENTLIST = BusinessRequestType.ADVERTISE_DETAILLIST,
        NEWPIE_TRADE_GETALLPROMOTION = BusinessRequestType.GET_PROMOTION_REQ,
        NEWPIE_TRADE_GET_CONFIRMGOODURL = BusinessRequestType.GET_CONFIRMGOODSURL_REQ,
        NEWPIE_TRADE_GET_SELLERDELIVER = BusinessRequestType.ITEM_BUY_DELIVERINFO_REQ,
        GET_ADDRESSLIST = BusinessRequestType.GET_ADDRESSLIST_REQ,
        CREATE_ADDRESS = BusinessRequestType.CREATE_ADDRESS_REQ,
        DELETE_ADDRESS = BusinessRequestType.DEL_ADDRESS_REQ,
        EDIT_ADDRESS = BusinessRequestType.EDIT_ADDRESS_REQ,
        SET_DEFAULT_ADDRESS = BusinessRequestType.SETDEFAULT_ADDRESS_REQ,
        /// <summary>
        /// These four NEWPIE_SETTING names repeat the numbers of the four address members above.
        /// Either name matches the same reply, and one switch cannot list both as case labels.
        /// </summary>
        NEWPIE_SETTING_ADDDELIVERADDRESS = BusinessRequestType.CREATE_ADDRESS_REQ,
        NEWPIE_SETTING_DELETEDELIVERADDRESS = BusinessRequestType.DEL_ADDRESS_REQ,
        NEWPIE_SETTING_EDITDELIVERADDRESS = BusinessRequestType.EDIT_ADDRESS_REQ,
        NEWPIE_SETTING_EDITDELIVERDEFAULT = BusinessRequestType.SETDEFAULT_ADDRESS_REQ,
        TMS_GET_PAGE = BusinessRequestType.GET_REMOTEPAGE_REQ,
        NEWPIE_TRADE_CONFIRMPAYMENT_CART = BusinessRequestType.CREATE_CART_ORDER_REQ,
    }
}
