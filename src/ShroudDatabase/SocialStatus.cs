/*
 * Social flags; Block is 0x4, so 0x2 is unassigned, and Friend | Block is 0x5.
 */
namespace ShroudDatabase
{
	[System.Flags]
	public enum SocialStatus
	{
		None = 0x0,
		Friend = 0x1,
		Block = 0x4
	}
}
