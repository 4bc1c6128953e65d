/*
 * Reads MerchantShelfItem values from a JSONPropertyBag, accepting either a stored
 * MerchantShelfItem or the six-field comma-separated string that MerchantShelfItem writes for
 * JSON. String entries go through TryGetMerchantShelfItemFromString; the Get variants and the
 * array converters call it and ignore its failures, producing default items instead.
 */
namespace Quavolia.Common.Network
{
    using Quavolia.SotA.Operations;

    public static class MerchantShelfItemExt
    {
        public static MerchantShelfItem GetValueAsMerchantShelfItem(this JSONPropertyBag Owner, string key)
        {
            MerchantShelfItem value;
            Owner.TryGetValueAsMerchantShelfItem(key, out value);
            return value;
        }

        public static bool TryGetValueAsMerchantShelfItem(this JSONPropertyBag Owner, string key, out MerchantShelfItem value)
        {
            // Uses GetValue rather than TryGetValue, so a missing key and a null value are both
            // treated as failure.
            var valueObj = Owner.GetValue(key);

            if (valueObj == null)
            {
                value = default(MerchantShelfItem);
                return false;
            }

            if (valueObj is MerchantShelfItem)
            {
                value = (MerchantShelfItem)valueObj;
                return true;
            }

            if (valueObj is string)
            {
                return TryGetMerchantShelfItemFromString((string)valueObj, out value);
            }

            value = default(MerchantShelfItem);
            return false;
        }

        private static bool TryGetMerchantShelfItemFromString(string val, out MerchantShelfItem value)
        {
            // Fields are, in order, Id, Archetype, PurchasePrice, BasePurchasePrice, Quantity and
            // HitPoints; for example "7,sword,100,120,2,50" gives Id 7, Archetype "sword" and
            // HitPoints 50. An Archetype containing a comma yields more than six parts and is
            // rejected.
            var splits = val.Split(',');

            if (splits.Length != 6)
            {
                value = default(MerchantShelfItem);
                return false;
            }

            // Each failed number resets value to default so fields parsed earlier don't leak into
            // the failure result.
            if (!int.TryParse(splits[0], out value.Id))
            {
                value = default(MerchantShelfItem);
                return false;
            }
            value.Archetype = splits[1];

            if (!int.TryParse(splits[2], out value.PurchasePrice))
            {
                value = default(MerchantShelfItem);
                return false;
            }

            if (!int.TryParse(splits[3], out value.BasePurchasePrice))
            {
                value = default(MerchantShelfItem);
                return false;
            }

            if (!int.TryParse(splits[4], out value.Quantity))
            {
                value = default(MerchantShelfItem);
                return false;
            }

            if (!int.TryParse(splits[5], out value.HitPoints))
            {
                value = default(MerchantShelfItem);
                return false;
            }

            return true;
        }

        private static MerchantShelfItem GetMerchantShelfItemFromString(string val)
        {
            MerchantShelfItem result;
            TryGetMerchantShelfItemFromString(val, out result);
            return result;
        }

        public static bool TryGetValueAsMerchantShelfItemArray(this JSONPropertyBag Owner, string key, out MerchantShelfItem[] value)
        {
            value = null;
            // Each element must be a MerchantShelfItem or a string; a string that doesn't parse
            // becomes a default item in the array rather than failing the whole read.
            return Owner.TryGetValueAsArray(key,
                (obj) =>
                    obj is MerchantShelfItem ? (MerchantShelfItem)obj : GetMerchantShelfItemFromString((string)obj), out value);
        }

        public static MerchantShelfItem[] GetValueAsMerchantShelfItemArray(this JSONPropertyBag Owner, string key)
        {
            return Owner.GetValueAsArray(key,
                (obj) =>
                    obj is MerchantShelfItem ? (MerchantShelfItem)obj : GetMerchantShelfItemFromString((string)obj));
        }
    }
}
