/*
 * Converts VendorSoldItem values to and from a JSONPropertyBag under six short keys. Each lookup
 * goes through GetVendorSoldItemFromObject, which takes a typed item, a nested bag, or JSON text
 * parsed by Parse. FromJSON fills every field with the bag's typed getters, and ToJSON writes the
 * same keys back. Serialize returns that bag's text, and the struct's ToString relies on it.
 */
using System;
using ShroudDatabase;
using Quavolia.SotA.Operations;

namespace Quavolia.Common.Network
{
	/// <summary>
	/// Basically, this DOES NOT ever change return types from things like nullable to non-nullable. These just always handle nulls,
	/// and always return a non-null value (even if it means the minimal object value)
	/// </summary>
	public static class VendorSoldItemExt
	{
		private const string kVendorIdKey = "id";
		private const string kSceneIdKey = "sc";
		private const string kItemKey = "it";
		private const string kProceedsKey = "pr";
		private const string kBuyerNameKey = "bn";
		private const string kKindKey = "k";

		#region VendorSoldItem

		public static VendorSoldItem GetValueAsVendorSoldItem( this JSONPropertyBag Owner, string key )
		{
			VendorSoldItem value;
			TryGetValueAsVendorSoldItem( Owner, key, out value );

			return value;
		}


		/// <summary>
		/// Returns true for any present, non-null entry. An unconvertible value still gives true,
		/// paired with default(VendorSoldItem).
		/// </summary>
		public static bool TryGetValueAsVendorSoldItem( this JSONPropertyBag Owner, string key, out VendorSoldItem value )
		{
			object prop;
			if (Owner.TryGetValue(key, out prop) && prop != null)
			{
				value = GetVendorSoldItemFromObject(prop);
				return true;
			}

			value = default(VendorSoldItem);
			return false;
		}

		private static VendorSoldItem GetVendorSoldItemFromObject( object v )
		{
			if (v is string)
			{
				return Parse( (string)v );
			}
			else if (v is VendorSoldItem)
			{
				return (VendorSoldItem)v;
			}
			else if (v is JSONPropertyBag)
			{
				return FromJSON( (JSONPropertyBag)v );
			}
			else
			{
				return default(VendorSoldItem);
			}
		}

		/// <summary>
		/// Kind is read back with GetValueAsEnum from the enum value that ToJSON stores. SceneId is
		/// read with GetValueAsSceneId, and this pairing relies on that getter accepting the
		/// ToString text that ToJSON writes under "sc".
		/// </summary>
		private static VendorSoldItem FromJSON( JSONPropertyBag Bag )
		{
			if (Bag == null)
				return new VendorSoldItem();

			return new VendorSoldItem()
			{
				VendorId = Bag.GetValueAsInt32(kVendorIdKey),
				SceneId = Bag.GetValueAsSceneId(kSceneIdKey),
				Item = Bag.GetValueAsJSONPropertyBag(kItemKey),
				Proceeds = Bag.GetValueAsInt32(kProceedsKey),
				BuyerName = Bag.GetValueAsString(kBuyerNameKey),
				Kind = Bag.GetValueAsEnum<VendorSoldItem.eKind>(kKindKey)
			};
		}

		/// <summary>
		/// SceneId is stored as text, but the other fields go in as their own values.
		/// </summary>
		public static JSONPropertyBag ToJSON( VendorSoldItem Item )
		{
			return new JSONPropertyBag( 4 )
			{
				{ kVendorIdKey, Item.VendorId },
				{ kSceneIdKey, Item.SceneId.ToString() },
				{ kItemKey, Item.Item },
				{ kProceedsKey, Item.Proceeds },
				{ kBuyerNameKey, Item.BuyerName },
				{ kKindKey, Item.Kind }
			};
		}

		/// <summary>
		/// Empty text or any exception during parsing gives default(VendorSoldItem) instead of
		/// throwing.
		/// </summary>
		private static VendorSoldItem Parse( string stringVal )
		{
			if (String.IsNullOrEmpty( stringVal ))
			{
				return default(VendorSoldItem);
			}

			try
			{
				return FromJSON( new JSONPropertyBag( stringVal ) );
			}
			catch (Exception)
			{
				return default(VendorSoldItem);
			}
		}

		public static string Serialize( VendorSoldItem soldItem )
		{
			return ToJSON( soldItem ).ToString();
		}

		public static bool TryGetValueAsVendorSoldItemArray( this JSONPropertyBag Owner, string key, out VendorSoldItem[] value )
		{
			value = null;
			return Owner.TryGetValueAsArray<VendorSoldItem>( key, GetVendorSoldItemFromObject, out value );
		}

		public static VendorSoldItem[] GetValueAsVendorSoldItemArray( this JSONPropertyBag Owner, string key )
		{
			return Owner.GetValueAsArray<VendorSoldItem>( key, GetVendorSoldItemFromObject );
		}
		#endregion
	}
}
