/*
 * Holds the options for loading an item's comments: a result filter, whether entries with text are
 * wanted, the sort order, the item id and the page size. Paging history is not kept, because
 * SetPrevKey does nothing. IsEqual reports false for every argument, including the same instance.
 */
using com.norvalia.communication;
using com.norvalia.common;

namespace com.norvalia.belrivia
{
    public class AuctionCommentParam : BaseParam
    {
        public enum HasRateContentType
        {
            None = -1,
            NoContent = 0,
            HasContent = 1,
        }

        public enum RateOrderType
        {
            None = 0,
            sort_weight = 1,
            feedbackdate = 2,
            vote_useful = 3,
            rater_star = 4,
        }

        public AddCommentParam.CommentResult RateType = AddCommentParam.CommentResult.None;
        public HasRateContentType HasRateContent = HasRateContentType.None;
        public RateOrderType OrderType = RateOrderType.feedbackdate;
        public string itemNumId = "";
        public int PageSize = BusinessConfigRes.PageSize;

        public AuctionCommentParam()
            : base()
        {
        }

        public override void SetPrevKey()
        {
            return;
        }

        public override bool IsEqual(BaseParam _sp)
        {
            return false;
        }
    }
}
