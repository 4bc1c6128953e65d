/*
 * A merchant shelf entry that serializes to JSON as one comma-separated string of its six fields,
 * in the order MerchantShelfItemExt parses them back.
 */
using Quavolia.Common.Network;

namespace Quavolia.SotA.Operations
{
    public struct MerchantShelfItem : IJSONSerializeHelper
    {
        public int Id;
        public string Archetype;
        public int PurchasePrice;
        public int BasePurchasePrice;
        public int Quantity;
        public int HitPoints;

        #region IJSONSerializeHelper Members

        object IJSONSerializeHelper.CreateJSONSerializableObject()
        {
            // Field order here must match the parse order in TryGetMerchantShelfItemFromString.
            return string.Format("{0},{1},{2},{3},{4},{5}",
                this.Id, this.Archetype, this.PurchasePrice, this.BasePurchasePrice, this.Quantity, this.HitPoints);
        }

        #endregion
    }
}
