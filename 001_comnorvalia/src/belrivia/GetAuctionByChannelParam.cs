/*
 * Carries a channel code for fetching an item list by channel. ChannelCode starts empty,
 * SetPrevKey does nothing, and IsEqual returns false for any argument.
 */
namespace com.norvalia.belrivia
{
    /// <summary>
    /// 根据频道码获取宝贝列表
    /// </summary>
    public class GetAuctionByChannelParam : BaseParam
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

        public GetAuctionByChannelParam()
        {

        }
        /// <summary>
        /// 频道码
        /// </summary>
        public string ChannelCode = "";
    }
}
