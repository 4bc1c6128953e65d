/*
 * Bit flags for party rights; Leader combines all three as 0x7.
 */
namespace ShroudDatabase
{
	[System.Flags]
	public enum PartyMemberPermissions
	{
		None = 0x0,
		Invite = 0x1,
		KickMember = 0x2,
		SetPermissions = 0x4,

		Leader = Invite | KickMember | SetPermissions
	}
}
