/*
 * Kinds of guild interaction, with None as the zero default.
 */
namespace ShroudDatabase
{
	public enum GuildInteractionType
	{
		None,
		SetPermissions,
		KickFromGuild,
		InviteToGuild,
		CancelInvite,
		AcceptedInvite,
		DeclinedInvite,
		LeaveGuild,
		CreateGuild,
	}
}
