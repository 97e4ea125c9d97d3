/*
 * Parameters for fetching a curated list: the item, channel or other source code to query, plus
 * content, a channel-list JSON string and a material user nick. SrcCode says which kind of code is
 * supplied and SrcType which kind of list is wanted. Both enums start at None (-1), and every
 * string field starts empty. IsEqual returns false for any argument.
 */
namespace com.norvalia.belrivia
{
    /// <summary>
    /// 获取精选页中参数对应精选列表数据
    /// </summary>
    public class SelfdomParam : BaseParam
    {
        public SelfdomParam()
        {
        }

        #region implemented abstract members of BaseParam

        public override void SetPrevKey()
        {
        }

        public override bool IsEqual(BaseParam _sp)
        {
            return false;
        }

        #endregion

        /// <summary>
        /// Values 1 to 5 in the two enums pair up by number, for example ChannelCode with
        /// ChannelList and UserChannel with CustomChannel.
        /// </summary>
        public enum SrcCodeType
        {
            None = -1,
            ChannelCode = 1,//  ## code类型
            UserId = 2,   //   ## 用户Id
            IsvCode = 3,   //   ## ISV code类型
            Null = 4,
            UserChannel = 5   //##自定义频道
        }

        public enum SourceType
        {
            None = -1,
            ChannelList = 1, //## 频道精选
            UserAttention = 2, //## 我的关注
            IsvList = 3, //## 淘江湖专用
            Null = 4,
            CustomChannel = 5   //##自定义频道
        }

        public string ItemId = "";
        public string ChannelCode = "";
        /// <summary>
        /// 淘江湖用
        /// </summary>
        public string IsvCode = "";
        public string Content = "";
        /// <summary>
        /// 频道列表
        /// </summary>
        public string ChannelJson = "";
        public SrcCodeType SrcCode = SrcCodeType.None;
        public SourceType SrcType = SourceType.None;
        public string materialUserNick = "";
    }
}
