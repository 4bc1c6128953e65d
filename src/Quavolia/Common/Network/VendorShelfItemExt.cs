/*
 * Converts VendorShelfItem values to and from a JSONPropertyBag under five short keys. Lookups
 * pass the stored object to GetVendorShelfItemFromObject, which takes a typed item, a nested bag,
 * or JSON text parsed by Parse. FromJSON reads each field with the bag's typed getters, including
 * the CharName reader in CharNameExt. ToJSON writes the same keys back, and Serialize returns that
 * bag's text.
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
	public static class VendorShelfItemExt
	{
		private const string kIdKey = "id";
		private const string kItemKey = "it";
		private const string kPriceKey = "pr";
		private const string kListingCharNameKey = "sn";
		private const string kTimeRemainingKey = "tr";

		#region VendorShelfItem

		public static VendorShelfItem GetValueAsVendorShelfItem( this JSONPropertyBag Owner, string key )
		{
			VendorShelfItem value;
			TryGetValueAsVendorShelfItem( Owner, key, out value );

			return value;
		}


		/// <summary>
		/// Returns true for any present, non-null entry, even when conversion falls back to
		/// default(VendorShelfItem) because the type is unknown or the text cannot be parsed.
		/// </summary>
		public static bool TryGetValueAsVendorShelfItem( this JSONPropertyBag Owner, string key, out VendorShelfItem value )
		{
			object prop;
			if (Owner.TryGetValue(key, out prop) && prop != null)
			{
				value = GetVendorShelfItemFromObject(prop);
				return true;
			}

			value = default(VendorShelfItem);
			return false;
		}

		private static VendorShelfItem GetVendorShelfItemFromObject( object v )
		{
			if (v is string)
			{
				return Parse( (string)v );
			}
			else if (v is VendorShelfItem)
			{
				return (VendorShelfItem)v;
			}
			else if (v is JSONPropertyBag)
			{
				return FromJSON( (JSONPropertyBag)v );
			}
			else
			{
				return default(VendorShelfItem);
			}
		}

		/// <summary>
		/// A missing field takes whatever its getter yields for an absent key. For the listing
		/// name, CharNameExt.GetValueAsCharName gives default(CharName) when the entry is absent or
		/// is neither a CharName, a CharNameClass nor a comma-separated string.
		/// </summary>
		private static VendorShelfItem FromJSON( JSONPropertyBag Bag )
		{
			if (Bag == null)
				return new VendorShelfItem();

			return new VendorShelfItem()
			{
				Id = Bag.GetValueAsMongoObjectId(kIdKey),
				Item = Bag.GetValueAsJSONPropertyBag(kItemKey),
				Price = Bag.GetValueAsInt32(kPriceKey),
				ListingCharName = Bag.GetValueAsCharName(kListingCharNameKey),
				TimeRemaining = Bag.GetValueAsTimeSpan(kTimeRemainingKey)
			};
		}

		/// <summary>
		/// Writes the keys that FromJSON reads. ListingCharName and TimeRemaining are added as
		/// their own objects, so their text form is whatever the bag produces for them.
		/// </summary>
		public static JSONPropertyBag ToJSON( VendorShelfItem Item )
		{
			return new JSONPropertyBag( 4 )
			{
				{ kIdKey, Item.Id },
				{ kItemKey, Item.Item },
				{ kPriceKey, Item.Price },
				{ kListingCharNameKey, Item.ListingCharName },
				{ kTimeRemainingKey, Item.TimeRemaining }
			};
		}

		/// <summary>
		/// Any exception while parsing the text or reading fields is swallowed, and the result is
		/// default(VendorShelfItem).
		/// </summary>
		private static VendorShelfItem Parse( string stringVal )
		{
			if (String.IsNullOrEmpty( stringVal ))
			{
				return default(VendorShelfItem);
			}

			try
			{
				return FromJSON( new JSONPropertyBag( stringVal ) );
			}
			catch (Exception)
			{
				return default(VendorShelfItem);
			}
		}

		public static string Serialize( VendorShelfItem shelfItem )
		{
			return ToJSON( shelfItem ).ToString();
		}

		public static bool TryGetValueAsVendorShelfItemArray( this JSONPropertyBag Owner, string key, out VendorShelfItem[] value )
		{
			value = null;
			return Owner.TryGetValueAsArray<VendorShelfItem>( key, GetVendorShelfItemFromObject, out value );
		}

		public static VendorShelfItem[] GetValueAsVendorShelfItemArray( this JSONPropertyBag Owner, string key )
		{
			return Owner.GetValueAsArray<VendorShelfItem>( key, GetVendorShelfItemFromObject );
		} 
		#endregion
	}
}
