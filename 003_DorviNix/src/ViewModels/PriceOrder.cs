/*
 * Price sort order: unknown, ascending or descending. UnKown is the zero default.
 */
namespace DorviNix.ViewModels
{
    public enum PriceOrder
    {
        UnKown,
        ASC,
        DESC,
    }
}
