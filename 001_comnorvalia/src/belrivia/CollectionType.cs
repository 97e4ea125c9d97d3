/*
 * Distinguishes collection kinds, auction or shop, with -1 marking an invalid value.
 */
namespace com.norvalia.belrivia
{
	public enum CollectionType
	{
		CT_INVALID = -1,
		CT_AUCTION,
		CT_SHOP
	}
}
