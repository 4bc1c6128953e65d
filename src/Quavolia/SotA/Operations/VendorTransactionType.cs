/*
 * Vendor transaction kinds: fulfilling a purchase order or buying a shelf item.
 */
namespace Quavolia.SotA.Operations
{
	public enum VendorTransactionType
	{
		FulfillPurchaseOrder,
		PurchaseShelfItem
	}
}
