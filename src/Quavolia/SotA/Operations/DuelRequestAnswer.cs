/*
 * Replies to a duel request; Ok is zero and each other value is a refusal reason.
 */
namespace Quavolia.SotA.Operations
{
	public enum DuelRequestAnswer
	{
		Ok,
		Declined,
		AlreadyInADuelWithSomeoneElse
	}
}
