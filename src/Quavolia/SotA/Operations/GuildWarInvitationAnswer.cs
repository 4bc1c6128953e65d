/*
 * Reply to a guild war invitation: Ok is 0, Declined is 1.
 */
namespace Quavolia.SotA.Operations
{
	public enum GuildWarInvitationAnswer
	{
		Ok,
		Declined
	}
}
