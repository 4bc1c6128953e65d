/*
 * Reads MerchantTransactionItem values from a JSONPropertyBag, where each is stored as a
 * four-field comma-separated string: transaction type as an int, an item field, price and
 * quantity. The item field's meaning depends on the type, so parsing reads the type first and then
 * chooses how to read the second field. The Get and array variants go through the same string
 * parser and turn failures into default items.
 */
namespace Quavolia.Common.Network
{
    using System;
    using Quavolia.SotA.Operations;

    public static class MerchantTransactionItemExt
    {
        public static bool TryGetValueAsMerchantTransactionItem(this JSONPropertyBag Owner, string key, out MerchantTransactionItem value)
        {
            string valueString;
            if (!Owner.TryGetValueAsString(key, out valueString))
            {
                value = default(MerchantTransactionItem);

                return false;
            }

            return TryGetMerchantTransactionItemFromString(out value, valueString);
        }

        /// Returns true on success false on failure
        /// And sets value to a new MerchantTransactionItem on success/a default MerchantTransactionItem on failure
        private static bool TryGetMerchantTransactionItemFromString(out MerchantTransactionItem value, string val)
        {
            // Starting from default means every early return hands back a default item.
            value = default(MerchantTransactionItem);

            var splits = val.Split(',');
            if (splits.Length != 4)
                return false;

            var transTypeInt = 0;
            if (!int.TryParse(splits[0], out transTypeInt))
                return false;
            // The enum cast accepts any int, so an undefined type number passes and matches
            // neither case below; its second field is then ignored.
            value.TransactionType = (MerchantTransactionType)transTypeInt;

            switch (value.TransactionType)
            {
                case MerchantTransactionType.Purchase:
                    // For Purchase the second field is the merchant's int item id, and a
                    // non-number fails the whole parse.
                    if (!int.TryParse(splits[1], out value.MerchantItemId))
                    {
                        value = default(MerchantTransactionItem);
                        return false;
                    }

                    break;

                case MerchantTransactionType.Refund:

                    MerchantTransactionItem.RefundItem ri;
                    // For Refund the second field is "itemId/bagId"; if that doesn't parse,
                    // PlayerItem stays null and parsing continues. For example a second field of
                    // "a/b/c" splits into three parts so TryParse returns false, yet a valid price
                    // and quantity still make the method return true.
                    if (MerchantTransactionItem.RefundItem.TryParse(splits[1], out ri))
                        value.PlayerItem = ri;

                    break;
            }

            if (!int.TryParse(splits[2], out value.Price))
            {
                value = default(MerchantTransactionItem);
                return false;
            }

            if (!int.TryParse(splits[3], out value.Quantity))
            {
                value = default(MerchantTransactionItem);
                return false;
            }

            return true;
        }

        private static MerchantTransactionItem GetMerchantTransactionItemFromString(string val)
        {
            MerchantTransactionItem mti;
            TryGetMerchantTransactionItemFromString(out mti, val);

            return mti;
        }

        public static bool TryGetValueAsMerchantTransactionItemArray(this JSONPropertyBag Owner, string key, out MerchantTransactionItem[] value)
        {
            value = null;
            // The cast requires each element to be a string; one that doesn't parse becomes a
            // default item.
            return Owner.TryGetValueAsArray(key, (obj) => GetMerchantTransactionItemFromString((string)obj), out value);
        }

        public static MerchantTransactionItem[] GetValueAsMerchantTransactionItemArray(this JSONPropertyBag Owner, string key)
        {
            return Owner.GetValueAsArray(key, (obj) => GetMerchantTransactionItemFromString((string)obj));
        }

        public static MerchantTransactionItem GetValueAsMerchantTransactionItem(this JSONPropertyBag Owner, string key)
        {
            MerchantTransactionItem val;
            Owner.TryGetValueAsMerchantTransactionItem(key, out val);
            return val;
        }
    }
}
