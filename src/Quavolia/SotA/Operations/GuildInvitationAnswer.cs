/*
 * Reply to a guild invitation: Ok is 0, Declined is 1.
 */
namespace Quavolia.SotA.Operations
{
	public enum GuildInvitationAnswer
	{
		Ok,
		Declined
	}
}
