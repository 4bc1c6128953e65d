/*
 * Ways to resolve a ransom, numbered 0 to 4 in order.
 */
namespace ShroudDatabase
{
	public enum ResolveRansomOptions
	{
		GiveUpItems,
		PayGold,
		ClearClaim,
		NeverClaimed,
		TimeExpired
	}
}
