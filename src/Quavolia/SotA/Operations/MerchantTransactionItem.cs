/*
 * Describes one merchant transaction, either a purchase of a merchant item or a refund of a
 * player's item, and writes it as the four-field string that MerchantTransactionItemExt parses.
 * Only the field matching TransactionType is written; a refund's item is itself a slash-joined
 * pair handled by the nested RefundItem.
 */
using System;
using Quavolia.Common.Network;

namespace Quavolia.SotA.Operations
{
    public struct MerchantTransactionItem : IJSONSerializeHelper
    {
        public MerchantTransactionType TransactionType;
        public RefundItem? PlayerItem;
        public int MerchantItemId;

        public int Price;
        public int Quantity;

        #region IJSONSerializeHelper Members

        object IJSONSerializeHelper.CreateJSONSerializableObject()
        {
            // Types other than Purchase and Refund leave the second field empty, which the parser
            // ignores for such types.
            string item = string.Empty;

            switch (this.TransactionType)
            {
                case MerchantTransactionType.Purchase:
                    item = MerchantItemId.ToString();
                    break;

                case MerchantTransactionType.Refund:
                    // A refund without PlayerItem writes a default RefundItem's text rather than
                    // an empty field.
                    item = this.PlayerItem.GetValueOrDefault().ToString();
                    break;

                default:
                    break;
            }

            return string.Format("{0},{1},{2},{3}", (int)TransactionType, item, Price, Quantity);
        }

        #endregion

        public struct RefundItem
        {
            public Operations.InventoryId ItemId;
            public ShroudDatabase.MongoObjectId BagId;

            public override string ToString()
            {
                // The slash separator is what TryParse splits on, so the pair round-trips when
                // neither id text contains a slash.
                return string.Format("{0}/{1}", ItemId, BagId);
            }

            public static bool TryParse(string val, out RefundItem outItem)
            {
                try
                {
                    if (val == null)
                    {
                        outItem = new RefundItem();
                        return false;
                    }

                    // Exactly one slash is accepted; any exception from building the two ids is
                    // caught below and reported as false.
                    var splits = val.Split('/');
                    if (splits.Length != 2)
                    {
                        outItem = new RefundItem();
                        return false;
                    }

                    outItem = new RefundItem()
                    {
                        ItemId = new Operations.InventoryId(splits[0]),
                        BagId = new ShroudDatabase.MongoObjectId(splits[1])
                    };

                    return true;
                }
                catch (Exception) { }

                outItem = new RefundItem();
                return false;
            }
        }
    }
}
