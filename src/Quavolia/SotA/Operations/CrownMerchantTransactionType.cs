/*
 * Direction of a crown merchant transaction: Refund is 0, Purchase is 1.
 */
namespace Quavolia.SotA.Operations
{
	public enum CrownMerchantTransactionType
	{
		Refund,
		Purchase
	}
}
