/*
 * Creates a shopping-cart order through CartTradeOrderImp and keeps the resulting payment URL.
 * SetParams hands the order parameters to the interface object and returns this, so setup and
 * FetchData can be chained. The callback for event id 283 with RESULT_OK then copies AlipayUrl
 * into payURL.
 */
using System;
using com.norvalia.belrivia;
using com.norvalia.common;
using TMSDK.TmClient;
using com.norvalia.communication;
namespace DorviNix.ViewModels
{
   public class AuctionCreateOrderItemModel_List: ItemModelBase
    {
        private CartTradeOrderImp cartTradeOrderImp;
        /// <summary>
        /// Stays empty until a successful 283 callback; a failed one leaves any earlier value.
        /// </summary>
        public string payURL = "";
        public AuctionCreateOrderItemModel_List()
        {
            cartTradeOrderImp = new CartTradeOrderImp();
            SetImpPro(cartTradeOrderImp);
        }

        public AuctionCreateOrderItemModel_List SetParams(CartTradeOrderParam param)
        {
            cartTradeOrderImp.SetParams(param);
            return this;
        }

        public void FetchData()
        {
            cartTradeOrderImp.createOrder(null);
        }

        public override void RequestCallbackFunc(int eId, TbResultCode rId)
        {
            switch (eId)
            {
                case 283:

                    SetMethod("SHOPPINGCART_CREATEORDER_REQ");
                    if (rId.Equals(TbResultCode.RESULT_OK))
                    {
                        payURL = cartTradeOrderImp.CartTradeOrderItem.AlipayUrl;
                    }
                    break;
            }
        }

    }
}
