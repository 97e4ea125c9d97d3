/*
 * Carries an item id and an image width for a detail-image request. Width starts at 640, the
 * larger of the two constants, and Init puts both fields back to their defaults.
 */
using com.norvalia.common;

namespace com.norvalia.belrivia
{
    public class AuctionDetailImageParam : BaseParam
    {
        private const int DETAIL_IMAGE_WIDTH_S = 480;
        private const int DETAIL_IMAGE_WIDTH_B = 640;

        public long itemid = 0;
        public int width = DETAIL_IMAGE_WIDTH_B;

        public AuctionDetailImageParam()
        {
            width = DETAIL_IMAGE_WIDTH_B;
        }

        public void Init()
        {
            itemid = 0;
            width = DETAIL_IMAGE_WIDTH_B;
        }

        public override void SetPrevKey()
        {
        }

        /// <summary>
        /// Returns false for any argument, so no two instances ever compare as equal.
        /// </summary>
        public override bool IsEqual(BaseParam _sp)
        {
            return false;
        }
    }
}
