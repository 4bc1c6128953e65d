/*
 * Extension methods that write strings, numbers, dates, booleans, Guids and enums into XmlElement
 * text or XmlAttribute values, and read them back. Each type's array wrappers pass its
 * single-value method as a delegate to one of four generic array routines. An array becomes one
 * child element per item, named "val" by default, and in ordered mode each child carries an index
 * attribute so gaps survive a round trip. Most single-value readers return the type's default when
 * the node or attribute is null or its text fails to parse.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace Quavolia.Common.Serialization {
	public static class XmlSerializationExt {
		// Base delegate types
		public delegate T DeserializeValueFromXmlMethod<T> (XmlNode outerNode);
		/// <summary>
		/// A serializer receives a freshly created element, fills it and must return the element to
		/// append, because the array writers chain AppendArrayIndex onto that return value.
		/// </summary>
		public delegate XmlElement SerializeValueToXmlMethod<T> (XmlElement outerNode, T value);

		// String constants
		private const string kDefaultArrayElementName = "val";
		/// <summary>
		/// Holds the zero-based position of an array item; it is written only in ordered mode and
		/// read back to rebuild gaps.
		/// </summary>
		private const string kArrayIndexAttribute = "_index_";

		// Complex serializers
		public static XmlElement SerializeArrayToXml<T> (this XmlElement outerElem, T[] value, string elemName, SerializeValueToXmlMethod<T> serializeMethod, bool preserveElementOrder) {
			// Appends one child per array item and returns outerElem; a null elemName falls back
			// to "val", while the other null arguments throw.
			if (outerElem == null)
				throw new ArgumentNullException ("outerElem");
			if (value == null)
				throw new ArgumentNullException ("value");
			if (elemName == null)
				elemName = kDefaultArrayElementName;
			if (serializeMethod == null)
				throw new ArgumentNullException ("serializeMethod");

			// Child elements must be created by the document that owns outerElem before
			// AppendChild accepts them.
			XmlDocument doc = outerElem.OwnerDocument;
			Type typeOfT = typeof (T);
			for (int i = 0; i < value.Length; i++) {
				// Null reference items are skipped entirely. In ordered mode the reader restores
				// them from the index gap; otherwise the remaining items close up. For example,
				// {"a", null, "b"} writes two children with indices 0 and 2.
				if (typeOfT.IsValueType || value [i] != null)
					outerElem.AppendChild (serializeMethod (doc.CreateElement (elemName), value [i]).AppendArrayIndex (i, preserveElementOrder));
			}

			return outerElem;
		}

		public static XmlElement SerializeNullableArrayToXml<T> (this XmlElement outerElem, T?[] value, string elemName, SerializeValueToXmlMethod<T> serializeMethod) where T: struct {
			// Items without a value are skipped, and the index attribute is always written, so
			// DeserializeNullableArrayFromXml can put the remaining items back in their positions.
			if (outerElem == null)
				throw new ArgumentNullException ("outerElem");
			if (value == null)
				throw new ArgumentNullException ("value");
			if (elemName == null)
				elemName = kDefaultArrayElementName;
			if (serializeMethod == null)
				throw new ArgumentNullException ("serializeMethod");

			XmlDocument doc = outerElem.OwnerDocument;
			for (int i = 0; i < value.Length; i++) {
				if (value [i].HasValue)
					outerElem.AppendChild (serializeMethod (doc.CreateElement (elemName), value [i].Value).AppendArrayIndex (i, true));
			}

			return outerElem;
		}

		/// <summary>
		/// Rebuilds an array from the children of outerNode named elemName. It returns null when
		/// outerNode is null and throws for a null deserializeMethod.
		/// </summary>
		public static T[] DeserializeArrayFromXml<T> (this XmlNode outerNode, string elemName, DeserializeValueFromXmlMethod<T> deserializeMethod, bool preserveElementOrder) {
			if (outerNode is null)
				return null;

			if (elemName == null)
				elemName = kDefaultArrayElementName;
			if (deserializeMethod == null)
				throw new ArgumentNullException ("deserializeMethod");

			// ChildNodes.Count is only a capacity hint, since it also counts children with other
			// names.
			List<T> items = new List<T> (outerNode.ChildNodes.Count);
			// Ordered mode locates items by their index attribute, so children that lack the
			// attribute are ignored.
			if (preserveElementOrder) {
				// Example: children indexed 0 and 2 give a count of 3, and probing 0, 1 and 2
				// yields {a, default(T), b}.
				int nullIndices = 0;
				// Indices are probed from 0 to the highest index written.
				for (int i = 0, count = GetIndexedArrayLength (outerNode, elemName); i < count; i++) {
					// Builds an XPath such as val[@_index_="2"]; if several children share an
					// index, the first in document order wins.
					XmlNode currNode = outerNode.SelectSingleNode (string.Format ("{0}[@{1}=\"{2}\"]", elemName, kArrayIndexAttribute, i));
					if (currNode == null) {
						// A missing index becomes default(T), such as null for strings or 0 for
						// ints, and nullIndices tracks the current run of such gaps.
						items.Add (default (T));
						nullIndices++;
					} else {
						// A present item resets the run, so only gaps after the last present item
						// remain counted.
						nullIndices = 0;
						items.Add (deserializeMethod (currNode));
					}
				}
				// Trailing gaps are dropped. Because count is one past the highest parsed index, a
				// run here occurs only when that index's text does not match the probe literally,
				// as with "02".
				if (nullIndices > 0)
					items.RemoveRange (items.Count - nullIndices, nullIndices);
			} else {
				// Unordered mode takes every child named elemName in document order, with or
				// without an index attribute.
				XmlNodeList outerNodeList = outerNode.SelectNodes (string.Format ("{0}", elemName));
				for (int i = 0; i < outerNodeList.Count; i++) {
					XmlNode currNode = outerNodeList [i];
					items.Add (deserializeMethod (currNode));
				}
			}

			return items.ToArray ();
		}

		/// <summary>
		/// Uses the same index probing as the ordered array reader, but gaps become null instead of
		/// default(T), so a missing item stays distinct from a stored default.
		/// </summary>
		public static T?[] DeserializeNullableArrayFromXml<T> (this XmlNode outerNode, string elemName, DeserializeValueFromXmlMethod<T> deserializeMethod) where T: struct {
			if (outerNode is null)
				return null;

			if (elemName == null)
				elemName = kDefaultArrayElementName;
			if (deserializeMethod == null)
				throw new ArgumentNullException ("deserializeMethod");

			List<T?> items = new List<T?> (outerNode.ChildNodes.Count);
			int nullIndices = 0;
			for (int i = 0, count = GetIndexedArrayLength (outerNode, elemName); i < count; i++) {
				XmlNode currNode = outerNode.SelectSingleNode (string.Format ("{0}[@{1}=\"{2}\"]", elemName, kArrayIndexAttribute, i));
				if (currNode == null) {
					items.Add (null);
					nullIndices++;
				} else {
					nullIndices = 0;
					items.Add (deserializeMethod (currNode));
				}
			}
			if (nullIndices > 0)
				items.RemoveRange (items.Count - nullIndices, nullIndices);

			return items.ToArray ();
		}

		/// <summary>
		/// One more than the highest index among the indexed children, so gaps before the last
		/// element keep the later elements in place.
		/// </summary>
		private static int GetIndexedArrayLength (XmlNode outerNode, string elemName) {
			// With no indexed children the length stays 0, which yields an empty array.
			int length = 0;
			foreach (XmlNode node in outerNode.SelectNodes (string.Format ("{0}[@{1}]", elemName, kArrayIndexAttribute)))
				length = Math.Max (length, node.Attributes [kArrayIndexAttribute].DeserializeInt32FromXml () + 1);
			return length;
		}

		/// <summary>
		/// Returns the same element so it can be chained after a serializer. Without ordering no
		/// attribute is set, and an ordered reader would then find no items.
		/// </summary>
		private static XmlElement AppendArrayIndex (this XmlElement outerElem, int index, bool preserveElementOrder) {
			if (outerElem == null)
				throw new ArgumentNullException ("outerElem");

			if (preserveElementOrder)
				outerElem.SetAttribute (kArrayIndexAttribute, index.ToString ());
			return outerElem;
		}

		/// <summary>
		/// The attribute overloads set Value directly and return the attribute for chaining.
		/// </summary>
		public static XmlAttribute SerializeInt32ToXml (this XmlAttribute attribute, int value) {
			if (attribute == null)
				throw new ArgumentNullException ("attribute");
			attribute.Value = value.ToString ();
			return attribute;
		}

		public static int DeserializeInt32FromXml (this XmlAttribute attribute) {
			if (attribute is null)
				return 0;

			int intVal;
			// TryParse uses the current culture and leaves intVal at 0 on failure or overflow, and
			// its bool result is ignored.
			int.TryParse (attribute.Value, out intVal);
			return intVal;
		}

		public static XmlAttribute SerializeStringToXml (this XmlAttribute attribute, string value) {
			if (attribute == null)
				throw new ArgumentNullException ("attribute");
			attribute.Value = value;
			return attribute;
		}

		public static string DeserializeStringFromXml (this XmlAttribute attribute) {
			// A missing attribute gives null rather than an empty string.
			return attribute?.Value;
		}

		public static XmlAttribute SerializeGuidToXml (this XmlAttribute attribute, Guid value) {
			if (attribute == null)
				throw new ArgumentNullException ("attribute");
			attribute.Value = value.ToString ();
			return attribute;
		}

		public static Guid DeserializeGuidFromXml (this XmlAttribute attribute) {
			if (attribute is null)
				return new Guid ();

			// Text that is not in a Guid format makes the constructor throw; the exception is
			// caught and yields an empty Guid, the same as a missing attribute.
			try {
				return new Guid (attribute.Value);
			} catch (Exception) {
				return new Guid ();
			}
		}

		public static XmlAttribute SerializeEnumToXml<T> (this XmlAttribute attribute, T value) {
			if (attribute == null)
				throw new ArgumentNullException ("attribute");
			attribute.Value = value.ToString ();
			return attribute;
		}

		public static T DeserializeEnumFromXml<T> (this XmlAttribute attribute) {
			if (attribute is null)
				return default (T);

			try {
				// Enum.Parse here is case-sensitive and also accepts numeric text; any failure,
				// including T not being an enum, returns default(T).
				return (T)Enum.Parse (typeof (T), attribute.Value);
			} catch (Exception) {
				return default (T);
			}
		}

		// -- String --
		public static XmlElement SerializeStringToXml (this XmlElement outerElem, string value) {
			if (outerElem == null)
				throw new ArgumentNullException ("outerElem");
			// Setting InnerText replaces any existing children of outerElem.
			outerElem.InnerText = value;
			return outerElem;
		}

		public static XmlElement SerializeStringArrayToXml (this XmlElement outerElem, string[] value, string elemName) {
			if (outerElem == null)
				throw new ArgumentNullException ("outerElem");
			// String arrays always use ordered mode, so null entries leave index gaps that
			// DeserializeStringArrayFromXml restores as null.
			return outerElem.SerializeArrayToXml <string> (value, elemName, SerializeStringToXml, true);
		}

		public static string DeserializeStringFromXml (this XmlNode outerNode) {
			// Returns the concatenated text of the node and its descendants.
			return outerNode?.InnerText;
		}

		public static string[] DeserializeStringArrayFromXml (this XmlNode outerNode, string elemName) {
			return outerNode.DeserializeArrayFromXml (elemName, DeserializeStringFromXml, true);
		}

		// -- Float --
		public static XmlElement SerializeSingleToXml (this XmlElement outerElem, float value) {
			if (outerElem == null)
				throw new ArgumentNullException ("outerElem");
			// Invariant culture keeps '.' as the decimal separator whatever the machine's locale,
			// matching the parse in DeserializeSingleFromXml.
			outerElem.InnerText = value.ToString ("G", CultureInfo.InvariantCulture);
			return outerElem;
		}

		public static XmlElement SerializeSingleArrayToXml (this XmlElement outerElem, float[] value, string elemName) {
			// A float is a value type, so every element is written with its index.
			return outerElem.SerializeArrayToXml <float> (value, elemName, SerializeSingleToXml, true);
		}

		public static XmlElement SerializeNullableSingleArrayToXml (this XmlElement outerElem, float?[] value, string elemName) {
			return outerElem.SerializeNullableArrayToXml <float> (value, elemName, SerializeSingleToXml);
		}

		public static float DeserializeSingleFromXml (this XmlNode outerNode) {
			if (outerNode is null)
				return 0;

			float floatVal;
			// NumberStyles.Float accepts text like "1.5" or "-2E3" but not thousands separators,
			// and failure reads as 0.
			float.TryParse (outerNode.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out floatVal);
			return floatVal;
		}

		public static float[] DeserializeSingleArrayFromXml (this XmlNode outerNode, string elemName) {
			return outerNode.DeserializeArrayFromXml <float> (elemName, DeserializeSingleFromXml, true);
		}

		public static float?[] DeserializeNullableSingleArrayFromXml (this XmlNode outerNode, string elemName) {
			return outerNode.DeserializeNullableArrayFromXml <float> (elemName, DeserializeSingleFromXml);
		}

		// -- Int32 --
		public static XmlElement SerializeInt32ToXml (this XmlElement outerElem, int value) {
			if (outerElem == null)
				throw new ArgumentNullException ("outerElem");
			outerElem.InnerText = value.ToString ();
			return outerElem;
		}

		public static XmlElement SerializeInt32ArrayToXml (this XmlElement outerElem, int[] value, string elemName) {
			return outerElem.SerializeArrayToXml <int> (value, elemName, SerializeInt32ToXml, true);
		}

		public static XmlElement SerializeNullableInt32ArrayToXml (this XmlElement outerElem, int?[] value, string elemName) {
			return outerElem.SerializeNullableArrayToXml <int> (value, elemName, SerializeInt32ToXml);
		}

		public static int DeserializeInt32FromXml (this XmlNode outerNode) {
			if (outerNode is null)
				return 0;

			int intVal;
			// Empty or malformed text reads as 0 instead of throwing, and so does overflow, such
			// as "3000000000".
			int.TryParse (outerNode.InnerText, out intVal);
			return intVal;
		}

		public static int[] DeserializeInt32ArrayFromXml (this XmlNode outerNode, string elemName) {
			return outerNode.DeserializeArrayFromXml <int> (elemName, DeserializeInt32FromXml, true);
		}

		public static int?[] DeserializeNullableInt32ArrayFromXml (this XmlNode outerNode, string elemName) {
			return outerNode.DeserializeNullableArrayFromXml <int> (elemName, DeserializeInt32FromXml);
		}

		// -- Int64 --
		public static XmlElement SerializeInt64ToXml (this XmlElement outerElem, long value) {
			if (outerElem == null)
				throw new ArgumentNullException ("outerElem");
			outerElem.InnerText = value.ToString ();
			return outerElem;
		}

		public static XmlElement SerializeInt64ArrayToXml (this XmlElement outerElem, long[] value, string elemName) {
			return outerElem.SerializeArrayToXml <long> (value, elemName, SerializeInt64ToXml, true);
		}

		public static XmlElement SerializeNullableInt64ArrayToXml (this XmlElement outerElem, long?[] value, string elemName) {
			return outerElem.SerializeNullableArrayToXml <long> (value, elemName, SerializeInt64ToXml);
		}

		public static long DeserializeInt64FromXml (this XmlNode outerNode) {
			if (outerNode is null)
				return 0;

			long longVal;
			// As with Int32, out-of-range or malformed text reads as 0.
			long.TryParse (outerNode.InnerText, out longVal);
			return longVal;
		}

		public static long[] DeserializeInt64ArrayFromXml (this XmlNode outerNode, string elemName) {
			return outerNode.DeserializeArrayFromXml <long> (elemName, DeserializeInt64FromXml, true);
		}

		public static long?[] DeserializeNullableInt64ArrayFromXml (this XmlNode outerNode, string elemName) {
			return outerNode.DeserializeNullableArrayFromXml <long> (elemName, DeserializeInt64FromXml);
		}

		// -- DateTime --
		public static XmlElement SerializeDateTimeToXml (this XmlElement outerElem, DateTime value) {
			if (outerElem == null)
				throw new ArgumentNullException ("outerElem");
			// ToBinary packs the ticks together with the DateTimeKind into one Int64, and
			// DateTime.FromBinary unpacks both.
			return outerElem.SerializeInt64ToXml (value.ToBinary ());
		}

		public static XmlElement SerializeDateTimeArrayToXml (this XmlElement outerElem, DateTime[] value, string elemName) {
			return outerElem.SerializeArrayToXml <DateTime> (value, elemName, SerializeDateTimeToXml, true);
		}

		public static XmlElement SerializeNullableDateTimeArrayToXml (this XmlElement outerElem, DateTime?[] value, string elemName) {
			return outerElem.SerializeNullableArrayToXml <DateTime> (value, elemName, SerializeDateTimeToXml);
		}

		public static DateTime DeserializeDateTimeFromXml (this XmlNode outerNode) {
			if (outerNode is null)
				return new DateTime ();

			long longVal;
			long.TryParse (outerNode.InnerText, out longVal);
			// Unparsable text leaves 0, which FromBinary turns into the default DateTime, the same
			// result as a null node.
			return DateTime.FromBinary (longVal);
		}

		public static DateTime[] DeserializeDateTimeArrayFromXml (this XmlNode outerNode, string elemName) {
			return outerNode.DeserializeArrayFromXml <DateTime> (elemName, DeserializeDateTimeFromXml, true);
		}

		public static DateTime?[] DeserializeNullableDateTimeArrayFromXml (this XmlNode outerNode, string elemName) {
			return outerNode.DeserializeNullableArrayFromXml <DateTime> (elemName, DeserializeDateTimeFromXml);
		}

		// -- Boolean --
		public static XmlElement SerializeBooleanToXml (this XmlElement outerElem, bool value) {
			if (outerElem == null)
				throw new ArgumentNullException ("outerElem");
			// Writes "True" or "False"; bool.TryParse reads these back case-insensitively, and any
			// other text reads as false.
			outerElem.InnerText = value.ToString ();
			return outerElem;
		}

		public static XmlElement SerializeBooleanArrayToXml (this XmlElement outerElem, bool[] value, string elemName) {
			return outerElem.SerializeArrayToXml <bool> (value, elemName, SerializeBooleanToXml, true);
		}

		public static XmlElement SerializeNullableBooleanArrayToXml (this XmlElement outerElem, bool?[] value, string elemName) {
			return outerElem.SerializeNullableArrayToXml <bool> (value, elemName, SerializeBooleanToXml);
		}

		public static bool DeserializeBooleanFromXml (this XmlNode outerNode) {
			if (outerNode is null)
				return false;

			bool boolVal;
			bool.TryParse (outerNode.InnerText, out boolVal);
			return boolVal;
		}

		public static bool[] DeserializeBooleanArrayFromXml (this XmlNode outerNode, string elemName) {
			return outerNode.DeserializeArrayFromXml <bool> (elemName, DeserializeBooleanFromXml, true);
		}

		public static bool?[] DeserializeNullableBooleanArrayFromXml (this XmlNode outerNode, string elemName) {
			return outerNode.DeserializeNullableArrayFromXml <bool> (elemName, DeserializeBooleanFromXml);
		}

		// -- Guid --
		public static XmlElement SerializeGuidToXml (this XmlElement outerElem, Guid value) {
			if (outerElem == null)
				throw new ArgumentNullException ("outerElem");
			// Guid's default ToString gives the hyphenated form without braces.
			outerElem.InnerText = value.ToString ();
			return outerElem;
		}

		public static Guid DeserializeGuidFromXml (this XmlNode outerNode) {
			if (outerNode is null)
				return new Guid ();

			try {
				// Invalid text is caught and yields an empty Guid, as in the attribute overload.
				return new Guid (outerNode.InnerText);
			} catch (Exception) {
				return new Guid ();
			}
		}

		public static XmlElement SerializeGuidArrayToXml (this XmlElement outerElem, Guid[] value, string elemName) {
			return outerElem.SerializeArrayToXml <Guid> (value, elemName, SerializeGuidToXml, true);
		}

		public static XmlElement SerializeNullableGuidArrayToXml (this XmlElement outerElem, Guid?[] value, string elemName) {
			return outerElem.SerializeNullableArrayToXml <Guid> (value, elemName, SerializeGuidToXml);
		}

		public static Guid[] DeserializeGuidArrayFromXml (this XmlNode outerNode, string elemName) {
			return outerNode.DeserializeArrayFromXml <Guid> (elemName, DeserializeGuidFromXml, true);
		}

		public static Guid?[] DeserializeNullableGuidArrayFromXml (this XmlNode outerNode, string elemName) {
			return outerNode.DeserializeNullableArrayFromXml <Guid> (elemName, DeserializeGuidFromXml);
		}

		// -- General Enum --
		public static XmlElement SerializeEnumToXml <T> (this XmlElement outerElem, T value) {
			if (outerElem == null)
				throw new ArgumentNullException ("outerElem");
			// Stores the member name, so renaming an enum member makes older XML fail Enum.Parse
			// and read back as default(T).
			outerElem.InnerText = value.ToString ();
			return outerElem;
		}

		public static T DeserializeEnumFromXml <T> (this XmlNode outerNode) {
			if (outerNode is null)
				return default (T);

			try {
				return (T)Enum.Parse (typeof (T), outerNode.InnerText);
			} catch (Exception) {
				return default (T);
			}
		}

		public static XmlElement SerializeEnumArrayToXml <T> (this XmlElement outerElem, T[] value, string elemName) {
			return outerElem.SerializeArrayToXml <T> (value, elemName, new SerializeValueToXmlMethod <T> (SerializeEnumToXml <T>), true);
		}

		public static T[] DeserializeEnumArrayFromXml <T> (this XmlNode outerNode, string elemName) {
			return outerNode.DeserializeArrayFromXml <T> (elemName, new DeserializeValueFromXmlMethod <T> (DeserializeEnumFromXml <T>), true);
		}

		/// <summary>
		/// T must be a struct so that T? is Nullable; a non-enum struct compiles, but every item
		/// then reads as default(T).
		/// </summary>
		public static T?[] DeserializeNullableEnumArrayFromXml <T> (this XmlNode outerNode, string elemName) where T: struct {
			return outerNode.DeserializeNullableArrayFromXml <T> (elemName, new DeserializeValueFromXmlMethod <T> (DeserializeEnumFromXml <T>));
		}

		/// <summary>
		/// Writes only items that have a value, each with its index, for
		/// DeserializeNullableEnumArrayFromXml to restore.
		/// </summary>
		public static XmlElement SerializeNullableEnumArrayToXml <T> (this XmlElement outerElem, T?[] value, string elemName) where T: struct {
			return outerElem.SerializeNullableArrayToXml <T> (value, elemName, new SerializeValueToXmlMethod <T> (SerializeEnumToXml <T>));
		}
	}
}
