/*
 * Parameter object carrying an item number ID for item-detail requests. SetPrevKey does nothing
 * and IsEqual always returns false, so no two instances compare equal.
 */
using com.norvalia.belrivia;

namespace com.norvalia.communication
{
    public class AuctionDetailParam : BaseParam
    {
        public string ItemNumId = "";
        public override void SetPrevKey()
        {

        }
        public override bool IsEqual(BaseParam _sp)
        {
            return false;
        }
    }
}
