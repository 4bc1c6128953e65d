/*
 * A vendor shelf listing whose ToString and JSON form both come from VendorShelfItemExt. Its
 * fields map directly to that class's "id", "it", "pr", "sn" and "tr" keys.
 */
using System;
using ShroudDatabase;
using Quavolia.Common.Network;

namespace Quavolia.SotA.Operations
{
	public struct VendorShelfItem : IJSONSerializeHelper
	{
		public MongoObjectId Id;
		public JSONPropertyBag Item;
		public int Price;
		public CharName ListingCharName;
		public TimeSpan TimeRemaining;

		public override string ToString()
		{
			return VendorShelfItemExt.Serialize( this );
		}

		object IJSONSerializeHelper.CreateJSONSerializableObject()
		{
			return VendorShelfItemExt.ToJSON( this );
		}
	}
}
