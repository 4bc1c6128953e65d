/*
 * Holds a character's id, first and last name and gender as one value, with equality over all four
 * fields. It can be written as comma-separated text for JSON and read back from text through a
 * helper.
 */
using Quavolia.Common.Network;
using static Quavolia.Common.LocStringFormatting;

namespace ShroudDatabase
{
	public struct CharName : IJSONSerializeHelper, IGender
	{
		/// <summary>
		/// Default struct value: null names, gender 0, and an id whose Id reads as the all-zero
		/// Empty id.
		/// </summary>
		public static readonly CharName Empty = new CharName();

		public MongoObjectId CharacterId;
		public string FirstName;
		public string LastName;

		public CharacterGender Gender;

		public FullName FullName
		{
			get
			{
				return new FullName(FirstName, LastName);
			}
			set
			{
				FirstName = value.FirstName;
				LastName = value.LastName;
			}
		}

		public object CreateJSONSerializableObject()
		{
			// Produces "id,first,last,gender", writing a null name as an empty segment, so a
			// default value gives 24 zeros followed by ",,,0".
			return string.Format("{0},{1},{2},{3}", CharacterId, FirstName ?? string.Empty, LastName ?? string.Empty, (int)Gender);
		}

		public override bool Equals(object obj)
		{
			if (!(obj is CharName))
			{
				return false;
			}
			var other = (CharName)obj;
			return EqualsInternal(this, other);
		}

		public override int GetHashCode()
		{
			return CharacterId.GetHashCode() ^ FullName.GetHashCode() ^ Gender.GetHashCode();
		}

		public override string ToString()
		{
			return FullName.ToString();
		}

		public static CharName Parse(string val)
		{
			if (val == null)
			{
				throw new System.ArgumentNullException("val");
			}

			CharName charName;
			// The helper's bool result is not used here; the method returns whatever the helper
			// writes to charName.
			CharNameExt.TryGetCharNameFromString(out charName, val);
			return charName;
		}

		public static bool operator ==(CharName lhs, CharName rhs)
		{
			return EqualsInternal(lhs, rhs);
		}

		public static bool operator !=(CharName lhs, CharName rhs)
		{
			return !EqualsInternal(lhs, rhs);
		}

		private static bool EqualsInternal(CharName lhs, CharName rhs)
		{
			// Names are compared with string ==, so a null name and an empty one are unequal, even
			// though the JSON form writes both the same way.
			return 
				lhs.CharacterId == rhs.CharacterId && 
				lhs.FirstName == rhs.FirstName && 
				lhs.LastName == rhs.LastName && 
				lhs.Gender == rhs.Gender;
		}

		int IGender.Gender
		{
			get
			{
				return (int)Gender;
			}
		}

		bool IGender.Plural
		{
			get
			{
				// The gender interface always reports this name as singular.
				return false;
			}
		}
	}
}
