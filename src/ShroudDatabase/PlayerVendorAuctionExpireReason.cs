/*
 * Reasons a player vendor auction expired; None is 0.
 */
namespace ShroudDatabase
{
	public enum PlayerVendorAuctionExpireReason
	{
		None,
		MoveToStorage,
		VendorPickedUp,
		Banned,
		PlayerInitiated,
	}
}
