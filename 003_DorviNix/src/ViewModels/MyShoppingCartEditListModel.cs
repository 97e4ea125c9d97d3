/*
 * Wraps the cart business object for the cart edit screen. DeleteShoppingCart and
 * UpdateShoppingCart forward their parameters to it, and RequestCallbackFunc handles the two
 * matching responses. Each response is tagged DEL_SHOPPINGCART or UPDATE_SHOPPINGCART whatever its
 * result. A successful response shows a toast and sets the public flag for that operation.
 */
using com.norvalia.belrivia;
using LanroVik.ViewModels;
using com.norvalia.common;
using com.norvalia.communication;

namespace DorviNix.ViewModels
{
    /// <summary>
    /// 购物车编辑列表Model类
    /// </summary>
    public class MyShoppingCartEditListModel : ItemModelBase 
    {
        private com.norvalia.belrivia.CartBusiness cartBusiniess;

        /// <summary>
        /// Both flags are set to true on success and never reset here, so once true they stay true
        /// for this instance.
        /// </summary>
        public bool isDelSuccess = false;
        public bool isUpdateSuccess = false;

        public MyShoppingCartEditListModel()
        {
            if (null == cartBusiniess) {
                cartBusiniess = new com.norvalia.belrivia.CartBusiness();
            }
            SetImpPro(cartBusiniess);
        }

        /// <summary>
        /// Takes no parameters and returns this unchanged, for chaining.
        /// </summary>
        public MyShoppingCartEditListModel SetParams()
        {
            return this;
        }

        /// <summary>
        /// 删除购物车
        /// </summary>
        /// <param name="param"></param>
        public void DeleteShoppingCart(DelCartParam param)
        {
            // Passes null as the second argument.
            cartBusiniess.DelAuctionCart(param, null);
        }

        /// <summary>
        /// 更新购物车
        /// </summary>
        /// <param name="param"></param>
        public void UpdateShoppingCart(UpdateCartCountParam param) {

            cartBusiniess.UpdateAuctionCountCart(param, null);
        }

        public override void RequestCallbackFunc(int eId, TbResultCode rId)
        {
            switch (eId)
            {
                case BusinessRequestType.DEL_AUCTION_CART_REQ: {//删除购物车宝贝
                        SetMethod("DEL_SHOPPINGCART");
                        if (rId == TbResultCode.RESULT_SUCCESS) {
                            TMMesssageToast.Show("宝贝删除成功！");
                            isDelSuccess = true;
                        }
                    }
                    break;
                case BusinessRequestType.UPDATE_AUCTIONCOUNT_CART_REQ: {//更新购物车宝贝
                        SetMethod("UPDATE_SHOPPINGCART");
                        if (rId == TbResultCode.RESULT_SUCCESS)
                        {
                            TMMesssageToast.Show("宝贝更新成功！");
                            isUpdateSuccess = true;

                        }
                    }
                    break;
            }
        }
    }
}
