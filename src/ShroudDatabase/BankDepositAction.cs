/*
 * Banker is 1 and MovePlotToStorage 2, then Rewards is pinned at 4, leaving 3 unassigned.
 */
namespace ShroudDatabase
{
	public enum BankDepositAction
	{
		None,
		Banker,
		MovePlotToStorage,
		Rewards = 4,
		GuildWarVictory,
		ExpiredPlayerVendorSale,
		VendorPurchaseOrderProceeds,
		Migration,
	}
}
