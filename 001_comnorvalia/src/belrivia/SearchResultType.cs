namespace com.norvalia.belrivia
{
    /// <summary>
    /// 搜索结果的数据类型
    /// </summary>
    public class SearchResultType
    {
        /// <summary>
        /// 无效
        /// </summary>
        public const int SRT_INVALID   = -1;
        /// <summary>
        /// 不确定
        /// </summary>
        public const int SRT_NONE = 0;
        /// <summary>
        /// 宝贝搜索
        /// </summary>
        public const int SRT_ITEMLIST = 1;
        /// <summary>
        /// 商品搜索
        /// </summary>
        public const int SRT_PRODUCTLIST = 2;
        /// <summary>
        /// 热销
        /// </summary>
        public const int SRT_POPULAR = 4;
        /// <summary>
        /// 信用
        /// </summary>
        public const int SRT_CREDIT = 5;
        /// <summary>
        /// 价格（局部）
        /// </summary>
        public const int SRT_PRICE = 6;
        /// <summary>
        /// 销量(局部)
        /// </summary>
        public const int SRT_SOLD = 7;
    }
}
