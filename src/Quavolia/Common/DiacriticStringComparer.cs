/*
 * Folds accented Latin-1 letters to their base letters, optionally lowercasing them, and compares,
 * equates and hashes strings under that folding. A static constructor fills two 256-entry lookup
 * tables once. The string and char helpers read those tables for code points below 256 and leave
 * higher ones unchanged or only lowercase them. The instance comparer takes the case-sensitive or
 * case-insensitive path according to the flag given at construction. Its hash folds each char the
 * same way as its comparison, so strings it calls equal hash equally.
 */
using System;
using System.Text;

namespace Quavolia.Common
{
    public class DiacriticStringComparer : StringComparer
    {
        private const int MapSize = 256;
        private static readonly char[] toNonDiacritic;
        private static readonly char[] toNonDiacriticLowerCase;

        /// <summary>
        /// One builder is shared by RemoveDiacritics and ToLowerRemoveDiacritics, and each of them
        /// clears it before use.
        /// </summary>
        private static readonly StringBuilder builder;

        private readonly bool ignoreCase;

        static DiacriticStringComparer()
        {
            toNonDiacritic = new char[MapSize];
            toNonDiacriticLowerCase = new char[MapSize];

            builder = new StringBuilder();
            for (int i = 0; i < MapSize; i++)
            {
                char c = (char)i;

                // Digits, punctuation and other non-letters map to themselves in both tables.
                if (!Char.IsLetter(c))
                {
                    toNonDiacritic[i] = toNonDiacriticLowerCase[i] = c;
                    continue;
                }

                // ASCII letters carry no diacritics, so only the lowercase table changes them, for
                // example 'A' to 'a'.
                if (i < 128)
                {
                    toNonDiacritic[i] = c;
                    toNonDiacriticLowerCase[i] = Char.ToLowerInvariant(c);
                    continue;
                }

                // Canonical decomposition splits an accented letter into its base letter plus
                // combining marks, and only the first char is kept. So 'é' becomes 'e', and 'Ñ'
                // becomes 'N', or 'n' in the lowercase table. Letters with no decomposition, such
                // as 'ß', keep themselves.
                string norm = c.ToString().Normalize(NormalizationForm.FormD);
                toNonDiacritic[i] = norm[0];
                toNonDiacriticLowerCase[i] = Char.ToLowerInvariant(norm[0]);
            }
        }


        private static StringBuilder GetStringBuilder()
        {
            builder.Length = 0;
            return builder;
        }

        public static string RemoveDiacritics(string inString)
        {
            if (String.IsNullOrEmpty(inString))
            {
                return inString;
            }

            var builder = GetStringBuilder();

            bool modified = false;
            for (int i = 0; i < inString.Length; i++)
            {
                char c = inString[i];
                int index = c;
                if (index < MapSize)
                {
                    // modified records whether any char changed, so an unchanged input returns the
                    // same string instance rather than a new string.
                    modified = modified || (c != toNonDiacritic[index]);
                    c = toNonDiacritic[index];
                }

                builder.Append(c);
            }

            return modified ? builder.ToString() : inString;
        }

        public static string ToLowerRemoveDiacritics(string inString)
        {
            if (String.IsNullOrEmpty(inString))
            {
                return inString;
            }

            var builder = GetStringBuilder();

            bool modified = false;
            for (int i = 0; i < inString.Length; i++)
            {
                char c = inString[i];
                int index = c;
                if (index < MapSize)
                {
                    modified = modified || (c != toNonDiacriticLowerCase[index]);
                    c = toNonDiacriticLowerCase[index];
                }
                else
                {
                    // Above the table, case is still folded with the invariant culture but accents
                    // stay, so 'Ā' becomes 'ā' and not 'a'.
                    modified = modified || (c != Char.ToLowerInvariant(c));
                    c = Char.ToLowerInvariant(c);
                }

                builder.Append(c);
            }

            return modified ? builder.ToString() : inString;
        }

        public static char RemoveDiacritic(char c)
        {
            int index = c;
            if (index < MapSize)
            {
                return toNonDiacritic[index];
            }
            else
            {
                return c;
            }
        }

        public static char ToLowerRemoveDiacritic(char c)
        {
            int index = c;
            if (index < MapSize)
            {
                return toNonDiacriticLowerCase[index];
            }
            else
            {
                return Char.ToLowerInvariant(c);
            }
        }

        public static int CompareIgnoringDiacritics(string x, string y)
        {
            if (x == null || y == null)
            {
                // Null sorts before any string, and two nulls are equal.
                return x != null ? 1 : y != null ? -1 : 0;
            }

            for (int i = 0; i < x.Length; i++)
            {
                if (i >= y.Length)
                {
                    return 1;
                }

                // The result is the difference of the folded char codes, not just -1 or 1. For
                // example, 'a' against 'c' gives -2, and "café" against "cafe" gives 0.
                int result = RemoveDiacritic(x[i]) - RemoveDiacritic(y[i]);
                if (result != 0)
                {
                    return result;
                }
            }

            // All of x matched a prefix of y. A longer y sorts after x; otherwise the two are
            // equal.
            return y.Length > x.Length ? -1 : 0;
        }

        public static int CompareIgnoringDiacriticsAndCase(string x, string y)
        {
            if (x == null || y == null)
            {
                return x != null ? 1 : y != null ? -1 : 0;
            }

            for (int i = 0; i < x.Length; i++)
            {
                if (i >= y.Length)
                {
                    return 1;
                }

                int result = ToLowerRemoveDiacritic(x[i]) - ToLowerRemoveDiacritic(y[i]);
                if (result != 0)
                {
                    return result;
                }
            }

            return y.Length > x.Length ? -1 : 0;
        }

        /// <summary>
        /// Compares only the first maxLength chars, e.g. "Valb" and "quavolia" with maxLength 4
        /// give 0. When x is shorter than maxLength, a longer y still sorts after it.
        /// </summary>
        public static int CompareIgnoringDiacriticsAndCaseSubset(string x, string y, int maxLength)
        {
            if (x == null || y == null)
            {
                return x != null ? 1 : y != null ? -1 : 0;
            }

            for (int i = 0; i < x.Length && i < maxLength; i++)
            {
                if (i >= y.Length)
                {
                    return  i >= maxLength ? 0 : 1;
                }

                int result = ToLowerRemoveDiacritic(x[i]) - ToLowerRemoveDiacritic(y[i]);
                if (result != 0)
                {
                    return result;
                }
            }

            // With maxLength 3, "Résumé" and "resumes" give 0 because only "res" is compared. With
            // x "ab", y "abc" and maxLength 4, x is shorter than the limit, so the result is -1.
            if (x.Length >= maxLength)
            {
                return 0;
            }

            return y.Length > x.Length ? -1 : 0;
        }

        /// <summary>
        /// Without an argument the comparer is case-sensitive.
        /// </summary>
        public DiacriticStringComparer()
        {
        }

        public DiacriticStringComparer(bool IgnoreCase)
        {
            this.ignoreCase = IgnoreCase;
        }

        public override int Compare(string x, string y)
        {
            if (this.ignoreCase)
            {
                return CompareIgnoringDiacriticsAndCase(x, y);
            }

            return CompareIgnoringDiacritics(x, y);
        }

        /// <summary>
        /// Equals and GetHashCode fold chars the same way as Compare for the chosen case mode, so
        /// strings that compare as 0 share a hash.
        /// </summary>
        public override bool Equals(string x, string y)
        {
            if (this.ignoreCase)
            {
                return CompareIgnoringDiacriticsAndCase(x, y) == 0;
            }

            return CompareIgnoringDiacritics(x, y) == 0;
        }

        public override int GetHashCode(string obj)
        {
            // Null and empty share the empty string's hash.
            if (String.IsNullOrEmpty(obj))
            {
                return String.Empty.GetHashCode();
            }

                // For each folded char, the high byte and then the low byte are XORed into a
                // 64-bit value, which is multiplied by a fixed constant after each byte. The final
                // cast keeps the low 32 bits.
                ulong hash = 14695981039346656037;
                for (int i = 0; i < obj.Length; i++)
                {
                    var c = this.ignoreCase ? ToLowerRemoveDiacritic(obj[i]) : RemoveDiacritic(obj[i]);
                    ushort h = c;
                    hash = hash ^ (ulong)(h >> 8);
                    hash = hash * 1099511628211;
                    hash = hash ^ (ulong)(h & 0xff);
                    hash = hash * 1099511628211;
                }
                return (int)hash;
        }
    }
}
