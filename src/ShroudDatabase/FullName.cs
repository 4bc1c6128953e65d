/*
 * Holds a name split into first and last parts, parsing a single string at its first run of
 * spaces. The == and Equals members compare the parts exactly. IsEqualCaseInsensitive compares
 * them through DiacriticStringComparer. A string compared against a FullName is first parsed with
 * the one-string constructor, so "Ann  Lee" == new FullName("Ann", "Lee") holds.
 */
using System;
using Quavolia.Common;

namespace ShroudDatabase
{
	public struct FullName
	{
		public string FirstName;
		public string LastName;

		/// <summary>
		/// Null leaves both parts null. A name without spaces gets an empty, not null, LastName.
		/// Everything after the first gap, including further words, becomes LastName. For example,
		/// " Ann Marie Lee " gives "Ann" and "Marie Lee".
		/// </summary>
		public FullName( string Name )
		{
			if (Name == null)
			{
				this.FirstName = this.LastName = null;
				return;
			}

			Name = Name.Trim();

			int index = Name.IndexOf( ' ' );
			if (index < 0)
			{
				this.FirstName = Name;
				this.LastName = string.Empty;
				return;
			}

			this.FirstName = Name.Substring( 0, index );

			// get the index to the first letter of the last name
			index++;
			for (; index < Name.Length && Name[index] == ' '; index++) ;

			this.LastName = Name.Substring( index );
		}

		/// <summary>
		/// Both parts stay null only when both arguments are null. Otherwise a single null part
		/// becomes empty, matching what the one-string constructor produces for a one-word name.
		/// </summary>
		public FullName( string FirstName, string LastName )
		{
			if (FirstName == null && LastName == null)
			{
				this.FirstName = this.LastName = null;
				return;
			}

			this.FirstName = FirstName ?? string.Empty;
			this.LastName = LastName ?? string.Empty;
		}

		/// <summary>
		/// An empty LastName adds no trailing space, so new FullName("Ann").ToString() is "Ann",
		/// and that text parses back to an equal value.
		/// </summary>
		public override string ToString()
		{
			string name = this.FirstName ?? string.Empty;
			if (!string.IsNullOrEmpty( this.LastName ))
			{
				name += " " + this.LastName;
			}

			return name;
		}

		public override bool Equals( object obj )
		{
			if (!(obj is FullName))
			{
				return false;
			}
			return (FullName)obj == this;
		}

		/// <summary>
		/// Values equal under == have equal string parts, so they hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			if (FirstName != null && LastName != null)
				return FirstName.GetHashCode() ^ LastName.GetHashCode();
			if (FirstName != null)
				return FirstName.GetHashCode();
			if (LastName != null)
				return LastName.GetHashCode();

			return base.GetHashCode();
		}

		public bool IsEqualCaseInsensitive( FullName other )
		{
			//case insensitive checks
			int comparison = DiacriticStringComparer.CompareIgnoringDiacriticsAndCase( this.FirstName, other.FirstName );
			if (comparison != 0)
				return false;

			comparison = DiacriticStringComparer.CompareIgnoringDiacriticsAndCase( this.LastName, other.LastName );
			if (comparison != 0)
				return false;

			return true;
		}

		public bool IsEqualCaseInsensitive( string other )
		{
			return IsEqualCaseInsensitive( new FullName( other ) );
		}

		public static bool operator ==( FullName a, FullName b )
		{
			return a.FirstName == b.FirstName &&
				a.LastName == b.LastName;
		}

		public static bool operator ==( FullName a, string b )
		{
			return a == new FullName( b );
		}

		public static bool operator ==( string a, FullName b )
		{
			return b == a;
		}

		public static bool operator !=( FullName a, FullName b )
		{
			return !(a == b);
		}
		public static bool operator !=( FullName a, string b )
		{
			return !(a == b);
		}
		public static bool operator !=( string a, FullName b )
		{
			return b != a;
		}
	}
}
