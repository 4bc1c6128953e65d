/*
 * Reads InventoryId values out of a JSONPropertyBag, where each entry may hold either an
 * InventoryId already or its string form, which is wrapped with the string constructor. Each Get
 * method calls its Try counterpart and drops the success flag, so a missing or unreadable key
 * gives default(InventoryId) or a null reference instead of an error. The single-value and array
 * readers treat null and unexpected types differently, as noted on each.
 */
using System.Collections.Generic;
using System.Collections;
using Quavolia.SotA.Operations;

namespace Quavolia.Common.Network
{
    public static class InventoryIdExt
    {
        /// <summary>
        /// Delegates to the bag's TryGetValueAsNullable with a converter that passes an InventoryId
        /// through and casts anything else to string, so any other entry type must be a string for
        /// the cast to succeed.
        /// </summary>
        public static bool TryGetValueAsNullableInventoryId(this JSONPropertyBag Owner, string key, out InventoryId? value)
        {
            return Owner.TryGetValueAsNullable(key, (obj) => obj is InventoryId ? (InventoryId)obj : new InventoryId((string)obj), out value);
        }

        public static InventoryId? GetValueAsNullableInventoryId(this JSONPropertyBag Owner, string key)
        {
            InventoryId? inventoryId;
            Owner.TryGetValueAsNullableInventoryId(key, out inventoryId);
            return inventoryId;
        }

        public static InventoryId GetValueAsInventoryId(this JSONPropertyBag Owner, string key)
        {
            InventoryId inventoryId;
            // The false result is ignored; the out value is then default(InventoryId), whose Id
            // reads as Empty's id.
            Owner.TryGetValueAsInventoryId(key, out inventoryId);
            return inventoryId;
        }

        public static bool TryGetValueAsInventoryId(this JSONPropertyBag Owner, string key, out InventoryId value)
        {
            object valueObj;
            // A key stored with a null value counts as absent here, unlike the array readers,
            // which report true for null.
            if (Owner.TryGetValue(key, out valueObj) && valueObj != null)
            {
                if (valueObj is string)
                {
                    value = new InventoryId((string)valueObj);
                }
                else if (valueObj is InventoryId)
                {
                    value = (InventoryId)valueObj;
                }
                else
                {
                    // Entries of other types, such as numbers, are rejected rather than converted.
                    value = default(InventoryId);
                    return false;
                }

                return true;
            }

            value = default(InventoryId);
            return false;
        }

        public static InventoryId[] GetValueAsInventoryIdArray(this JSONPropertyBag Owner, string key)
        {
            InventoryId[] value;
            Owner.TryGetValueAsInventoryIdArray(key, out value);
            return value;
        }

        public static bool TryGetValueAsInventoryIdArray(this JSONPropertyBag Owner, string key, out InventoryId[] value)
        {
            object valueObj;

            if (!Owner.TryGetValue(key, out valueObj))
            {
                value = null;
                return false;
            }

            // An explicit null is a successful read with a null array, so callers must tell it
            // apart from a missing key by the return value.
            if (valueObj == null)
            {
                value = null;
                return true;
            }

            // Any IList works, e.g. a List<object> of strings; a scalar value fails.
            var valueList = valueObj as IList;

            if (valueList == null)
            {
                value = null;
                return false;
            }

            // The array keeps the list's length and order, and elements that are neither string
            // nor InventoryId become default(InventoryId) at their index instead of failing the
            // read; for example ["a1", 5] gives two entries, the second one default.
            value = new InventoryId[valueList.Count];

            for (var i = 0; i < valueList.Count; i++)
            {
                if (valueList[i] is string)
                {
                    value[i] = new InventoryId((string)valueList[i]);
                }
                else if (valueList[i] is InventoryId)
                {
                    value[i] = (InventoryId)valueList[i];
                }
                else
                {
                    value[i] = default(InventoryId);
                }
            }

            return true;
        }

        public static InventoryId?[] GetValueAsNullableInventoryIdArray(this JSONPropertyBag Owner, string key)
        {
            InventoryId?[] value;
            Owner.TryGetValueAsNullableInventoryIdArray(key, out value);
            return value;
        }

        public static bool TryGetValueAsNullableInventoryIdArray(this JSONPropertyBag Owner, string key, out InventoryId?[] value)
        {
            object valueObj;

            if (!Owner.TryGetValue(key, out valueObj))
            {
                value = null;
                return false;
            }

            // Unlike TryGetValueAsInventoryIdArray, any non-list value here, including null,
            // returns true with a null array; only a missing key returns false.
            var valueList = valueObj as IList;
            if (valueList == null)
            {
                value = null;
                return true;
            }

            value = new InventoryId?[valueList.Count];

            for (var i = 0; i < valueList.Count; i++)
            {
                // Null elements stay null, so the result can mix missing and present ids at
                // matching positions.
                if (valueList[i] == null)
                {
                    value[i] = null;
                }
                else if (valueList[i] is string)
                {
                    value[i] = new InventoryId((string)valueList[i]);
                }
                else if (valueList[i] is InventoryId)
                {
                    value[i] = (InventoryId)valueList[i];
                }
                else if (valueList[i] is InventoryId?)
                {
                    value[i] = (InventoryId?)valueList[i];
                }
                else
                {
                    value[i] = default(InventoryId?);
                }
            }

            return true;
        }
    }
}
