/*
 * Holds one comment row for a paged list: the comment text, the author's nick and the creation
 * time as plain strings, with the row index passed through to the base list item.
 */
using LanroVik.ViewModels;

namespace DorviNix.ViewModels
{
    public class AuctionCommentItemData : TBPageListItemData
    {
        /// <summary>
        /// 评论内容
        /// </summary>
        public string CommentContent { get; set; }

        /// <summary>
        /// 评论人昵称
        /// </summary>
        public string Nick { get; set; }

        /// <summary>
        /// 评论日期
        /// </summary>
        public string CreateTime { get; set; }


        public AuctionCommentItemData(int index) : base(index) { }
    }
}
