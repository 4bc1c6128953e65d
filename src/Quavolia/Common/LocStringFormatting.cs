/*
 * Expands inline gender and plural choices in localized format strings. A choice starts with {?
 * for a plural or {@ for a gender. An optional single digit naming the parameter may follow, then
 * a delimiter character. Each form follows, ending with that delimiter, and a closing brace ends
 * the choice, as in {?1|item|items|}. The public methods find each choice, compute a form number
 * from the parameter and the culture, and let AppendSelectedForm copy that form; when the choice
 * has too few forms, the first form is used. The culture's LCID picks one of several plural rule
 * sets.
 */
using System;
using System.Globalization;
using System.Text;

namespace Quavolia.Common
{
    /// <summary>
    /// Expands gender and plural substitutions inside localized format strings.
    /// </summary>
    public static class LocStringFormatting
    {
        /// <summary>
        /// Implemented by parameters that carry a grammatical gender.
        /// </summary>
        public interface IGender
        {
            /// <summary>
            /// Zero-based form index into a gender choice; GetGenderTxtFormat rejects negative
            /// values.
            /// </summary>
            int Gender { get; }
            /// <summary>
            /// Plural choices read this as a count of 2 when true and 1 when false; for German it
            /// also moves gender 0 to form 3.
            /// </summary>
            bool Plural { get; }
        }

        /// <summary>
        /// Implemented by parameters that carry a plural count.
        /// </summary>
        public interface IPlural
        {
            /// <summary>
            /// Count passed straight to the culture's plural rule.
            /// </summary>
            int Plural { get; }
        }

        private enum PluralFormKind
        {
            TwoFormSingularForOneOnly = 0,
            TwoFormSingularForZeroAndOne = 1,
            ThreeFormsSpecialCaseFor0 = 2,
            ThreeFormsSpecialCaseFor1And2 = 3,
            ThreeFormsSpecialCaseFor00Or20s = 4,
            ThreeFormsSpecialCaseForTwelveThroughNineteen = 5,
            ThreeFormsSpecialCaseForOneTwoThreeFourExceptElevenThroughFourteen = 6,
            ThreeFormsSpecialCaseForOneTwoThreeFour = 7,
            ThreeFormsSpecialCaseForOneAndSomeNumbersWithTwoThreeFour = 8,
        }

        private const string kPluralSubstPrefix = "{?";
        private const string kGenderSubstPrefix = "{@";

        /// <summary>
        /// Shared by all the public methods and cleared on every call by GetStringBuilder; each
        /// caller copies the result out with ToString before returning.
        /// </summary>
        private static readonly StringBuilder builder = new StringBuilder();

        private static StringBuilder GetStringBuilder()
        {
            builder.Length = 0;
            return builder;
        }

        /// <summary>
        /// Appends the form with the given index from a delimited list of forms
        /// (or the first form if there are not that many) and returns the position
        /// just past the closing brace.
        /// </summary>
        private static int AppendSelectedForm(StringBuilder sb, string format, int pos, char delimiter, int form, string kind)
        {
            // pos points just past the delimiter. With delimiter '|', text item|items|} and form
            // 1: the first pass takes item as firstForm; the character after its delimiter is not
            // '}', so formIndex becomes 1. The second pass appends items, stops at '}' and returns
            // the index after it. With form 3, nothing matches in the loop, formIndex ends at 1,
            // and item is appended instead.
            int formIndex = 0;
            string firstForm = null;
            while (true)
            {
                // Every form, including the last, must end with the delimiter; if one does not, a
                // FormatException is thrown.
                int end = format.IndexOf(delimiter, pos);
                if (end < 0)
                {
                    throw new FormatException("Missing delm for " + kind + " subst");
                }
                if (formIndex == 0 || formIndex == form)
                {
                    string text = format.Substring(pos, end - pos);
                    if (formIndex == 0)
                    {
                        firstForm = text;
                    }
                    if (formIndex == form)
                    {
                        sb.Append(text);
                    }
                }
                end++;
                if (end >= format.Length)
                {
                    throw new FormatException("Missing closing '}' for " + kind + " subst");
                }
                if (format[end] == '}')
                {
                    pos = end + 1;
                    break;
                }
                pos = end;
                formIndex++;
            }
            // form can only exceed the last index when nothing was appended in the loop, so at
            // most one form is ever added.
            if (form > formIndex)
            {
                sb.Append(firstForm);
            }
            return pos;
        }

        /// <summary>
        /// Works like the params overload, but with a caller-chosen prefix and one gender for every
        /// choice; the character right after the prefix is always taken as the delimiter, with no
        /// digit index.
        /// </summary>
        public static string GetGenderTxtFormat(string Format, string GenderPrefix, int Gender)
        {
            if (Format == null)
            {
                throw new ArgumentNullException("Format");
            }
            if (GenderPrefix == null)
            {
                throw new ArgumentNullException("GenderPrefix");
            }
            if (Gender < 0)
            {
                throw new ArgumentOutOfRangeException("Gender", "must be >= 0");
            }
            int pos = 0;
            int next = Format.IndexOf(GenderPrefix, pos);
            // A format with no choice is returned as is, before the shared builder is touched.
            if (next < 0)
            {
                return Format;
            }
            StringBuilder sb = GetStringBuilder();
            while (next >= 0)
            {
                if (next - pos > 0)
                {
                    sb.Append(Format, pos, next - pos);
                }
                pos = next + GenderPrefix.Length;
                if (pos >= Format.Length)
                {
                    throw new FormatException("Missing closing '}' for gender subst");
                }
                char delimiter = Format[pos++];
                pos = AppendSelectedForm(sb, Format, pos, delimiter, Gender, "gender");
                next = Format.IndexOf(GenderPrefix, pos);
            }
            sb.Append(Format, pos, Format.Length - pos);
            return sb.ToString();
        }

        public static string GetGenderTxtFormat(CultureInfo Culture, string Format, object[] Params)
        {
            if (Format == null)
            {
                throw new ArgumentNullException("Format");
            }
            int pos = 0;
            // Params is required only once a choice is found, so text with no choice passes even
            // when Params is null.
            int next = Format.IndexOf(kGenderSubstPrefix, pos);
            if (next < 0)
            {
                return Format;
            }
            if (Params == null)
            {
                throw new ArgumentNullException("Params");
            }
            StringBuilder sb = GetStringBuilder();
            while (next >= 0)
            {
                if (next - pos > 0)
                {
                    sb.Append(Format, pos, next - pos);
                }
                pos = next + kGenderSubstPrefix.Length;
                if (pos >= Format.Length)
                {
                    throw new FormatException("Missing closing '}' for gender subst");
                }
                int paramIndex = 0;
                char delimiter = Format[pos++];
                // Only one digit is read, so the index range is 0 to 9; a choice with no digit
                // reads parameter 0.
                if (char.IsDigit(delimiter))
                {
                    paramIndex = delimiter - '0';
                    delimiter = Format[pos++];
                }
                if (paramIndex < 0 || paramIndex >= Params.Length)
                {
                    throw new FormatException(string.Format("Invalid paramater index. Requested={0}, Params.length={1}", paramIndex, Params.Length));
                }
                IGender genderParam = Params[paramIndex] as IGender;
                if (genderParam == null)
                {
                    throw new InvalidCastException(string.Format("Parameter({0}) \"{1}\" does not implement IGender", paramIndex, Params[paramIndex]));
                }
                int gender = GetGenderForCulture(Culture, genderParam);
                // GetGenderForCulture returns the parameter's own Gender or 3, so a negative value
                // here can only come from the parameter itself.
                if (gender < 0)
                {
                    throw new FormatException(string.Format("Parameter({0}) \"{1}\" provided invalid gender={2}", paramIndex, Params[paramIndex], gender));
                }
                pos = AppendSelectedForm(sb, Format, pos, delimiter, gender, "gender");
                next = Format.IndexOf(kGenderSubstPrefix, pos);
            }
            sb.Append(Format, pos, Format.Length - pos);
            return sb.ToString();
        }

        /// <summary>
        /// Masking with 0xFF keeps the primary language id, so every regional German culture takes
        /// this path; a plural gender-0 parameter then selects form 3, and a choice with only three
        /// forms falls back to its first form.
        /// </summary>
        private static int GetGenderForCulture(CultureInfo Culture, IGender Gender)
        {
            // German uses a separate form for plurals of the first gender
            if ((Culture.LCID & 0xFF) != 7)
            {
                return Gender.Gender;
            }
            if (Gender.Gender == 0 && Gender.Plural)
            {
                return 3;
            }
            return Gender.Gender;
        }

        /// <summary>
        /// Culture drives the plural rule, while NumberFormatCulture only supplies separators when
        /// a parameter's count is read from text.
        /// </summary>
        public static string GetPluralsTxtFormat(CultureInfo Culture, CultureInfo NumberFormatCulture, string Format, object[] Params)
        {
            if (Culture == null)
            {
                throw new ArgumentNullException("Culture");
            }
            if (Format == null)
            {
                throw new ArgumentNullException("Format");
            }
            int pos = 0;
            int next = Format.IndexOf(kPluralSubstPrefix, pos);
            if (next < 0)
            {
                return Format;
            }
            if (Params == null)
            {
                throw new ArgumentNullException("Params");
            }
            StringBuilder sb = GetStringBuilder();
            while (next >= 0)
            {
                if (next - pos > 0)
                {
                    sb.Append(Format, pos, next - pos);
                }
                pos = next + kPluralSubstPrefix.Length;
                if (pos >= Format.Length)
                {
                    throw new FormatException("Missing closing '}' for plural subst");
                }
                int paramIndex = 0;
                char delimiter = Format[pos++];
                if (char.IsDigit(delimiter))
                {
                    paramIndex = delimiter - '0';
                    delimiter = Format[pos++];
                }
                if (paramIndex < 0 || paramIndex >= Params.Length)
                {
                    throw new FormatException(string.Format("Invalid paramater index. Requested={0}, Params.length={1}", paramIndex, Params.Length));
                }
                object param = Params[paramIndex];
                int count;
                // IGender is tested first, so a parameter implementing both interfaces counts as 1
                // or 2 according to its Plural flag.
                if (param is IGender)
                {
                    count = ((IGender)param).Plural ? 2 : 1;
                }
                else if (param is IPlural)
                {
                    count = ((IPlural)param).Plural;
                }
                else
                {
                    count = ParsePluralValue(NumberFormatCulture, param);
                }
                int form = GetPluralFormForLocale(Culture, count);
                pos = AppendSelectedForm(sb, Format, pos, delimiter, form, "plural");
                next = Format.IndexOf(kPluralSubstPrefix, pos);
            }
            sb.Append(Format, pos, Format.Length - pos);
            return sb.ToString();
        }

        /// <summary>
        /// Floats and doubles in (0, 1] count as 1, so 0.5 picks the singular form. Other values
        /// truncate toward zero, so 2.7 counts as 2 and -0.5 as 0. Any other type goes through its
        /// ToString text.
        /// </summary>
        private static int ParsePluralValue(CultureInfo NumberFormatCulture, object Value)
        {
            if (Value is int)
            {
                return (int)Value;
            }
            if (Value is float)
            {
                float f = (float)Value;
                return f > 0f && f <= 1f ? 1 : (int)f;
            }
            if (Value is double)
            {
                double d = (double)Value;
                return d > 0d && d <= 1d ? 1 : (int)d;
            }
            return ParsePluralValueFromString(NumberFormatCulture, Value.ToString());
        }

        /// <summary>
        /// Reads the leading integer of formatted text once bracketed segments are skipped. With
        /// en-US separators: 1,234 gives 1234; 3.00 gives 3, since zero fraction digits are
        /// ignored; 0.5 gives 1 and 2.5 gives 2, returned at the first non-zero fraction digit.
        /// Text that does not start with a digit after the brackets, such as -1, throws
        /// FormatException.
        /// </summary>
        private static int ParsePluralValueFromString(CultureInfo NumberFormatCulture, string Value)
        {
            int pos = 0;
            while (pos < Value.Length && Value[pos] == '[')
            {
                pos = ParseColorFormattingFromString(Value, pos + 1);
            }
            if (pos < Value.Length && char.IsDigit(Value[pos]))
            {
                int number = Value[pos++] - '0';
                // Only the first character of each separator string is compared.
                char decimalSeparator = NumberFormatCulture.NumberFormat.NumberDecimalSeparator[0];
                char groupSeparator = NumberFormatCulture.NumberFormat.NumberGroupSeparator[0];
                bool inFraction = false;
                while (pos < Value.Length)
                {
                    char ch = Value[pos++];
                    if (ch == groupSeparator)
                    {
                        continue;
                    }
                    if (ch == decimalSeparator)
                    {
                        inFraction = true;
                        continue;
                    }
                    if (!char.IsDigit(ch))
                    {
                        // Parsing stops at the first other character, so [b]12[/b] yields 12.
                        break;
                    }
                    if (!inFraction)
                    {
                        number = number * 10 + (ch - '0');
                    }
                    else if (ch != '0')
                    {
                        return number == 0 ? 1 : number;
                    }
                }
                return number;
            }
            throw new FormatException(string.Format("Non-numeric parameter=\"{0}\"", Value));
        }

        /// <summary>
        /// StartingIndex is just past an opening '['. The method returns the index after the
        /// matching ']' and recurses for nested pairs, so [a[b]c]5 skips to the 5.
        /// </summary>
        private static int ParseColorFormattingFromString(string Value, int StartingIndex)
        {
            while (StartingIndex < Value.Length)
            {
                if (Value[StartingIndex] == ']')
                {
                    return StartingIndex + 1;
                }
                if (Value[StartingIndex] == '[')
                {
                    StartingIndex = ParseColorFormattingFromString(Value, StartingIndex + 1);
                }
                else
                {
                    StartingIndex++;
                }
            }
            throw new FormatException(string.Format("Numeric parameter has unbalanced '[' ']' characters. parameter=\"{0}\"", Value));
        }

        /// <summary>
        /// The full LCID 1046 is tested before the switch because its low byte is 22, which the
        /// switch maps to the one-only rule. Other cultures are chosen by primary language id
        /// alone, and any id not listed uses TwoFormSingularForOneOnly.
        /// </summary>
        private static PluralFormKind GetPluralKindForLocale(CultureInfo Culture)
        {
            // Brazilian Portuguese
            if (Culture.LCID == 1046)
            {
                return PluralFormKind.TwoFormSingularForZeroAndOne;
            }
            switch (Culture.LCID & 0xFF)
            {
                case 2:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 13:
                case 14:
                case 16:
                case 19:
                case 20:
                case 22:
                case 29:
                case 31:
                case 37:
                case 56:
                    return PluralFormKind.TwoFormSingularForOneOnly;
                case 12:
                    return PluralFormKind.TwoFormSingularForZeroAndOne;
                case 38:
                    return PluralFormKind.ThreeFormsSpecialCaseFor0;
                case 24:
                    return PluralFormKind.ThreeFormsSpecialCaseFor00Or20s;
                case 39:
                    return PluralFormKind.ThreeFormsSpecialCaseForTwelveThroughNineteen;
                case 25:
                case 26:
                case 34:
                case 35:
                    return PluralFormKind.ThreeFormsSpecialCaseForOneTwoThreeFourExceptElevenThroughFourteen;
                case 5:
                case 27:
                    return PluralFormKind.ThreeFormsSpecialCaseForOneTwoThreeFour;
                case 21:
                    return PluralFormKind.ThreeFormsSpecialCaseForOneAndSomeNumbersWithTwoThreeFour;
                case 60:
                    return PluralFormKind.ThreeFormsSpecialCaseFor1And2;
                default:
                    return PluralFormKind.TwoFormSingularForOneOnly;
            }
        }

        /// <summary>
        /// Returns form index 0, 1 or 2 for count n, and the choice in the format must list as many
        /// forms as the rule can return.
        /// </summary>
        private static int GetPluralFormForLocale(CultureInfo Culture, int n)
        {
            switch (GetPluralKindForLocale(Culture))
            {
                // 0 and 1 give form 0; 2 and up give form 1.
                case PluralFormKind.TwoFormSingularForZeroAndOne:
                    return n > 1 ? 1 : 0;
                // 21 gives 0, 11 and 5 give 1, and 0 gives 2.
                case PluralFormKind.ThreeFormsSpecialCaseFor0:
                    return n % 10 == 1 && n % 100 != 11 ? 0 : n != 0 ? 1 : 2;
                case PluralFormKind.ThreeFormsSpecialCaseFor1And2:
                    return n == 1 ? 0 : n == 2 ? 1 : 2;
                // 1 gives 0; 0, 15 and 101 give 1; 20 and 120 give 2.
                case PluralFormKind.ThreeFormsSpecialCaseFor00Or20s:
                    return n == 1 ? 0 : (n == 0 || (n % 100 > 0 && n % 100 < 20)) ? 1 : 2;
                // 21 gives 0; 22 and 105 give 1; 12, 10 and 111 give 2.
                case PluralFormKind.ThreeFormsSpecialCaseForTwelveThroughNineteen:
                    if (n % 10 == 1 && n % 100 != 11)
                    {
                        return 0;
                    }
                    if (n % 10 >= 2 && (n % 100 < 10 || n % 100 >= 20))
                    {
                        return 1;
                    }
                    return 2;
                // 21 gives 0; 3 and 24 give 1; 11, 12 and 25 give 2.
                case PluralFormKind.ThreeFormsSpecialCaseForOneTwoThreeFourExceptElevenThroughFourteen:
                    if (n % 10 == 1 && n % 100 != 11)
                    {
                        return 0;
                    }
                    if (n % 10 >= 2 && n % 10 <= 4 && (n % 100 < 10 || n % 100 >= 20))
                    {
                        return 1;
                    }
                    return 2;
                // 1 gives 0, 2 to 4 give 1, and 0 or 5 and up give 2, with no modulo applied.
                case PluralFormKind.ThreeFormsSpecialCaseForOneTwoThreeFour:
                    return n == 1 ? 0 : (n >= 2 && n <= 4) ? 1 : 2;
                // Only exactly 1 gives 0, so 21 gives 2, while 22 gives 1 and 12 gives 2.
                case PluralFormKind.ThreeFormsSpecialCaseForOneAndSomeNumbersWithTwoThreeFour:
                    if (n == 1)
                    {
                        return 0;
                    }
                    if (n % 10 >= 2 && n % 10 <= 4 && (n % 100 < 10 || n % 100 >= 20))
                    {
                        return 1;
                    }
                    return 2;
                // 0 and every other count except 1 use form 1.
                case PluralFormKind.TwoFormSingularForOneOnly:
                default:
                    return n == 1 ? 0 : 1;
            }
        }
    }
}
