/*
 * Combinable item bit flags, such as NoValue | NoTrade = 0x5.
 */
namespace ShroudDatabase
{
	[System.Flags]
	public enum ItemFlags
	{
		None = 0x0,
		NoValue = 0x1,
		WebReward = 0x2,
		NoTrade = 0x4
	}
}
