/*
 * Replies to a trade request; Ok is 0 and the others are refusal reasons.
 */
namespace Quavolia.SotA.Operations
{
	public enum TradeRequestAnswer
	{
		Ok,
		Declined,
		InCombat,
		AlreadyInATradeWithSomeoneElse
	}
}
