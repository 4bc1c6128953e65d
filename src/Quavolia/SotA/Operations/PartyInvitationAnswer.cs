/*
 * Reply to a party invitation: Ok is 0, Declined is 1.
 */
namespace Quavolia.SotA.Operations
{
	public enum PartyInvitationAnswer
	{
		Ok,
		Declined,
	}
}
