/*
 * Size categories for pricing a plot storage move, in the same order as TaxCategory.
 */
namespace ShroudDatabase
{
	public enum PriceToMovePlotStorageCategory
	{
		None,
		Row,
		Village,
		Town,
		City,
		Keep,
		Castle
	}
}
