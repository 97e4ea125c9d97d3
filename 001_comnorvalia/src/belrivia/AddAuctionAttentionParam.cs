/*
 * Parameter holder for adding an item to the followed list. ItemId and IsvCode start as empty
 * strings, SetPrevKey does nothing, and IsEqual returns false for any argument.
 */
namespace com.norvalia.belrivia
{
    public class AddAuctionAttentionParam : BaseParam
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

        public AddAuctionAttentionParam()
        {

        }
        /// <summary>
        /// 添加关注的商品ID
        /// </summary>
        public string ItemId = "";
        /// <summary>
        /// 淘江湖用
        /// </summary>
        public string IsvCode = "";
    }
}
