/*
 * Holds a trade number and a payment order id, which Json.NET maps to and from the JSON keys
 * tradeNo and payOrderId.
 */
using Newtonsoft.Json;

namespace SybeRo.com.norvalia.belrivia.DataObject
{
    public class RechargeOrderItem
    {
        //交易号
        [JsonProperty(PropertyName = "tradeNo")]
        public string m_tradeNo
        {
            get;
            set;
        }

        //支付订单号
        [JsonProperty(PropertyName = "payOrderId")]
        public string m_payOrderID
        {
            get;
            set;
        }
    }
}
