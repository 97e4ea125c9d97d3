/*
 * Parameter holder for removing an item from the followed list. It mirrors the add-follow
 * parameters: ItemId and IsvCode default to empty strings, and IsEqual returns false for any
 * argument.
 */
namespace com.norvalia.belrivia
{
    /// <summary>
    /// 取消关注
    /// </summary>
    public class DelAuctionAttentionParam : BaseParam
    {
        #region implemented abstract members of BaseParam

        public override void SetPrevKey()
        {

        }

        public override bool IsEqual(BaseParam _sp)
        {
            return false;
        }

        #endregion

        public DelAuctionAttentionParam()
        {

        }
        /// <summary>
        /// 取消关注的商品ID
        /// </summary>
        public string ItemId = "";
        /// <summary>
        /// 淘江湖用
        /// </summary>
        public string IsvCode = "";
    }
}
