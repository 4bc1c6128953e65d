/*
 * Online includes the Location bit, so Online is 0x3 and setting it also sets Location.
 */
namespace ShroudDatabase
{
	[System.Flags]
	public enum PresenceBlockingFlags
	{
		None = 0x0,
		Location = 0x1,
		Online = Location | 0x2,
	}
}
