/*
 * Internal contract holding an auction description, with two fetch methods that each take an
 * optional context.
 */
using com.norvalia.common;
namespace com.norvalia.belrivia
{
    using com.norvalia.common;
	internal interface ItemProvider : EventNotifier
	{
		AuctionDescriptionItem AuctionDescription { get; set; }

        com.norvalia.common.TbResultCode FetchAuctionDescription(object context = null);

        com.norvalia.common.TbResultCode FetchAuctionDescriptionMore(object context = null);
	}
}
