/*
 * Cause of a ransom: Kill is 0, Theft is 1.
 */
namespace ShroudDatabase
{
	public enum RansomType
	{
		Kill,
		Theft
	}
}
