namespace Quavolia.Common.Network
{
    using System;
    using System.Collections;
    using System.Globalization;
    using System.Text;

    /// <summary>
    /// Reads and writes JSON text. Decoding gives a JSONPropertyBag for an object, an ArrayList
    /// for an array, a double for every number, and bool, string or null for the rest; malformed
    /// text gives null. Safe to call from any thread.
    /// </summary>
    public static class MiniJSON
    {
        /// <summary>
        /// Decodes JSON text. Returns null when the text is not one well-formed JSON value.
        /// </summary>
        public static object jsonDecode(string json)
        {
            return jsonDecode(json.ToCharArray(), json.Length);
        }

        /// <summary>
        /// Decodes the first length characters of json. Returns null when they are not one
        /// well-formed JSON value.
        /// </summary>
        public static object jsonDecode(char[] json, int length)
        {
            object value;
            return new Parser(json, length).ParseDocument(out value) ? value : null;
        }

        /// <summary>
        /// Encodes a value as JSON text. Dictionaries become objects and other collections
        /// arrays; an IJSONSerializeHelper is written as its CreateJSONSerializableObject(), a
        /// DataBuffer as an array of its bytes, enums and numbers as invariant-culture numbers, a
        /// char as the number of its code unit, and any other value as the string of its
        /// invariant-culture ToString().
        /// </summary>
        public static string jsonEncode(object json)
        {
            StringBuilder builder = new StringBuilder();
            SerializeValue(json, builder);
            return builder.ToString();
        }

        /// <summary>
        /// Encodes a value as JSON text into outChars. Returns false, with length 0, when the text
        /// does not fit; nothing is written past the end of outChars.
        /// </summary>
        public static bool jsonEncode(object json, char[] outChars, out int length)
        {
            StringBuilder builder = new StringBuilder();
            SerializeValue(json, builder);
            if (builder.Length > outChars.Length)
            {
                length = 0;
                return false;
            }
            length = builder.Length;
            builder.CopyTo(0, outChars, 0, length);
            return true;
        }

        private static void SerializeValue(object value, StringBuilder builder)
        {
            // Enums report the type code of their underlying integer, so they are written as
            // numbers, which GetValueAsEnum and the integer getters both read back.
            switch (Convert.GetTypeCode(value))
            {
                case TypeCode.Empty:
                case TypeCode.DBNull:
                    builder.Append("null");
                    return;
                case TypeCode.Boolean:
                    builder.Append(Convert.ToBoolean(value) ? "true" : "false");
                    return;
                case TypeCode.String:
                    SerializeString(Convert.ToString(value, CultureInfo.InvariantCulture), builder);
                    return;
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Decimal:
                    builder.Append(Convert.ToDecimal(value).ToString(CultureInfo.InvariantCulture));
                    return;
                case TypeCode.Char:
                    // TryGetValueAsChar reads a number back as its code unit, but not a string.
                    builder.Append(((int)Convert.ToChar(value)).ToString(CultureInfo.InvariantCulture));
                    return;
                case TypeCode.Single:
                    // "R" keeps every digit needed to read the same value back.
                    builder.Append(Convert.ToSingle(value).ToString("R", CultureInfo.InvariantCulture));
                    return;
                case TypeCode.Double:
                    builder.Append(Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture));
                    return;
            }

            IJSONSerializeHelper helper = value as IJSONSerializeHelper;
            if (helper != null)
            {
                SerializeValue(helper.CreateJSONSerializableObject(), builder);
                return;
            }

            IDictionary dictionary = value as IDictionary;
            if (dictionary != null)
            {
                SerializeObject(dictionary, builder);
                return;
            }

            // Only the buffer's contents are written: Length bytes from its Origin.
            DataBuffer buffer = value as DataBuffer;
            if (buffer != null)
            {
                SerializeArray(new ArraySegment<byte>(buffer.GetBuffer(), buffer.Origin, (int)buffer.Length), builder);
                return;
            }

            IEnumerable list = value as IEnumerable;
            if (list != null)
            {
                SerializeArray(list, builder);
                return;
            }

            // Ids, TimeSpan, DateTime and the like are read back from their string form.
            SerializeString(Convert.ToString(value, CultureInfo.InvariantCulture), builder);
        }

        private static void SerializeObject(IDictionary dictionary, StringBuilder builder)
        {
            builder.Append('{');
            bool first = true;
            foreach (DictionaryEntry entry in dictionary)
            {
                if (!first)
                    builder.Append(',');
                SerializeString(Convert.ToString(entry.Key, CultureInfo.InvariantCulture), builder);
                builder.Append(':');
                SerializeValue(entry.Value, builder);
                first = false;
            }
            builder.Append('}');
        }

        private static void SerializeArray(IEnumerable list, StringBuilder builder)
        {
            builder.Append('[');
            bool first = true;
            foreach (object item in list)
            {
                if (!first)
                    builder.Append(',');
                SerializeValue(item, builder);
                first = false;
            }
            builder.Append(']');
        }

        private static void SerializeString(string s, StringBuilder builder)
        {
            builder.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': builder.Append("\\\""); break;
                    case '\\': builder.Append("\\\\"); break;
                    case '\b': builder.Append("\\b"); break;
                    case '\f': builder.Append("\\f"); break;
                    case '\n': builder.Append("\\n"); break;
                    case '\r': builder.Append("\\r"); break;
                    case '\t': builder.Append("\\t"); break;
                    default:
                        if (c < ' ')
                            builder.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                        else
                            builder.Append(c);
                        break;
                }
            }
            builder.Append('"');
        }

        /// <summary>
        /// Reads one JSON value from the start of a character buffer. Each Parse method returns
        /// false on malformed input, after which the parser is not used again.
        /// </summary>
        private class Parser
        {
            private readonly char[] json;
            private readonly int length;
            private readonly StringBuilder builder = new StringBuilder();
            private int index;

            public Parser(char[] json, int length)
            {
                this.json = json;
                this.length = length;
            }

            /// <summary>
            /// The value may be surrounded by white space, but nothing else may follow it.
            /// </summary>
            public bool ParseDocument(out object value)
            {
                if (!ParseValue(out value))
                    return false;
                SkipWhiteSpace();
                return index == length;
            }

            private void SkipWhiteSpace()
            {
                while (index < length && char.IsWhiteSpace(json[index]))
                    ++index;
            }

            private bool ParseValue(out object value)
            {
                SkipWhiteSpace();
                value = null;
                if (index >= length)
                    return false;
                switch (json[index])
                {
                    case '{':
                        return ParseObject(out value);
                    case '[':
                        return ParseArray(out value);
                    case '"':
                        string s;
                        bool parsed = ParseString(out s);
                        value = s;
                        return parsed;
                    case 't':
                        value = true;
                        return ParseWord("true");
                    case 'f':
                        value = false;
                        return ParseWord("false");
                    case 'n':
                        return ParseWord("null");
                    default:
                        return ParseNumber(out value);
                }
            }

            private bool ParseWord(string word)
            {
                if (length - index < word.Length)
                    return false;
                for (int i = 0; i < word.Length; ++i)
                {
                    if (json[index + i] != word[i])
                        return false;
                }
                index += word.Length;
                return true;
            }

            private bool ParseNumber(out object value)
            {
                // The characters a number can hold are taken first; double.TryParse then rejects
                // any badly formed run such as "1-2" or "e".
                int start = index;
                while (index < length && "0123456789+-.eE".IndexOf(json[index]) >= 0)
                    ++index;
                double number = 0;
                bool parsed = index > start && double.TryParse(new string(json, start, index - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number);
                value = number;
                return parsed;
            }

            private bool ParseString(out string value)
            {
                value = null;
                builder.Length = 0;
                ++index; // opening quote
                while (index < length)
                {
                    char c = json[index++];
                    if (c == '"')
                    {
                        value = builder.ToString();
                        return true;
                    }
                    if (c != '\\')
                    {
                        builder.Append(c);
                        continue;
                    }
                    if (index >= length)
                        return false;
                    switch (json[index++])
                    {
                        case '"': builder.Append('"'); break;
                        case '\\': builder.Append('\\'); break;
                        case '/': builder.Append('/'); break;
                        case 'b': builder.Append('\b'); break;
                        case 'f': builder.Append('\f'); break;
                        case 'n': builder.Append('\n'); break;
                        case 'r': builder.Append('\r'); break;
                        case 't': builder.Append('\t'); break;
                        case 'u':
                            int code;
                            if (length - index < 4 || !int.TryParse(new string(json, index, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                                return false;
                            builder.Append((char)code);
                            index += 4;
                            break;
                        default:
                            return false;
                    }
                }
                // The closing quote is missing.
                return false;
            }

            private bool ParseArray(out object value)
            {
                ArrayList list = new ArrayList();
                value = list;
                ++index; // [
                SkipWhiteSpace();
                if (index < length && json[index] == ']')
                {
                    ++index;
                    return true;
                }
                while (true)
                {
                    object item;
                    if (!ParseValue(out item))
                        return false;
                    list.Add(item);
                    SkipWhiteSpace();
                    if (index >= length)
                        return false;
                    char c = json[index++];
                    if (c == ']')
                        return true;
                    if (c != ',')
                        return false;
                }
            }

            private bool ParseObject(out object value)
            {
                JSONPropertyBag bag = new JSONPropertyBag();
                value = bag;
                ++index; // {
                SkipWhiteSpace();
                if (index < length && json[index] == '}')
                {
                    ++index;
                    return true;
                }
                while (true)
                {
                    // A repeated key keeps the last value, as the bag's indexer overwrites.
                    string key;
                    object item;
                    SkipWhiteSpace();
                    if (index >= length || json[index] != '"' || !ParseString(out key))
                        return false;
                    SkipWhiteSpace();
                    if (index >= length || json[index++] != ':')
                        return false;
                    if (!ParseValue(out item))
                        return false;
                    bag[key] = item;
                    SkipWhiteSpace();
                    if (index >= length)
                        return false;
                    char c = json[index++];
                    if (c == '}')
                        return true;
                    if (c != ',')
                        return false;
                }
            }
        }
    }
}
