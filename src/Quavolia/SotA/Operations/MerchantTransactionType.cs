/*
 * Merchant transaction direction: Refund is 0, Purchase is 1.
 */
namespace Quavolia.SotA.Operations
{
	public enum MerchantTransactionType
	{
		Refund,
		Purchase
	}
}
