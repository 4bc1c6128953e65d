using ShroudDatabase;
using System;

namespace Quavolia.Common.Network
{
	public static class CharNameExt
	{
		#region CharName

		/// <summary>
		/// Accepts a CharName, a CharNameClass or a comma-separated string; any other type or a
		/// missing/null value returns false with default(CharName).
		/// </summary>
		public static bool TryGetValueAsCharName( this JSONPropertyBag Owner, string key, out CharName value )
		{
			object prop;
			if (!Owner.TryGetValue( key, out prop ) || prop == null)
			{
				value = default( CharName );
				return false;
			}

			//try to just take it
			if (prop is CharName)
			{
				value = (CharName)prop;
				return true;
			}

			if (prop is CharNameClass)
			{
				value = (CharName)(CharNameClass)prop;
				return true;
			}

			if (prop is string)
				return TryGetCharNameFromString( out value, prop as string );

			//otherwise, give up.
			value = default( CharName );
			return false;
		}


		/// <summary>
		/// Expected form is "id,first,last[,gender]", for example "abc,Ann,Lee,1" gives gender 1.
		/// With three parts gender is 0, and fewer than three fails.
		/// </summary>
		public static bool TryGetCharNameFromString( out CharName value, string val )
		{
			string[] parts = val.Split( ',' );

			//invalid
			if (parts.Length < 3)
			{
				value = default( CharName );
				return false;
			}

			value.CharacterId = new MongoObjectId( parts[0] );
			value.FirstName = parts[1];
			value.LastName = parts[2];
			// Int32.Parse throws if the fourth part is not a number.
			value.Gender = (CharacterGender)(parts.Length < 4 ? 0 : Int32.Parse( parts[3] ));

			return true;
		}


		private static CharName GetCharNameFromString( string val )
		{
			CharName charname;
			TryGetCharNameFromString( out charname, val );

			return charname;
		}

		public static bool TryGetValueAsCharNameArray( this JSONPropertyBag Owner, string key, out CharName[] value )
		{
			value = null;
			// Array elements are cast to string, so every element must be a string or null.
			return Owner.TryGetValueAsArray<CharName>( key, delegate( object obj ) { return GetCharNameFromString( (string)obj ); }, out value );
		}

		public static CharName[] GetValueAsCharNameArray( this JSONPropertyBag Owner, string key )
		{
			return Owner.GetValueAsArray<CharName>( key, delegate( object obj ) { return GetCharNameFromString( (string)obj ); } );
		}

		/// <summary>
		/// Will always give you a valid CharName, even if it just a minimum object value (zero)
		/// </summary>
		public static CharName GetValueAsCharName( this JSONPropertyBag Owner, string key )
		{
			CharName value;
			TryGetValueAsCharName( Owner, key, out value );

			return value;
		}

		/// <summary>
		/// Careful! We always return true if we're able to find a key. That doesn't necessarily mean the value was set to something, just
		/// that we found an entry in the list.
		/// </summary>
		public static bool TryGetValueAsNullableCharName( this JSONPropertyBag Owner, string key, out CharName? value )
		{
			// A string value is read with CharName.Parse, which is not the same path as
			// TryGetCharNameFromString.
			return Owner.TryGetValueAsNullable<CharName>( key,
				( object v ) =>
				{
					return ((v is CharName) ? (CharName)v :
					((v is CharNameClass) ? (CharName)(CharNameClass)v : 
					CharName.Parse( (string)v )));
				}, out value );
		}

		public static CharName? GetValueAsNullableCharName( this JSONPropertyBag Owner, string key )
		{
			CharName? value;
			TryGetValueAsNullableCharName( Owner, key, out value );

			return value;
		} 

		#endregion
	}
}
