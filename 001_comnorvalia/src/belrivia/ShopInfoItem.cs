/*
 * Holds one shop's details as deserialized from JSON. Attributes map some properties to other JSON
 * names, such as "id" and "wapIcon", and route some text and number fields through custom
 * converters. The constructor calls Reset, which gives every property an empty or default value.
 * Properties absent from the JSON keep those defaults, so IconUrl falls back to the no-picture
 * path. A nested class holds the shop's rating scores.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using com.norvalia.communication;

namespace com.norvalia.belrivia
{
    /// <summary>
    /// 店铺信息
    /// </summary>
    public class ShopInfoItem
    {
        public ShopInfoItem()
        {
            this.Reset();
        }

        /// <summary>
        /// Can also be called to reuse an instance. ShopDSRScore becomes null rather than an empty
        /// score object, so readers must check it before use.
        /// </summary>
        public void Reset()
        {
            ShopId = "";
            Title = "";
            IsMall = false;

            Nick = "";
            // The no-picture path stays in place until the JSON supplies "wapIcon".
            IconUrl = common.LocalUrlConfig.NoPicPath;
            // In JSON this arrives as a number, which Num2EnumConverter maps to the enum; None is
            // the default when it is absent.
            RankType = RankType.None;
            RankNum = 0;
            Prov = "";
            City = "";
            Phone = "";
            PhoneExt = "";
            CollectorCount = 0;
            ShopDSRScore = null;

        }
        /// <summary>
        /// 店铺ID
        /// </summary>
        [JsonProperty( PropertyName = "id" )]
        public string ShopId { get; set; }
        /// <summary>
        /// 店铺名称
        /// </summary>
        [JsonConverter( typeof( HtmlConverter ) )]
        public string Title { get; set; }
        /// <summary>
        /// 是否天猫店铺
        /// </summary>
        public bool IsMall { get; set; }

        // 卖家昵称
        [JsonConverter( typeof( HtmlConverter ) )]
        public string Nick { get; set; }
        /// <summary>
        /// 店铺图标
        /// </summary>
        [JsonProperty( PropertyName = "wapIcon" )]
        public string IconUrl { get; set; }
        /// <summary>
        /// 店铺星级级别
        /// </summary>
        [JsonConverter( typeof( Num2EnumConverter<RankType> ) )]
        public RankType RankType { get; set; }
        /// <summary>
        /// 店铺等级
        /// </summary>
        public int RankNum { get; set; }
        /// <summary>
        /// 所在省份
        /// </summary>
        public string Prov { get; set; }
        /// <summary>
        /// 所在城市
        /// </summary>
        public string City { get; set; }
        /// <summary>
        /// 电话
        /// </summary>
        public string Phone { get; set; }
        /// <summary>
        /// 分机号
        /// </summary>
        public string PhoneExt { get; set; }
        /// <summary>
        /// 该店铺收藏人数
        /// </summary>
        public long CollectorCount { get; set; }
        /// <summary>
        /// 店铺信誉评分
        /// </summary>
        public ShopDSRScoreInfo ShopDSRScore { get; set; }


        /// <summary>
        /// The three ratio properties read from the short JSON names "mg", "sg" and "cg". The score
        /// properties and SellerGoodPercent use their own names. SellerGoodPercent is a string, not
        /// a number.
        /// </summary>
        public class ShopDSRScoreInfo
        {
            /// <summary>
            /// 描述相符分数
            /// </summary>
            public float MerchandisScore { get; set; }

            /// <summary>
            /// 描述评分和行业的持平比较
            /// </summary>
            [JsonProperty( PropertyName = "mg" )]
            public float MerchandisRatio { get; set; }

            /// <summary>
            /// 服务态度分数
            /// </summary>
            public float ServiceScore { get; set; }

            /// <summary>
            /// 服务态度评分和行业的持平比较
            /// </summary>
            [JsonProperty( PropertyName = "sg" )]
            public float ServiceRatio { get; set; }

            /// <summary>
            /// 发货速度分数
            /// </summary>
            public float ConsignmentScore { get; set; }

            /// <summary>
            /// 发货速度评分和行业的持平比较
            /// </summary>
            [JsonProperty( PropertyName = "cg" )]
            public float ConsignmentRatio { get; set; }

            /// <summary>
            /// 好评率
            /// </summary>
            [JsonConverter( typeof( HtmlConverter ) )]
            public string SellerGoodPercent { get; set; }
        }
    }
}
