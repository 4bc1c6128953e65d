/*
 * Reads and writes UserStat values in a JSONPropertyBag under the short keys "id" and "v". Every
 * lookup funnels through GetUserStatFromObject, which accepts an already-typed UserStat, a nested
 * bag, or JSON text that Parse turns into a bag first. The array methods hand that same converter
 * to the bag's generic array helpers. ToJSON and Serialize write the reverse shape, a two-entry
 * bag or its text.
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
	public static class UserStatExt
	{
		private const string kIdKey = "id";
		private const string kValueKey = "v";

		#region UserStat

		public static UserStat GetValueAsUserStat( this JSONPropertyBag Owner, string key )
		{
			UserStat value;
			TryGetValueAsUserStat( Owner, key, out value );

			return value;
		}


		/// <summary>
		/// Returns true whenever the key holds a non-null value, even when that value cannot be
		/// converted. An unrecognised type or unreadable text then yields default(UserStat)
		/// together with true.
		/// </summary>
		public static bool TryGetValueAsUserStat( this JSONPropertyBag Owner, string key, out UserStat value )
		{
			object prop;
			if (Owner.TryGetValue(key, out prop) && prop != null)
			{
				value = GetUserStatFromObject(prop);
				return true;
			}

			value = default(UserStat);
			return false;
		}

		/// <summary>
		/// This is the shared converter for single and array lookups, so array elements accept the
		/// same three shapes as a single value. Any other type, such as a bare number, becomes
		/// default(UserStat).
		/// </summary>
		private static UserStat GetUserStatFromObject( object v )
		{
			if (v is string)
			{
				return Parse( (string)v );
			}
			else if (v is UserStat)
			{
				return (UserStat)v;
			}
			else if (v is JSONPropertyBag)
			{
				return FromJSON( (JSONPropertyBag)v );
			}
			else
			{
				return default(UserStat);
			}
		}

		private static UserStat FromJSON( JSONPropertyBag Bag )
		{
			if (Bag == null)
				return new UserStat();

			return new UserStat()
			{
				Id = Bag.GetValueAsEnum<UserStatId>(kIdKey),
				Value = Bag.GetValueAsInt32(kValueKey)
			};
		}

		public static JSONPropertyBag ToJSON( UserStat Item )
		{
			return new JSONPropertyBag( 2 )
			{
				{ kIdKey, Item.Id },
				{ kValueKey, Item.Value }
			};
		}

		/// <summary>
		/// Empty text, and any exception from building the bag or reading its fields, both collapse
		/// to default(UserStat), so a malformed string never throws out of a lookup.
		/// </summary>
		private static UserStat Parse( string stringVal )
		{
			if (String.IsNullOrEmpty( stringVal ))
			{
				return default(UserStat);
			}

			try
			{
				return FromJSON( new JSONPropertyBag( stringVal ) );
			}
			catch (Exception)
			{
				return default(UserStat);
			}
		}

		public static string Serialize( UserStat userStat )
		{
			return ToJSON( userStat ).ToString();
		}

		public static bool TryGetValueAsUserStatArray( this JSONPropertyBag Owner, string key, out UserStat[] value )
		{
			value = null;
			return Owner.TryGetValueAsArray<UserStat>( key, GetUserStatFromObject, out value );
		}

		public static UserStat[] GetValueAsUserStatArray( this JSONPropertyBag Owner, string key )
		{
			return Owner.GetValueAsArray<UserStat>( key, GetUserStatFromObject );
		} 
		#endregion
	}
}
