namespace Quavolia.Common.Network {
	using System;
	using System.Text;
	using System.Collections.Generic;

	/// <summary>Cache of strings. This is useful if there is a risk that the most
	/// recent strings are going to be created again in the recent future.</summary>
	public class StringCache {
		private readonly int cacheSize;
		private readonly List<string> elements;
		private readonly Random rnd;

		/// <summary>Creates a new string cache.</summary>
		/// <param name="CacheSize">Number of cache entries. Must be at least 1.</param>
		public StringCache(int CacheSize) {
			if (CacheSize <= 0)
				throw new ArgumentOutOfRangeException("CacheSize", "CacheSize <= 0");

			this.cacheSize = CacheSize;
			this.elements = new List<string>(CacheSize);
			this.rnd = new Random();
		}

		/// <summary>Current number of strings in cache.</summary>
		public int Count {
			get {
				return this.elements.Count;
			}
		}

		/// <summary>Inserts an element into the string cache.</summary>
		/// <param name="sb">String to add to cache. Only the current contents of the String
		/// Builder is added, not the dynamic properties of the object, so the contents of
		/// the String Builder may be changed afterwards without affecting the cache.</param>
		/// <returns>Reference to string in cache. References should always be compared
		/// using the <see cref="object.Equals(object)" /> method, as different references
		/// may be returned for equal strings.</returns>
		public string InsertElement(StringBuilder sb) {
			int i = this.FindElement(sb);
			string s;

			if (i >= 0) {
				s = this.elements[i];
			} else {
				// Restores the insertion index from its complement.
				i = ~i;

				if (this.elements.Count >= this.cacheSize) {
					int i2 = rnd.Next(this.elements.Count);

					this.elements.RemoveAt(i2);

					// Removing an entry below the insertion point shifts it down by one.
					if (i > i2)
						i--;

					s = sb.ToString();
				} else {
					s = sb.ToString();
				}

				this.elements.Insert(i, s);
			}

			return s;
		}

		/// <summary>Finds an existing element in the cache.</summary>
		/// <param name="sb">String to look for.</param>
		/// <returns>Either of two things:
		/// * If found, the Index of the element in the cache. (Always non-negative)
		/// * If not found, the Index in the cache where the element should be inserted,
		///   specified as a bitwise complement of the index. Bitwise complement can be
		///   restored using the tilde operator (~).
		///   (Always negative)
		/// </returns>
		public int FindElement(StringBuilder sb) {
			if (sb == null)
				throw new ArgumentNullException("sb");

			int Len = sb.Length;

			if (Len == 0)
				throw new ArgumentOutOfRangeException("sb", "sb.Length must be > 0");

			int MinIndex = 0;
			int MaxIndex = this.elements.Count - 1;
			int HighMaxIndex;

			for (int Pos = 0; Pos < Len; Pos++) {
				// Narrows [MinIndex, MaxIndex] to the first entry whose char at Pos equals
				// sb[Pos]; entries in range already match sb up to Pos, so they are sorted by this
				// char.
				MinIndex = this.FindLowElement(sb[Pos], Pos, MinIndex, MaxIndex,
					out HighMaxIndex);

				if (MinIndex < 0)
					return MinIndex;

				string s = this.elements[MinIndex];
				int Len2 = s.Length;

				// Reaching the end of sb with a longer entry means sb sorts before it, e.g. "ab"
				// before "abc".
				if (Pos + 1 == Len) {
					if (Len2 > Len)
						return ~MinIndex;
					else
						break;
				}

				// Finds the last entry in the run sharing this char, searching only up to
				// HighMaxIndex, the bound left by the lower search.
				MaxIndex = this.FindHighElement(sb[Pos], Pos, MinIndex + 1,
					HighMaxIndex);

				// A single entry shares the prefix, so the rest is a plain ordinal comparison
				// against that one string.
				if (MaxIndex < 0) {
					int Len3 = Math.Min(Len, Len2);

					Pos++;

					for (; Pos < Len3; Pos++) {
						if (s[Pos] < sb[Pos])
							return ~(MinIndex + 1);
						else if (s[Pos] > sb[Pos])
							return ~MinIndex;
					}

					if (Len2 < Len)
						return ~(MinIndex + 1);
					else if (Len2 > Len)
						return ~MinIndex;
					else
						break;
				} else if (Len2 <= Pos + 1) {
					MinIndex++;
				}
			}

			return MinIndex;
		}

		private int FindLowElement(char MatchC, 
			int Pos, int MinIndex, int MaxIndex,
			out int UpperMaxIndex) {

			UpperMaxIndex = MaxIndex;

			while (true) {
				if (MinIndex > MaxIndex)
					return ~MinIndex;

				int MiddleIndex = (MinIndex + MaxIndex) / 2;
				char MiddleC = this.elements[MiddleIndex][Pos];

				if (MiddleC > MatchC)
					UpperMaxIndex = MaxIndex = MiddleIndex - 1;
				else if (MiddleC < MatchC)
					MinIndex = MiddleIndex + 1;
				else if (MinIndex == MaxIndex || (MaxIndex = MiddleIndex) == MinIndex)
					return MiddleIndex;
			}
		}

		private int FindHighElement(char MatchC,
			int Pos, int MinIndex, int MaxIndex) {

			while (true) {
				if (MinIndex > MaxIndex)
					return ~MinIndex;

				// Rounding up biases toward the rightmost equal entry and avoids looping when two
				// entries remain.
				int MiddleIndex = (MinIndex + MaxIndex + 1) / 2;
				char MiddleC = this.elements[MiddleIndex][Pos];

				if (MiddleC > MatchC)
					MaxIndex = MiddleIndex - 1;
				else if (MiddleC < MatchC)
					MinIndex = MiddleIndex + 1;
				else if (MinIndex == MaxIndex || (MinIndex = MiddleIndex) == MaxIndex)
					return MiddleIndex;
			}
		}
	}
}
