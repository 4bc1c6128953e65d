/*
 * Tax size categories, from None at 0 to Castle at 6.
 */
namespace ShroudDatabase
{
	public enum TaxCategory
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
