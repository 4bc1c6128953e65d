/*
 * Mail categories; None is 0 and the others run 1 to 8 in order, so appending new kinds keeps
 * existing values.
 */
namespace ShroudDatabase
{
	public enum MailKind
	{
		None,
		VendorAuctionItemSold,
		VendorPurchaseOrderFulfilled,
		PublicVendorAuctionItemExpired,
		PublicVendorPurchaseOrderExpired,
		PlayerVendorAuctionItemsExpired,
		PlayerVendorPurchaseOrderExpired,
		RoyalTaxCreditGranted,
		PlayerCreated
	}
}
