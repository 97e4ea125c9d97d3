/*
 * Rank levels from None through Star, Diamond and Cap to Crown.
 */
namespace com.norvalia.belrivia
{
	public enum RankType
	{
		None,
		Star,
		Diamond,
		Cap,
		Crown
	}
}
