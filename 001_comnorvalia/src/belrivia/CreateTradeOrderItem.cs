/*
 * Holds the outcome of creating a trade order: the order and buyer ids, a secured-trade flag and
 * the next-step URL. Reset, run by the constructor, empties every string and clears the flag.
 */
namespace com.norvalia.belrivia
{
    public class CreateTradeOrderItem 
    {
        public CreateTradeOrderItem() 
        {
            Reset();
        }

        public void Reset() {
            AlipayOrderId = "";
            BizOrderId = "";
            BuyerNumId = "";
            SecrityPay = false;
            NextUrl = "";
        }

        public string AlipayOrderId { get; set; } //支付宝的交易号

        public string BizOrderId { get; set; } //淘宝的交易订单号

        public string BuyerNumId { get; set; } //买家Id

        public bool SecrityPay { get; set; } //是否担保交易

        public string NextUrl { get; set; } //下一步操作跳转url

    }
}
