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
			// A null Id falls back to the object hash, so two distinct instances with null Ids
			// will usually hash differently.
			return this.Id != null ? this.Id.GetHashCode() : base.GetHashCode();
		}

		public override bool Equals( object obj )
		{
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
