/*
 * Font for a custom book: Default is 0, Runic is 1.
 */
namespace ShroudDatabase
{
	public enum BookFont
	{
		Default,
		Runic
	};
}
