/*
 * A record of a vendor sale or refund that delegates its ToString and JSON form to
 * VendorSoldItemExt. Kind tells the two cases apart, and Kind is stored by its enum value.
 */
using ShroudDatabase;
using Quavolia.Common.Network;

namespace Quavolia.SotA.Operations
{
	public struct VendorSoldItem : IJSONSerializeHelper
	{
		public enum eKind
		{
			Sale,
			Refund
		}

		public int VendorId;
		public SceneId SceneId;
		public JSONPropertyBag Item;
		public int Proceeds;
		public string BuyerName;
		public eKind Kind;


		public override string ToString()
		{
			return VendorSoldItemExt.Serialize( this );
		}

		object IJSONSerializeHelper.CreateJSONSerializableObject()
		{
			return VendorSoldItemExt.ToJSON( this );
		}
	}
}
