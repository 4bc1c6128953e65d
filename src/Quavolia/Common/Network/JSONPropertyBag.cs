/*
 * Wraps a string-keyed Dictionary<string, object> of JSON-style values and exposes it as both a
 * generic and a non-generic dictionary, with a large family of typed accessors on top. Each
 * TryGetValueAsX looks the key up through TryGetValue, converts whatever stored form it finds
 * (text, doubles, other numerics, nested bags, lists, DataBuffers) and reports whether it
 * succeeded. Reference-type, array and nullable accessors succeed with null when the key holds
 * null and fail only when it is missing or unconvertible, while scalar accessors fail on a stored
 * null. Bags are built empty, from pairs or from JSON text through MiniJSON, and encoded back
 * through ToString, Serialize or the explicit string conversion. SetProperties,
 * SetPropertiesWithDepth2 and UnsetProperty edit the store in place, using null values and dotted
 * paths to remove entries.
 */
namespace Quavolia.Common.Network
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Reflection;

    using Debug = UnityEngine.Debug;

    public partial class JSONPropertyBag : IDictionary<string, object>, IDictionary
    {
        /// <summary>
        /// The single store behind every member. It is readonly, so the reference is fixed after
        /// construction, but the string-parsing constructor adopts a decoded bag's dictionary and
        /// the implicit conversion hands this same instance to callers.
        /// </summary>
        private readonly Dictionary<string, object> m_properties;

        /// <summary>
        /// Read only by TryGetValueAsDataBuffer and TryGetValueAsDataBufferArray, and false by
        /// default. When true, a stored DataBuffer is returned as the same instance even if it is
        /// writable, so a caller writing to it changes what the bag holds.
        /// </summary>
        public bool OPT_NoCopyDataBuffer;

        /// <summary>
        /// Create JSONPropertyBag instance with default size.
        /// </summary>
        public JSONPropertyBag()
        {
            m_properties = new Dictionary<string, object>();
        }

        /// <summary>
        /// Create JSONPropertyBag instance with a custom size.
        /// </summary>
        public JSONPropertyBag(int capacity)
        {
            // The capacity only presizes the dictionary; the bag still grows past it.
            m_properties = new Dictionary<string, object>(capacity);
        }

        /// <summary>
        /// Creates a JSONPropertyBag from IEnumerable source.
        /// </summary>
        /// <param name="items"></param>
        public JSONPropertyBag(IEnumerable<KeyValuePair<string, object>> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }
            m_properties = new Dictionary<string, object>();
            // Pairs go through Add, which writes through the indexer, so a repeated key keeps its
            // last value instead of throwing: ("a", 1) followed by ("a", 2) leaves a = 2.
            foreach (KeyValuePair<string, object> Item in items)
            {
                Add(Item.Key, Item.Value);
            }
        }

        /// <summary>
        /// Creates object from JSON serialized string.
        /// </summary>
        /// <param name="messageData"></param>
        public JSONPropertyBag(string messageData)
        {
            // Only null is rejected; an empty string falls through to an empty dictionary below.
            if (messageData == null)
            {
                throw new ArgumentNullException("messageData");
            }
            // Non-empty text is decoded, and the decoded bag's own dictionary becomes this bag's
            // store as it is. A decoder result that is not a JSONPropertyBag makes the cast or the
            // field access throw.
            m_properties = string.IsNullOrEmpty(messageData) ? new Dictionary<string, object>() : ((JSONPropertyBag)MiniJSON.jsonDecode(messageData)).m_properties;
        }

        /// <summary>
        /// Gets or sets the value of a property by key casted as an object object.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object this[string key]
        {
            // Unlike Dictionary's indexer, a missing key reads as null, so absence and a stored
            // null look the same here; use ContainsKey or TryGetValue to tell them apart.
            get { return GetValue(key); }
            set
            {
                if (key == null)
                {
                    throw new ArgumentNullException("key");
                }
                // Inserts or overwrites. The Add overloads, the IDictionary indexer, Clone,
                // ConvertFrom and the SetProperties methods all write through this setter, so its
                // null-key check covers them.
                m_properties[key] = value;
            }
        }

        /// <summary>
        /// Tests whether the property exists.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool ContainsKey(string key)
        {
            // A null key throws ArgumentNullException from the inner dictionary.
            return m_properties.ContainsKey(key);
        }

        /// <summary>
        /// Gets a property by key.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object GetValue(string key)
        {
            object value;
            // The lookup result is ignored: on a miss TryGetValue leaves value null, and that null
            // is returned.
            m_properties.TryGetValue(key, out value);
            return value;
        }

        /// <summary>
        /// Tests whether a property exists, and retrieves it.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValue(string key, out object value)
        {
            // A missing key returns false; a key holding null returns true with a null value,
            // which the typed Try methods rely on to tell absence from a stored null.
            return m_properties.TryGetValue(key, out value);
        }

        /// <summary>
        /// Gets the value of a property by key casted as an object.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object GetValueAsObject(string key) { return GetValue(key); }

        /// <summary>
        /// Tests whether the value of a property can be casted as an object, and retrieves it.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValueAsObject(string key, out object value) { return TryGetValue(key, out value); }


        /// <summary>
        /// Convert possibly string, double, or int into double
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public static double ConvertObjectToNumber(object v)
        {
            // Null counts as zero rather than as an error, so GetValueAsNumber on a missing key
            // returns 0.
            if (v == null)
                return 0;

            // Text is parsed with invariant culture, so "3.5" gives 3.5 whatever the locale;
            // malformed text throws FormatException instead of giving 0.
            if (v is string)
                return double.Parse((string)v, CultureInfo.InvariantCulture);

            // A boxed double is unboxed directly, without going through Convert.
            if (v is Double)
                return (Double)v;

            return Convert.ToDouble(v);
        }

        /// <summary>
        /// Gets the value of a property by key casted as a double.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public double GetValueAsNumber(string key)
        {
            // There is no failure result: a missing key or a stored null gives 0, while bad text
            // or an unconvertible value throws from ConvertObjectToNumber.
            return ConvertObjectToNumber(GetValue(key));
        }

        /// <summary>
        /// Tests whether the value of a property can be casted as a double, and retrieves it.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValueAsNumber(string key, out double value)
        {
            object v;
            // A stored null fails here, although ConvertObjectToNumber on its own would map it to
            // 0.
            if (TryGetValue(key, out v) && v != null)
            {
                // Conversion can still throw on unparseable text; that exception is not turned
                // into false.
                value = ConvertObjectToNumber(v);
                return true;
            }
            value = 0;
            return false;
        }

        public DataBuffer GetValueAsDataBuffer(string key)
        {
            DataBuffer value;
            TryGetValueAsDataBuffer(key, out value);
            return value;
        }

        /// <summary>
        /// Tests whether the value of a property can be casted as a DataBuffer, and retrieves it.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValueAsDataBuffer(string key, out DataBuffer value)
        {
            object v;
            if (TryGetValue(key, out v))
            {
                if (v != null)
                {
                    DataBuffer db = v as DataBuffer;
                    if (db != null)
                    {
                        // A read-only buffer is handed out as is; a writable one is replaced by a
                        // new DataBuffer built from it unless OPT_NoCopyDataBuffer is set.
                        value = OPT_NoCopyDataBuffer || !db.CanWrite ? db : new DataBuffer(db);
                        return true;
                    }
                    // Byte collections, such as a byte[] or a List<byte>, are wrapped in a new
                    // DataBuffer.
                    ICollection<byte> bytes = v as ICollection<byte>;
                    if (bytes != null)
                    {
                        value = new DataBuffer(bytes);
                        return true;
                    }
                    byte[] array;
                    // Last resort: an IList of numbers or numeric text is converted element by
                    // element through TryGetValueAsByteArray, so a list holding 1.0 and "2"
                    // becomes the bytes 1 and 2.
                    if (TryGetValueAsByteArray(key, out array))
                    {
                        value = new DataBuffer(array);
                        return true;
                    }
                    // Any other value, such as a plain number or a string, fails.
                    value = null;
                    return false;
                }
                else
                {
                    value = null;
                    return true;
                }
            }
            value = null;
            return false;
        }

        public JSONPropertyBag GetValueAsJSONPropertyBag(string key)
        {
            JSONPropertyBag value;
            TryGetValueAsJSONPropertyBag(key, out value);
            return value;
        }

        /// <summary>
        /// Tests whether the value of a property can be casted as a JSONPropertyBag, and retrieves it.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValueAsJSONPropertyBag(string key, out JSONPropertyBag value)
        {
            object v;
            if (TryGetValue(key, out v))
            {
                if (v != null)
                {
                    JSONPropertyBag bag = v as JSONPropertyBag;
                    if (bag != null)
                    {
                        // Returns a new bag over the same entries rather than the stored instance,
                        // so adding or removing keys on the result leaves the stored bag alone,
                        // while nested reference values are still the same objects.
                        value = new JSONPropertyBag(bag.m_properties);
                        return true;
                    }
                    string json = v as string;
                    if (json != null)
                    {
                        // Text is parsed through the explicit string conversion: an empty string
                        // gives an empty bag and non-empty text is decoded as JSON.
                        value = (JSONPropertyBag)json;
                        return true;
                    }
                    // Covers plain dictionaries such as Dictionary<string, object>, whose pairs
                    // are added one by one to a new bag.
                    IEnumerable<KeyValuePair<string, object>> l = v as IEnumerable<KeyValuePair<string, object>>;
                    if (l != null)
                    {
                        value = new JSONPropertyBag(l);
                        return true;
                    }

                    value = null;
                    return false;
                }
                else
                {
                    value = null;
                    return true;
                }
            }
            value = null;
            return false;
        }

        public IList GetValueAsList(string key)
        {
            IList value;
            TryGetValueAsList(key, out value);
            return value;
        }

        public bool TryGetValueAsList(string key, out IList value)
        {
            object v;
            if (!TryGetValue(key, out v))
            {
                value = null;
                return false;
            }

            // Any non-generic collection, including arrays and dictionaries, is copied into a new
            // ArrayList, so changes to the result do not reach the stored collection; a dictionary
            // yields its key/value entries, not only its values.
            ICollection c = v as ICollection;
            if (c != null)
            {
                value = new ArrayList(c);
                return true;
            }
            value = null;
            return v == null;
        }

        /// <summary>
        /// Gets the value of a property by key casted as a bool.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool GetValueAsBoolean(string key)
        {
            bool value;
            TryGetValueAsBoolean(key, out value);
            return value;
        }

        /// <summary>
        /// Tests whether the value of a property can be casted as a bool, and retrieves it.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValueAsBoolean(string key, out bool value)
        {
            object o;
            if (TryGetValue(key, out o) && o != null)
            {
                // Parsed with bool.TryParse, so "true" and "False" work in any letter case while
                // "1" or "yes" fail; numbers are never treated as booleans.
                if (o is string)
                    return bool.TryParse((string)o, out value);
                if (o is bool)
                {
                    value = (bool)o;
                    return true;
                }
            }
            value = false;
            return false;
        }

        public string GetValueAsString(string key)
        {
            string value;
            TryGetValueAsString(key, out value);
            return value;
        }

        /// <summary>
        /// Tests whether the value of a property can be casted as a string, and retrieves it.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValueAsString(string key, out string value)
        {
            object v;
            if (TryGetValue(key, out v))
            {
                if (v == null)
                {
                    value = null;
                    return true;
                }
                // No conversion is made: a stored number or bool fails instead of being formatted
                // as text.
                if (v is string)
                {
                    value = (string)v;
                    return true;
                }
                value = default(string);
                return false;
            }
            value = default(string);
            return false;
        }

        public char GetValueAsChar(string key)
        {
            char value;
            TryGetValueAsChar(key, out value);
            return value;
        }

        /// <summary>
        /// Tests whether the value of a property can be casted as a char, and retrieves it.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValueAsChar(string key, out char value)
        {
            object o;
            if (TryGetValue(key, out o) && o != null)
            {
                // Only a char or a double is accepted; a one-character string fails.
                if (o is char)
                {
                    value = (char)o;
                    return true;
                }
                // The double is truncated to a UTF-16 code unit, so 65.0 gives 'A'.
                if (o is double)
                {
                    value = (char)(double)o;
                    return true;
                }
            }
            value = '\x0';
            return false;
        }

        public byte GetValueAsByte(string key)
        {
            byte value;
            TryGetValueAsByte(key, out value);
            return value;
        }

        /// <summary>
        /// Tests whether the value of a property can be casted as a byte, and retrieves it.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValueAsByte(string key, out byte value)
        {
            object v;
            if (TryGetValue(key, out v) && v != null)
            {
                // Only a byte or a double is accepted; an int, a long or numeric text fails.
                if (v is byte)
                {
                    value = (byte)v;
                    return true;
                }
                // A double is truncated, so 7.9 gives 7.
                if (v is double)
                {
                    value = (byte)(double)v;
                    return true;
                }
            }
            value = 0;
            return false;
        }

        public long GetValueAsInt64(string key)
        {
            long value;
            TryGetValueAsInt64(key, out value);
            return value;
        }

        /// <summary>
        /// Tests whether the value of a property can be casted as a long, and retrieves it.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValueAsInt64(string key, out long value)
        {
            object o;
            if (TryGetValue(key, out o) && o != null)
            {
                // Text uses long.TryParse with the current culture and integer style, so "12"
                // parses but "12.0" fails.
                if (o is string)
                    return long.TryParse((string)o, out value);
                // A double is truncated toward zero, so 3.9 gives 3 and -3.9 gives -3. Other types
                // go through Convert.ToInt64, which rounds halves to even (a float 2.5 gives 2)
                // and throws, rather than returning false, for values it cannot convert or that
                // overflow.
                if (o is double)
                    value = (long)(double)o;
                else if (o is long)
                    value = (long)o;
                else
                    value = Convert.ToInt64(o);
                return true;
            }
            value = 0;
            return false;
        }

        public ulong GetValueAsUInt64(string key)
        {
            ulong value;
            TryGetValueAsUInt64(key, out value);
            return value;
        }

        /// <summary>
        /// Tests whether the value of a property can be casted as an unsigned long, and retrieves it.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValueAsUInt64(string key, out ulong value)
        {
            object o;
            if (TryGetValue(key, out o) && o != null)
            {
                // Same shape as TryGetValueAsInt64; ulong.TryParse rejects a leading minus sign,
                // and Convert.ToUInt64 throws OverflowException for a negative value that is not a
                // double.
                if (o is string)
                    return ulong.TryParse((string)o, out value);
                if (o is double)
                    value = (ulong)(double)o;
                else if (o is ulong)
                    value = (ulong)o;
                else
                    value = Convert.ToUInt64(o);
                return true;
            }
            value = 0;
            return false;
        }

        public int GetValueAsInt32(string key)
        {
            int value;
            TryGetValueAsInt32(key, out value);
            return value;
        }

        /// <summary>
        /// Tests whether the value of a property can be casted as an int, and retrieves it.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValueAsInt32(string key, out int value)
        {
            object o;
            if (TryGetValue(key, out o) && o != null)
            {
                // Mirrors the Int64 path with int bounds; Convert.ToInt32 throws OverflowException
                // when a stored long is above int.MaxValue.
                if (o is string)
                    return int.TryParse((string)o, out value);
                if (o is double)
                    value = (int)(double)o;
                else if (o is int)
                    value = (int)o;
                else
                    value = Convert.ToInt32(o);
                return true;
            }
            value = 0;
            return false;
        }

        public uint GetValueAsUInt32(string key)
        {
            uint value;
            TryGetValueAsUInt32(key, out value);
            return value;
        }

        /// <summary>
        /// Tests whether the value of a property can be casted as an unsigned int, and retrieves it.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValueAsUInt32(string key, out uint value)
        {
            object o;
            if (TryGetValue(key, out o) && o != null)
            {
                // Mirrors the UInt64 path with uint bounds; a stored long 5 becomes 5 through
                // Convert.ToUInt32.
                if (o is string)
                    return uint.TryParse((string)o, out value);
                if (o is double)
                    value = (uint)(double)o;
                else if (o is uint)
                    value = (uint)o;
                else
                    value = Convert.ToUInt32(o);
                return true;
            }
            value = 0U;
            return false;
        }

        public short GetValueAsInt16(string key)
        {
            short value;
            TryGetValueAsInt16(key, out value);
            return value;
        }

        /// <summary>
        /// Tests whether the value of a property can be casted as a short, and retrieves it.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValueAsInt16(string key, out short value)
        {
            object o;
            if (TryGetValue(key, out o) && o != null)
            {
                // Mirrors the Int32 path; Convert.ToInt16 throws OverflowException for an int such
                // as 40000.
                if (o is string)
                    return short.TryParse((string)o, out value);
                if (o is double)
                    value = (short)(double)o;
                else if (o is short)
                    value = (short)o;
                else
                    value = Convert.ToInt16(o);
                return true;
            }
            value = 0;
            return false;
        }

        public ushort GetValueAsUInt16(string key)
        {
            ushort value;
            TryGetValueAsUInt16(key, out value);
            return value;
        }

        /// <summary>
        /// Tests whether the value of a property can be casted as an unsigned short, and retrieves it.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValueAsUInt16(string key, out ushort value)
        {
            object o;
            if (TryGetValue(key, out o) && o != null)
            {
                // Mirrors the UInt32 path; text above 65535 makes ushort.TryParse return false.
                if (o is string)
                    return ushort.TryParse((string)o, out value);
                if (o is double)
                    value = (ushort)(double)o;
                else if (o is ushort)
                    value = (ushort)o;
                else
                    value = Convert.ToUInt16(o);
                return true;
            }
            value = 0;
            return false;
        }

        public float GetValueAsSingle(string key)
        {
            float value;
            TryGetValueAsSingle(key, out value);
            return value;
        }

        /// <summary>
        /// Tests whether the value of a property can be casted as a float, and retrieves it.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValueAsSingle(string key, out float value)
        {
            object o;
            if (TryGetValue(key, out o) && o != null)
            {
                // Unlike the integer accessors, text is parsed with invariant culture and
                // NumberStyles.Float, so "1.5e3" gives 1500 while "1,500" fails.
                if (o is string)
                    return float.TryParse((string)o, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
                // A double is narrowed to float and may lose precision; 0.1, for example, becomes
                // the nearest float.
                if (o is double)
                    value = (float)(double)o;
                else if (o is float)
                    value = (float)o;
                else
                    value = Convert.ToSingle(o);
                return true;
            }
            value = 0;
            return false;
        }

        public double GetValueAsDouble(string key)
        {
            double value;
            TryGetValueAsDouble(key, out value);
            return value;
        }

        /// <summary>
        /// Tests whether the value of a property can be casted as a double, and retrieves it.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValueAsDouble(string key, out double value)
        {
            object o;
            if (TryGetValue(key, out o) && o != null)
            {
                // Same parsing rules as TryGetValueAsSingle; unlike ConvertObjectToNumber, bad
                // text returns false here instead of throwing.
                if (o is string)
                    return double.TryParse((string)o, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
                if (o is double)
                    value = (double)o;
                else
                    value = Convert.ToDouble(o);
                return true;
            }
            value = 0;
            return false;
        }

        public Guid GetValueAsGuid(string key)
        {
            Guid value;
            TryGetValueAsGuid(key, out value);
            return value;
        }

        /// <summary>
        /// Tests whether the value of a property can be casted as a Guid, and retrieves it.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValueAsGuid(string key, out Guid value)
        {
            object o;
            if (TryGetValue(key, out o) && o != null)
            {
                // As in the array and nullable versions, a malformed string throws FormatException.
                if (o is string)
                {
                    value = new Guid((string)o);
                    return true;
                }
                // Any other type, including a byte[], fails.
                if (o is Guid)
                {
                    value = (Guid)o;
                    return true;
                }
            }
            value = Guid.Empty;
            return false;
        }

        public string[] GetValueAsStringArray(string key)
        {
            string[] value;
            TryGetValueAsStringArray(key, out value);
            return value;
        }

        public bool TryGetValueAsStringArray(string key, out string[] value)
        {
            object o;
            if (!TryGetValue(key, out o))
            {
                value = null;
                return false;
            }
            // Any IList is copied into a new string array; each element must already be a string
            // or null, because copying an element of another type into a string[] throws.
            IList l = o as IList;
            if (l != null)
            {
                string[] a = new string[l.Count];
                l.CopyTo(a, 0);
                value = a;
                return true;
            }
            value = null;
            return o == null;
        }

        public JSONPropertyBag[] GetValueAsJSONPropertyBagArray(string key)
        {
            JSONPropertyBag[] value;
            TryGetValueAsJSONPropertyBagArray(key, out value);
            return value;
        }

        public bool TryGetValueAsJSONPropertyBagArray(string key, out JSONPropertyBag[] value)
        {
            object o;
            if (!TryGetValue(key, out o))
            {
                value = null;
                return false;
            }
            IList l = o as IList;
            if (l != null)
            {
                // Elements must already be JSONPropertyBag instances or null and go into the array
                // as the same instances; JSON text elements are not parsed here.
                JSONPropertyBag[] a = new JSONPropertyBag[l.Count];
                l.CopyTo(a, 0);
                value = a;
                return true;
            }
            value = null;
            return o == null;
        }

        public T[] GetValueAsArray<T>(string key)
        {
            T[] value;
            TryGetValueAsArray(key, out value);
            return value;
        }

        /// <summary>
        /// Tests whether the value of a property can be casted as an array, and retrieves it.
        /// </summary>
        /// <typeparam name="T">Any type</typeparam>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValueAsArray<T>(string key, out T[] value)
        {
            object o;
            if (!TryGetValue(key, out o))
            {
                value = null;
                return false;
            }
            // Elements are copied without conversion, so each element's runtime type must fit T:
            // an IList of boxed doubles cannot fill an int[]. TryGetValueAsBooleanArray relies on
            // this overload.
            IList l = o as IList;
            if (l != null)
            {
                T[] a = new T[l.Count];
                l.CopyTo(a, 0);
                value = a;
                return true;
            }
            value = null;
            return o == null;
        }

        public T[] GetValueAsArray<T>(string key, Converter<object, T> Convert)
        {
            T[] value;
            TryGetValueAsArray(key, Convert, out value);
            return value;
        }

        public bool TryGetValueAsArray<T>(string key, Converter<object, T> Convert, out T[] value)
        {
            object o;
            if (!TryGetValue(key, out o))
            {
                value = null;
                return false;
            }
            IList l = o as IList;
            if (l != null)
            {
                T[] a = new T[l.Count];
                for (int i = 0; i < l.Count; ++i)
                {
                    // Each element passes through the caller's converter in order; an exception
                    // from the converter propagates and no array is returned.
                    a[i] = Convert(l[i]);
                }
                value = a;
                return true;
            }
            value = null;
            return o == null;
        }

        public T[] GetValueAsEnumArray<T>(string key)
        {
            T[] value;
            TryGetValueAsEnumArray(key, out value);
            return value;
        }

        public bool TryGetValueAsEnumArray<T>(string key, out T[] value)
        {
            object o;
            if (!TryGetValue(key, out o))
            {
                value = null;
                return false;
            }
            IList l = o as IList;
            if (l != null)
            {
                T[] a = new T[l.Count];
                for (int i = 0; i < l.Count; ++i)
                {
                    // Each element is mapped by InternalConvertToEnum, so names, numbers and enum
                    // values can be mixed in one list, and an unknown name becomes default(T)
                    // rather than failing.
                    a[i] = InternalConvertToEnum<T>(l[i]);
                }
                value = a;
                return true;
            }
            value = null;
            return o == null;
        }

        public byte[] GetValueAsByteArray(string key)
        {
            byte[] value;
            TryGetValueAsByteArray(key, out value);
            return value;
        }

        /// <summary>
        /// If the property stored a DataBuffer, then returns it as an array of bytes.  Otherwise uses TryGetValueAsArray
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValueAsByteArray(string key, out byte[] value)
        {
            // A stored DataBuffer is read in full from its start, db.Length bytes; the Seek and
            // Read leave the buffer's position changed.
            object o = GetValue(key);
            DataBuffer db = o as DataBuffer;
            if (db != null)
            {
                value = new byte[db.Length];
                db.Seek(0, System.IO.SeekOrigin.Begin);
                db.Read(value, 0, value.Length);
                return true;
            }
            // Anything else takes the converting array path: byte elements are kept and other
            // elements go through ConvertObjectToNumber and are truncated, so 3.0 and "4" give 3
            // and 4.
            return TryGetValueAsArray(key, delegate(object v)
            {
                return v is byte ? (byte)v : (byte)ConvertObjectToNumber(v);
            }, out value);
        }

        public bool[] GetValueAsBooleanArray(string key)
        {
            bool[] value;
            TryGetValueAsBooleanArray(key, out value);
            return value;
        }

        public bool TryGetValueAsBooleanArray(string key, out bool[] value)
        {
            // No conversion: elements must be stored as bool, because this uses the copying
            // TryGetValueAsArray overload.
            return TryGetValueAsArray(key, out value);
        }

        public int[] GetValueAsInt32Array(string key)
        {
            int[] value;
            TryGetValueAsInt32Array(key, out value);
            return value;
        }

        public bool TryGetValueAsInt32Array(string key, out int[] value)
        {
            // Boxed ints pass through; every other element goes through ConvertObjectToNumber and
            // is truncated, so 1, 2.7 and "3" give 1, 2 and 3, and a null element gives 0.
            return TryGetValueAsArray(key, delegate(object v)
            {
                return v is int ? (int)v : (int)ConvertObjectToNumber(v);
            }, out value);
        }

        public long[] GetValueAsInt64Array(string key)
        {
            long[] value;
            TryGetValueAsInt64Array(key, out value);
            return value;
        }

        public bool TryGetValueAsInt64Array(string key, out long[] value)
        {
            // Same rules with long, so a double such as 3000000000.0 that is beyond int range
            // still fits.
            return TryGetValueAsArray(key, delegate(object v)
            {
                return v is long ? (long)v : (long)ConvertObjectToNumber(v);
            }, out value);
        }

        public short[] GetValueAsInt16Array(string key)
        {
            short[] value;
            TryGetValueAsInt16Array(key, out value);
            return value;
        }

        public bool TryGetValueAsInt16Array(string key, out short[] value)
        {
            // Same rules with short, truncating after ConvertObjectToNumber.
            return TryGetValueAsArray(key, delegate(object v)
            {
                return v is short ? (short)v : (short)ConvertObjectToNumber(v);
            }, out value);
        }

        public double[] GetValueAsDoubleArray(string key)
        {
            double[] value;
            TryGetValueAsDoubleArray(key, out value);
            return value;
        }

        public bool TryGetValueAsDoubleArray(string key, out double[] value)
        {
            // Every element goes through ConvertObjectToNumber, so a null element becomes 0 and
            // malformed text throws FormatException.
            return TryGetValueAsArray<double>(key, ConvertObjectToNumber, out value);
        }

        public float[] GetValueAsSingleArray(string key)
        {
            float[] value;
            TryGetValueAsSingleArray(key, out value);
            return value;
        }

        public bool TryGetValueAsSingleArray(string key, out float[] value)
        {
            // Every element passes through double first, so even stored floats are widened and
            // then narrowed back.
            return TryGetValueAsArray(key, delegate(object v) { return (float)ConvertObjectToNumber(v); }, out value);
        }

        private DateTime DateTime_Parse(string s)
        {
            // Uses invariant culture and allows surrounding whitespace. A string with an offset is
            // shifted to UTC and one without an offset is taken to be UTC already, so the result's
            // Kind is Utc either way; malformed text throws FormatException.
            return DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        }

        private bool TryConvertToDateTime(object v, out DateTime value)
        {
            if (v != null)
            {
                if (v is string)
                {
                    try
                    {
                        // A parse failure is caught here, and the method still returns true, with
                        // default(DateTime) as the value.
                        value = DateTime_Parse((string)v);
                    }
                    catch (Exception)
                    {
                        value = new DateTime();
                    }
                }
                else if (v is DateTime)
                {
                    // ToUniversalTime treats Local and Unspecified kinds as local time and shifts
                    // them; a Utc value is unchanged.
                    value = ((DateTime)v).ToUniversalTime();
                }
                else
                {
                    // Any other type, such as a number, fails.
                    value = default(DateTime);
                    return false;
                }
                return true;
            }
            value = default(DateTime);
            return false;
        }

        /// <summary>
        /// Gets the value of a property by key casted as a DateTime.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public DateTime GetValueAsDateTime(string key)
        {
            DateTime value;
            TryGetValueAsDateTime(key, out value);
            return value;
        }

        /// <summary>
        /// Tests whether the value of a property can be casted as a DateTime, and retrieves it.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValueAsDateTime(string key, out DateTime value)
        {
            object v;
            // The lookup result is ignored: a missing key leaves v null, which
            // TryConvertToDateTime reports as false.
            TryGetValue(key, out v);
            return TryConvertToDateTime(v, out value);
        }

        public DateTime? GetValueAsNullableDateTime(string key)
        {
            DateTime? value;
            TryGetValueAsNullableDateTime(key, out value);
            return value;
        }

        public bool TryGetValueAsNullableDateTime(string key, out DateTime? value)
        {
            return TryGetValueAsNullable<DateTime>(key, delegate(object v)
            {
                // A stored DateTime is returned as stored, without the UTC shift the non-nullable
                // accessor applies. Text goes through TryConvertToDateTime, and any other type
                // gives default(DateTime) while still counting as success.
                if (v is DateTime)
                    return (DateTime)v;
                DateTime converted;
                TryConvertToDateTime(v, out converted);
                return converted;
            }, out value);
        }

        public TimeSpan GetValueAsTimeSpan(string key)
        {
            TimeSpan value;
            TryGetValueAsTimeSpan(key, out value);
            return value;
        }

        /// <summary>
        /// Tests whether the value of a property can be casted as a TimeSpan, and retrieves it.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValueAsTimeSpan(string key, out TimeSpan value)
        {
            object v;
            TryGetValue(key, out v);
            // As with DateTime, a missing key reaches the converter as null and reports false.
            return TryConvertToTimeSpan(v, out value);
        }

        private bool TryConvertToTimeSpan(object v, out TimeSpan value)
        {
            if (v != null)
            {
                if (v is string)
                {
                    try
                    {
                        // TimeSpan.Parse uses the current culture, so "01:30:00" gives 90 minutes;
                        // unparseable text is caught and gives a zero span that still reports
                        // success.
                        value = TimeSpan.Parse((string)v);
                    }
                    catch (Exception)
                    {
                        value = new TimeSpan();
                    }
                }
                else if (v is TimeSpan)
                {
                    value = (TimeSpan)v;
                }
                else
                {
                    value = default(TimeSpan);
                    return false;
                }
                return true;
            }
            value = default(TimeSpan);
            return false;
        }

        public TimeSpan? GetValueAsNullableTimeSpan(string key)
        {
            TimeSpan? value;
            TryGetValueAsNullableTimeSpan(key, out value);
            return value;
        }

        public bool TryGetValueAsNullableTimeSpan(string key, out TimeSpan? value)
        {
            return TryGetValueAsNullable<TimeSpan>(key, delegate(object v)
            {
                // A stored TimeSpan is returned directly; text goes through TryConvertToTimeSpan
                // and any other type becomes a zero span, all counted as success.
                if (v is TimeSpan)
                    return (TimeSpan)v;
                TimeSpan converted;
                TryConvertToTimeSpan(v, out converted);
                return converted;
            }, out value);
        }

        /// <summary>
        /// Gets the value of a property by key casted as an array of DateTime.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public DateTime[] GetValueAsDateTimeArray(string key)
        {
            DateTime[] value;
            TryGetValueAsDateTimeArray(key, out value);
            return value;
        }

        /// <summary>
        /// Tests whether the value of a property can be casted as an array of DateTime, and retrieves it.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValueAsDateTimeArray(string key, out DateTime[] value)
        {
            object o;
            if (!TryGetValue(key, out o))
            {
                value = null;
                return false;
            }
            if (o == null)
            {
                value = null;
                return true;
            }
            else
            {
                IList l = o as IList;
                if (l == null)
                {
                    value = null;
                    return false;
                }
                else
                {
                    value = new DateTime[l.Count];
                    for (int i = 0; i < l.Count; ++i)
                    {
                        // There is no catch here, so one malformed string throws FormatException
                        // out of the whole call; elements that are neither text nor DateTime
                        // become default(DateTime).
                        if (l[i] is string)
                            value[i] = DateTime_Parse((string)l[i]);
                        else if (l[i] is DateTime)
                            value[i] = ((DateTime)l[i]).ToUniversalTime();
                        else
                            value[i] = default(DateTime);
                    }
                    return true;
                }
            }
        }

        /// <summary>
        /// Gets the value of a property by key casted as an array of Guid.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public Guid[] GetValueAsGuidArray(string key)
        {
            Guid[] value;
            TryGetValueAsGuidArray(key, out value);
            return value;
        }

        /// <summary>
        /// Tests whether the value of a property can be casted as an array of Guid, and retrieves it.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValueAsGuidArray(string key, out Guid[] value)
        {
            object o;
            if (!TryGetValue(key, out o))
            {
                value = null;
                return false;
            }
            if (o == null)
            {
                value = null;
                return true;
            }
            else
            {
                IList l = o as IList;
                if (l == null)
                {
                    value = null;
                    return false;
                }
                else
                {
                    value = new Guid[l.Count];
                    for (int i = 0; i < l.Count; ++i)
                    {
                        // A malformed string element throws FormatException; elements of any other
                        // type become Guid.Empty.
                        if (l[i] is string)
                            value[i] = new Guid((string)l[i]);
                        else if (l[i] is Guid)
                            value[i] = (Guid)l[i];
                        else
                            value[i] = default(Guid);
                    }
                    return true;
                }
            }
        }

        /// <summary>
        /// Gets the value of a property by key casted as an array of DataBuffer
        /// <para>Optimized to prevent array copying if possible.</para>
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public DataBuffer[] GetValueAsDataBufferArray(string key)
        {
            DataBuffer[] value;
            TryGetValueAsDataBufferArray(key, out value);
            return value;
        }

        /// <summary>
        /// Tests whether the value of a property can be casted as an array of DataBuffer, and retrieves it.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValueAsDataBufferArray(string key, out DataBuffer[] value)
        {
            object o;
            if (!TryGetValue(key, out o))
            {
                value = null;
                return false;
            }
            if (o == null)
            {
                value = null;
                return true;
            }
            else
            {
                IList l = o as IList;
                if (l == null)
                {
                    value = null;
                    return false;
                }
                else
                {
                    value = new DataBuffer[l.Count];
                    for (int i = 0; i < l.Count; ++i)
                    {
                        DataBuffer db = l[i] as DataBuffer;
                        if (db != null)
                        {
                            // Same hand-out rule as TryGetValueAsDataBuffer: read-only buffers
                            // and, when OPT_NoCopyDataBuffer is set, all buffers are returned as
                            // the same instance.
                            value[i] = OPT_NoCopyDataBuffer || !db.CanWrite ? db : new DataBuffer(db);
                        }
                        else
                        {
                            // Elements that are neither a DataBuffer nor a byte collection,
                            // numeric lists included, leave their slot null while the call still
                            // succeeds.
                            ICollection<byte> bytes = l[i] as ICollection<byte>;
                            if (bytes != null)
                            {
                                value[i] = new DataBuffer(bytes);
                            }
                        }
                    }

                    return true;
                }
            }
        }

        public T GetValueAsEnum<T>(string key)
        {
            T value;
            TryGetValueAsEnum(key, out value);
            return value;
        }

        public bool TryGetValueAsEnum<T>(string key, out T outVal)
        {
            object v;
            // A stored null fails here, whereas TryGetValueAsNullableEnum succeeds with null.
            if (TryGetValue(key, out v) && v != null)
            {
                outVal = InternalConvertToEnum<T>(v);
                return true;
            }
            outVal = default(T);
            return false;
        }

        private static T InternalConvertToEnum<T>(object v)
        {
            if (v == null)
            {
                return default(T);
            }
            // Names are parsed case-sensitively, and Enum.Parse also accepts numeric text such as
            // "2". An unknown name, or a T that is not an enum, yields default(T) instead of
            // throwing.
            if (v is string)
            {
                try
                {
                    return (T)Enum.Parse(typeof(T), (string)v);
                }
                catch (Exception)
                {
                    return default(T);
                }
            }
            // A value already of type T is returned unchanged.
            if (v is T)
            {
                return (T)v;
            }
            // Numbers are first brought to int: doubles are truncated and other values go through
            // Convert.ToInt32, which throws for values it cannot convert.
            int intVal;
            if (v is double)
            {
                intVal = (int)(double)v;
            }
            else
            {
                intVal = Convert.ToInt32(v);
            }
            // The int is changed to the enum's underlying type before Enum.ToObject, so 2.0
            // becomes the member with value 2. An undefined number still produces an enum value,
            // while one outside the underlying type's range makes Convert.ChangeType throw
            // OverflowException.
            return (T)Enum.ToObject(typeof(T), Convert.ChangeType(intVal, Enum.GetUnderlyingType(typeof(T))));
        }

        public T? GetValueAsNullable<T>(string key, Converter<object, T> Convert) where T : struct
        {
            T? value;
            TryGetValueAsNullable(key, Convert, out value);
            return value;
        }

        public bool TryGetValueAsNullable<T>(string key, Converter<object, T> Convert, out T? value) where T : struct
        {
            object o;
            if (TryGetValue(key, out o))
            {
                if (o == null)
                {
                    value = null;
                }
                else
                {
                    // The converter runs only for non-null values, and any exception it throws
                    // propagates instead of becoming false.
                    value = Convert(o);
                }
                return true;
            }
            value = null;
            return false;
        }

        public T? GetValueAsNullableEnum<T>(string key) where T : struct
        {
            T? value;
            TryGetValueAsNullableEnum(key, out value);
            return value;
        }

        public bool TryGetValueAsNullableEnum<T>(string key, out T? value) where T : struct
        {
            object o;
            if (TryGetValue(key, out o))
            {
                if (o == null)
                {
                    value = null;
                }
                else
                {
                    // Conversion follows InternalConvertToEnum, so an unknown name gives
                    // default(T) and still counts as success.
                    value = InternalConvertToEnum<T>(o);
                }
                return true;
            }
            else
            {
                value = null;
                return false;
            }
        }

        public byte? GetValueAsNullableByte(string key)
        {
            byte? value;
            TryGetValueAsNullableByte(key, out value);
            return value;
        }

        public bool TryGetValueAsNullableByte(string key, out byte? value)
        {
            return TryGetValueAsNullable<byte>(key, delegate(object v)
            {
                // Boxed bytes pass through; other values go through ConvertObjectToNumber and are
                // truncated.
                return v is byte ? (byte)v : (byte)ConvertObjectToNumber(v);
            }, out value);
        }

        public bool? GetValueAsNullableBoolean(string key)
        {
            bool? value;
            TryGetValueAsNullableBoolean(key, out value);
            return value;
        }

        public bool TryGetValueAsNullableBoolean(string key, out bool? value)
        {
            return TryGetValueAsNullable<bool>(key, delegate(object v)
            {
                // A direct unbox: the value must be stored as bool, and text such as "true" throws
                // InvalidCastException instead of being parsed.
                return (bool)v;
            }, out value);
        }

        public long? GetValueAsNullableInt64(string key)
        {
            long? value;
            TryGetValueAsNullableInt64(key, out value);
            return value;
        }

        public bool TryGetValueAsNullableInt64(string key, out long? value)
        {
            return TryGetValueAsNullable<long>(key, delegate(object v)
            {
                // Boxed longs pass through; other values go through ConvertObjectToNumber and are
                // truncated, so 5.9 gives 5.
                return v is long ? (long)v : (long)ConvertObjectToNumber(v);
            }, out value);
        }

        public int? GetValueAsNullableInt32(string key)
        {
            int? value;
            TryGetValueAsNullableInt32(key, out value);
            return value;
        }

        public bool TryGetValueAsNullableInt32(string key, out int? value)
        {
            return TryGetValueAsNullable<int>(key, delegate(object v)
            {
                // Boxed ints pass through; other values are truncated after ConvertObjectToNumber.
                return v is int ? (int)v : (int)ConvertObjectToNumber(v);
            }, out value);
        }

        public short? GetValueAsNullableInt16(string key)
        {
            short? value;
            TryGetValueAsNullableInt16(key, out value);
            return value;
        }

        public bool TryGetValueAsNullableInt16(string key, out short? value)
        {
            return TryGetValueAsNullable<short>(key, delegate(object v)
            {
                // Boxed shorts pass through; other values are truncated after
                // ConvertObjectToNumber.
                return v is short ? (short)v : (short)ConvertObjectToNumber(v);
            }, out value);
        }

        public Guid? GetValueAsNullableGuid(string key)
        {
            Guid? value;
            TryGetValueAsNullableGuid(key, out value);
            return value;
        }

        public bool TryGetValueAsNullableGuid(string key, out Guid? value)
        {
            // Values that are not a Guid are cast to string, so a number throws
            // InvalidCastException and malformed text throws FormatException.
            return TryGetValueAsNullable<Guid>(key, delegate(object v) { return v is Guid ? (Guid)v : new Guid((string)v); }, out value);
        }

        public float? GetValueAsNullableSingle(string key)
        {
            float? value;
            TryGetValueAsNullableSingle(key, out value);
            return value;
        }

        public bool TryGetValueAsNullableSingle(string key, out float? value)
        {
            return TryGetValueAsNullable<float>(key, delegate(object v)
            {
                // Boxed floats pass through; other values go through ConvertObjectToNumber and are
                // narrowed to float.
                return v is float ? (float)v : (float)ConvertObjectToNumber(v);
            }, out value);
        }

        public T DeserializeTo<T>(T Target)
        {
            // Works from the runtime type of Target, so Target must not be null. Only public
            // instance fields whose names match keys are assigned; other fields keep their values
            // and properties are left alone.
            Type t = Target.GetType();
            FieldInfo[] fields = t.GetFields(
                                            BindingFlags.Instance
                                            | BindingFlags.Public
                                            );
            for (int i = 0; i < fields.Length; ++i)
            {
                FieldInfo field = fields[i];
                object v;
                if (TryGetValue(field.Name, out v))
                {
                    // SetValue does no conversion, so a stored double assigned to an int field
                    // throws ArgumentException; keys are looked up by the exact field name.
                    field.SetValue(Target, v);
                }
            }
            return Target;
        }

        /// <summary>
        ///  Non optimal. Each call to this uses reflection.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static JSONPropertyBag ConvertFrom(object obj)
        {
            // Field and property values are stored as returned, with no recursive conversion, so a
            // nested object stays an object rather than becoming a bag. A null obj throws
            // NullReferenceException.
            JSONPropertyBag bag = new JSONPropertyBag();
            Type t = obj.GetType();
            FieldInfo[] fields = t.GetFields(
                                            BindingFlags.Instance
                                            | BindingFlags.Public
                                            );
            for (int i = 0; i < fields.Length; ++i)
            {
                FieldInfo field = fields[i];
                bag[field.Name] = field.GetValue(obj);
            }
            PropertyInfo[] properties = t.GetProperties(
                                                       BindingFlags.Instance
                                                       | BindingFlags.Public
                                                       );
            for (int i = 0; i < properties.Length; ++i)
            {
                PropertyInfo property = properties[i];
                // GetGetMethod() with no arguments returns only a public getter, so properties
                // whose getter is not public are skipped.
                MethodInfo getMethod = property.GetGetMethod();
                // Indexers take arguments, so they are skipped.
                if (getMethod != null && getMethod.GetParameters().Length == 0)
                {
                    // An exception thrown by a getter arrives wrapped in
                    // TargetInvocationException.
                    bag[property.Name] = getMethod.Invoke(obj, null);
                }
            }
            return bag;
        }

        public JSONPropertyBag Clone()
        {
            // Shallow: the new bag has its own dictionary, presized to the current count, but the
            // values are the same objects, so a nested bag or list is shared with the original.
            JSONPropertyBag bag = new JSONPropertyBag(m_properties.Count);
            foreach (KeyValuePair<string, object> property in m_properties)
            {
                bag[property.Key] = property.Value;
            }
            return bag;
        }

        /// <summary>
        /// Slow.
        /// </summary>
        /// <param name="Bag"></param>
        /// <returns></returns>
        public static JSONPropertyBag DeepClone(JSONPropertyBag Bag)
        {
            // Deep copy by round trip through JSON text: the clone holds what decoding the encoded
            // text produces, not the original objects. A null bag gives null.
            return Bag != null ? new JSONPropertyBag(MiniJSON.jsonEncode(Bag.m_properties)) : null;
        }

        /// <summary>
        /// If value is null, remove property
        /// </summary>
        /// <param name="values"></param>
        public void SetProperties(IDictionary<string, object> values)
        {
            // Entries are applied in enumeration order: a null value removes the key (nothing
            // happens if it is absent) and any other value adds or overwrites it. A null values
            // argument throws.
            foreach (KeyValuePair<string, object> pair in values)
            {
                if (pair.Value == null)
                {
                    Remove(pair.Key);
                }
                else
                {
                    this[pair.Key] = pair.Value;
                }
            }
        }

        /// <summary>
        /// If value is null, remove property
        /// </summary>
        /// <param name="values"></param>
        public void SetProperties(JSONPropertyBag values)
        {
            SetProperties(values.m_properties);
        }

        /// <summary>
        /// Merge values with 2-deep nested dict.  
        /// If value is null, remove property.
        /// XXX: Does not work with arrays
        /// </summary>
        /// <param name="values"></param>
        public void SetPropertiesWithDepth2(JSONPropertyBag values)
        {
            // Rejected because the loop below would be changing the very dictionary it enumerates.
            if (object.ReferenceEquals(values, this))
            {
                throw new ArgumentException("values cannot be same instance as this", "values");
            }
            foreach (KeyValuePair<string, object> pair in values)
            {
                if (pair.Value == null)
                {
                    Remove(pair.Key);
                }
                else
                {
                    // A merge happens only when both the incoming and the current value are bags,
                    // and only one level deep. For example, {a:{x:1,y:2}} merged with
                    // {a:{y:null,z:3}} leaves a as {x:1,z:3}; a bag nested inside a is replaced as
                    // a whole.
                    if (pair.Value is JSONPropertyBag)
                    {
                        JSONPropertyBag bag = GetValue(pair.Key) as JSONPropertyBag;
                        // A bag shared with values, as after a shallow Clone, already holds them.
                        if (bag != null && !object.ReferenceEquals(bag, pair.Value))
                        {
                            // The existing nested bag is updated in place, so every holder of that
                            // instance sees the change.
                            bag.SetProperties(pair.Value as JSONPropertyBag);
                            continue;
                        }
                    }
                    {
                        // Reached when the incoming value is not a bag, or when this bag has no
                        // other nested bag at that key. The old value is replaced outright.
                        this[pair.Key] = pair.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Separator for the dotted paths handled by UnsetProperty.
        /// </summary>
        private static readonly char[] unsetCharDelimeter = new char[] { '.' };

        public void UnsetProperties(string[] Properties)
        {
            if (Properties == null)
            {
                throw new ArgumentNullException();
            }
            // Each path is handled on its own: a path that does not resolve is skipped without
            // error, and a null entry throws ArgumentNullException.
            for (int i = 0; i < Properties.Length; ++i)
            {
                UnsetProperty(Properties[i]);
            }
        }

        public void UnsetProperty(string Property)
        {
            if (Property == null)
            {
                throw new ArgumentNullException();
            }
            // split from left, close to O(n * (k + 1)), k is the number of dots
            string[] parts = Property.Split(unsetCharDelimeter, 2);
            // The split yields at most two parts, so "a.b.c" gives "a" and "b.c", and the rest is
            // handled recursively inside the bag at "a". With no dot the key is removed here, so a
            // top-level key that itself contains a dot cannot be removed this way.
            if (parts.Length == 1)
            {
                Remove(parts[0]);
            }
            else
            {
                // If the first segment is missing or does not hold a bag, nothing is removed.
                JSONPropertyBag bag = GetValue(parts[0]) as JSONPropertyBag;
                if (bag != null)
                {
                    bag.UnsetProperty(parts[1]);
                }
            }
        }

        private void CopyPropertiesToDictionary(IDictionary<string, object> dict, IEnumerable<string> propertyKeys)
        {
            foreach (string key in propertyKeys)
            {
                object v;
                // Missing keys are skipped, but a key listed twice makes dict.Add throw
                // ArgumentException, because the second Add finds it already present.
                if (TryGetValue(key, out v))
                {
                    dict.Add(key, v);
                }
            }
        }

        /// <summary>
        /// Same shallow copy as Clone.
        /// </summary>
        public JSONPropertyBag GetProperties() { return Clone(); }

        public JSONPropertyBag GetProperties(IEnumerable<string> propertyKeys)
        {
            JSONPropertyBag bag = new JSONPropertyBag();
            // Writes straight into the new bag's dictionary, bypassing the indexer; the values are
            // the same objects held by this bag.
            CopyPropertiesToDictionary(bag.m_properties, propertyKeys);
            return bag;
        }

        /// <summary>
        /// Encodes the message data.
        /// </summary>
        /// <returns></returns>
        public override string ToString() { return MiniJSON.jsonEncode(m_properties); }

        /// <summary>
        /// Serializes the message data into a string in a buffer.
        /// </summary>
        /// <param name="outChars"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public bool Serialize(char[] outChars, out int length) { return MiniJSON.jsonEncode(m_properties, outChars, out length); }

        /// <summary>
        /// Converts a string to a JSONPropertyBag.
        /// </summary>
        /// <param name="messageData"></param>
        /// <returns></returns>
        public static explicit operator JSONPropertyBag(string messageData)
        {
            // Null or empty text gives an empty bag, so unlike the string constructor a null
            // argument does not throw.
            return string.IsNullOrEmpty(messageData) ? new JSONPropertyBag() : new JSONPropertyBag(messageData);
        }

        /// <summary>
        /// Converts a JSONPropertyBag to a string using MiniJSON.
        /// </summary>
        /// <param name="bag"></param>
        /// <returns></returns>
        public static explicit operator string(JSONPropertyBag bag)
        {
            // A null bag throws NullReferenceException here.
            return MiniJSON.jsonEncode(bag.m_properties);
        }

        /// <summary>
        /// Converts a JSONPropertyBag to a dictionary.  The internal dictionary is exposed.
        /// </summary>
        /// <param name="bag"></param>
        /// <returns></returns>
        public static implicit operator Dictionary<string, object>(JSONPropertyBag bag)
        {
            // Edits made through the returned dictionary change this bag directly; a null bag
            // throws NullReferenceException.
            return bag.m_properties;
        }

        #region IDictionary implementation

        /// <summary>
        /// Unlike Dictionary.Add, an existing key is overwritten rather than rejected, because the
        /// value goes through the indexer; a key that is not a string throws ArgumentException.
        /// </summary>
        public void Add(object key, object value)
        {
            string skey = key as string;
            if (skey == null)
            {
                throw new ArgumentException("key must be a string", "key");
            }
            this[skey] = value;
        }

        public void Clear()
        {
            m_properties.Clear();
        }

        bool IDictionary.Contains(object key)
        {
            string skey = key as string;
            if (skey == null)
            {
                throw new ArgumentException("key must be a string", "key");
            }
            return m_properties.ContainsKey(skey);
        }

        /// <summary>
        /// Enumerates through the inner dictionary's non-generic interface, which yields
        /// DictionaryEntry items.
        /// </summary>
        IDictionaryEnumerator IDictionary.GetEnumerator()
        {
            IDictionary enumerable = m_properties;
            return enumerable.GetEnumerator();
        }

        bool IDictionary.IsFixedSize { get { return false; } }

        /// <summary>
        /// A live view of the inner dictionary's keys, not a snapshot.
        /// </summary>
        ICollection IDictionary.Keys { get { return m_properties.Keys; } }

        /// <summary>
        /// Returns nothing, so removing a missing key is silent.
        /// </summary>
        public void Remove(object key)
        {
            string skey = key as string;
            if (skey == null)
            {
                throw new ArgumentException("key must be a string", "key");
            }
            m_properties.Remove(skey);
        }

        ICollection IDictionary.Values { get { return m_properties.Values; } }

        object IDictionary.this[object key]
        {
            get
            {
                string skey = key as string;
                if (skey == null)
                {
                    throw new ArgumentException("key must be a string", "key");
                }
                // Reads through the string indexer, so a missing key gives null rather than
                // throwing KeyNotFoundException.
                return this[skey];
            }
            set
            {
                string skey = key as string;
                if (skey == null)
                {
                    throw new ArgumentException("key must be a string", "key");
                }
                this[skey] = value;
            }
        }

        /// <summary>
        /// Copying follows the inner dictionary's ICollection.CopyTo, including which element array
        /// types it accepts.
        /// </summary>
        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)m_properties).CopyTo(array, index);
        }

        bool ICollection.IsSynchronized { get { return false; } }

        /// <summary>
        /// Hands out the inner dictionary's sync object; nothing in this class locks on it.
        /// </summary>
        object ICollection.SyncRoot { get { return ((ICollection)m_properties).SyncRoot; } }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_properties.GetEnumerator();
        }

        #endregion

        #region IDictionary<string, object> implementation

        /// <summary>
        /// Same overwrite behaviour as the object overload; a null key throws ArgumentException
        /// rather than ArgumentNullException.
        /// </summary>
        public void Add(string key, object value)
        {
            if (key == null)
            {
                throw new ArgumentException("key must be a string", "key");
            }
            this[key] = value;
        }
        public ICollection<string> Keys { get { return m_properties.Keys; } }
        /// <summary>
        /// Returns false when the key was absent; a null key throws ArgumentException.
        /// </summary>
        public bool Remove(string key)
        {
            if (key == null)
            {
                throw new ArgumentException("key must be a string", "key");
            }
            return m_properties.Remove(key);
        }
        public ICollection<object> Values { get { return m_properties.Values; } }

        void ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item)
        {
            // Overwrites on a duplicate key, like the other Add overloads.
            Add(item.Key, item.Value);
        }

        bool ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item)
        {
            // Both key and value must match, with values compared by object.Equals: two nulls
            // match, but numbers match only as the same boxed type, so a stored 1.0 does not match
            // an int 1.
            return m_properties.ContainsKey(item.Key) && object.Equals(GetValue(item.Key), item.Value);
        }

        void ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
        {
            // No bounds check beyond the array's own: arrayIndex plus Count must fit, or
            // IndexOutOfRangeException is thrown after some entries have been written.
            foreach (KeyValuePair<string, object> item in m_properties)
            {
                array[arrayIndex++] = item;
            }
        }

        public int Count { get { return m_properties.Count; } }
        public bool IsReadOnly { get { return false; } }

        bool ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item)
        {
            // Removes only when the stored value equals item.Value; Contains runs first, so a
            // mismatched value leaves the entry in place.
            return ((ICollection<KeyValuePair<string, object>>)this).Contains(item) && m_properties.Remove(item.Key);
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            // Enumerates the inner dictionary, so adding a key during enumeration makes the next
            // MoveNext throw InvalidOperationException.
            return m_properties.GetEnumerator();
        }
        #endregion
    }
}
