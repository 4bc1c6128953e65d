/*
 * Bit flags for guild rights; Officer is 0x1|0x2|0x10 = 0x13, and Leader sets all six bits, 0x3F.
 */
namespace ShroudDatabase
{
	[System.Flags]
	public enum GuildUserPermissions
	{
		None = 0x0,
		Invite = 0x1,
		KickMember = 0x2,
		KickOfficer = 0x4,
		SetPermissions = 0x8,
		SetDescription = 0x10,
		InitiateWar = 0x20,

		Officer = Invite | KickMember | SetDescription,
		Leader = Invite | KickMember | KickOfficer | SetPermissions | SetDescription | InitiateWar
	}
}
