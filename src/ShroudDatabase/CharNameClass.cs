using Quavolia.Common.Network;
using System;

namespace ShroudDatabase
{
	/// <summary>
	/// Reference wrapper around the string form of a CharName; Id holds that text and may be null.
	/// </summary>
	public class CharNameClass
	{
		public readonly string Id;


		public CharNameClass( string Id )
		{
			this.Id = Id;
		}

		public override string ToString()
		{
			return this.Id;
		}

		public override int GetHashCode()
		{
			// A null Id hashes as 0, so all wrappers with null Ids, which compare equal, hash alike.
			return this.Id != null ? this.Id.GetHashCode() : 0;
		}

		public override bool Equals( object obj )
		{
			// null stays comparable, as a wrapper with a null Id; any other type is not equal.
			if (obj != null && !(obj is CharNameClass))
			{
				return false;
			}
			CharNameClass cnc = (CharNameClass)obj;
			return EqualsInternal( this, cnc );
		}

		static bool EqualsInternal( CharNameClass lhs, CharNameClass rhs )
		{
			string lID = (lhs != null) ? lhs.Id : null;
			string rID = (rhs != null) ? rhs.Id : null;

			// String.Compare treats two nulls as equal, so wrappers with null Ids, or a null
			// wrapper, compare equal here.
			return String.Compare( lID, rID ) == 0;
		}

		public static implicit operator CharName( CharNameClass lhs )
		{
			// A null wrapper or an empty Id maps to CharName.Empty rather than being parsed.
			if (lhs == null || String.IsNullOrEmpty( lhs.Id ))
				return CharName.Empty;

			return CharName.Parse( lhs.Id );
		}

		public static explicit operator CharNameClass( CharName lhs )
		{
			return new CharNameClass( lhs.CreateJSONSerializableObject().ToString() );
		}

		public static bool operator ==( CharNameClass lhs, CharNameClass rhs )
		{
			// Null is treated like a wrapper with a null Id, so null equals a CharNameClass whose
			// Id is null.
			if (Object.ReferenceEquals( lhs, rhs ))
				return true;

			if (Object.ReferenceEquals( lhs, null ))
				return rhs.Id == null;

			if (Object.ReferenceEquals( rhs, null ))
				return lhs.Id == null;

			return String.Compare( lhs.Id, rhs.Id ) == 0;
		}

		public static bool operator !=( CharNameClass lhs, CharNameClass rhs )
		{
			return !(lhs == rhs);
		}
	}
}
