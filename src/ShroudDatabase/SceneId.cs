/*
 * Names a scene with an optional scenario in the SceneId value type, whose text form is "Name" or
 * "Name/Scenario". It adds SceneIdClass, a reference wrapper holding that text, plus
 * JSONPropertyBag and XML helpers. Serialize and Parse convert between the two forms, and all text
 * input goes through SceneIdExt.Parse, so text, SceneId and SceneIdClass values all end up as
 * SceneId. The default value, Empty, is the only SceneId with a null Name, since both constructors
 * reject null or empty names; Parse and the conversions use it for empty input and absent values.
 */
using System;
using Quavolia.Common.Network;
using Quavolia.Common.Serialization;

namespace ShroudDatabase
{
    public struct SceneId
    {
        public readonly string Name;
        public readonly string Scenario;

        public static readonly SceneId Empty = new SceneId();

#region Constructor

        /// <summary>
        /// Throws ArgumentNullException for "" as well as null, so every constructed value has a
        /// non-empty Name.
        /// </summary>
        public SceneId(string Name) {
            if (String.IsNullOrEmpty(Name)) {
                throw new System.ArgumentNullException("Name");
            }

            this.Name       = Name;
            this.Scenario   = null;
        }

        public SceneId(string Name, string Scenario) {

            if (String.IsNullOrEmpty(Name)) {
                throw new System.ArgumentNullException("Name");
            }
            // A present scenario must be non-empty. For no scenario, use the one-argument
            // constructor, which leaves Scenario null.
            if (String.IsNullOrEmpty(Scenario)) {
                throw new System.ArgumentException("Scenario");
            }

            this.Name       = Name;
            this.Scenario   = Scenario;
        }

#endregion

#region Instance Methods

        /// <summary>
        /// Serialize returns null for Empty, so this yields "" for it.
        /// </summary>
        public override string ToString() {
            return Quavolia.Common.Network.SceneIdExt.Serialize(this) ?? string.Empty;
        }

        /// <summary>
        /// A null Name hashes like "", and Scenario is folded in only when present, so "Town" and
        /// "Town/Night" differ by the scenario's hash.
        /// </summary>
        public override int GetHashCode() {
            int result = (Name != null) ? Name.GetHashCode() : string.Empty.GetHashCode();
            if (Scenario != null) {
                result ^= Scenario.GetHashCode();
            }

			return result;
        }

        public override bool Equals(object obj) {
            if (!(obj is SceneId))
                return false;
            return EqualsInternal(this, (SceneId)obj);
        }

        /// <summary>
        /// String.Compare treats two nulls as equal, so Empty equals only Empty and a missing
        /// scenario never matches a present one.
        /// </summary>
        private static bool EqualsInternal(SceneId lhs, SceneId rhs)
		{
			return String.Compare(lhs.Scenario, rhs.Scenario) == 0 && String.Compare(lhs.Name, rhs.Name) == 0;
		}

#endregion
#region Static Methods

        public static SceneId Parse(string Value) {
            return Quavolia.Common.Network.SceneIdExt.Parse(Value);
        }

		public static bool operator==(SceneId lhs, SceneId rhs)
		{
			return EqualsInternal(lhs, rhs);
		}

		public static bool operator !=(SceneId lhs, SceneId rhs)
		{
			return !EqualsInternal(lhs, rhs);
		}

#endregion
    }

    public class SceneIdClass
    {
        /// <summary>
        /// Holds the serialized form, such as "Town/Night", not a bare name.
        /// </summary>
        public readonly string Id;

#region Constructor

        public SceneIdClass(string Id) { this.Id = Id; }

#endregion
#region Instance Methods

        public override string ToString() { return Id; }

        public override int GetHashCode() { return Id != null ? Id.GetHashCode() : 0; }

        public override bool Equals(object obj) {
            if (obj != null && !(obj is SceneIdClass))
                return false;
			return EqualsInternal(this, (SceneIdClass)obj);
		}

        /// <summary>
        /// Comparing to (SceneIdClass)null goes through the overloaded ==, which also counts an
        /// instance with a null Id as null. The result is the same here because such an Id is null
        /// either way.
        /// </summary>
        private static bool EqualsInternal(SceneIdClass lhs, SceneIdClass rhs)
		{
            string idLhs = (lhs != (SceneIdClass)null) ? lhs.Id : null;
            string idRhs = (rhs != (SceneIdClass)null) ? rhs.Id : null;
			return String.Compare(idLhs, idRhs) == 0;
		}

#endregion

#region Static Methods

        /// <summary>
        /// Null, a null Id and "" all map to Empty. Other text is parsed, so "Town/Night" gives
        /// Name "Town" and Scenario "Night".
        /// </summary>
        public static implicit operator SceneId(SceneIdClass lhs)
        {
            if (lhs == (SceneIdClass)null || String.IsNullOrEmpty(lhs.Id))
            {
                return SceneId.Empty;
            }

            return Quavolia.Common.Network.SceneIdExt.Parse(lhs.Id);
        }

        /// <summary>
        /// Empty becomes a null reference, so converting back gives Empty again.
        /// </summary>
        public static explicit operator SceneIdClass(SceneId lhs) {
            if (lhs == SceneId.Empty) {
                return null;
            }

            return new SceneIdClass(Quavolia.Common.Network.SceneIdExt.Serialize(lhs));
        }

        /// <summary>
        /// A null reference equals an instance whose Id is null, matching Equals. Otherwise the Ids
        /// are compared, with null equal only to null.
        /// </summary>
        public static bool operator ==(SceneIdClass lhs, SceneIdClass rhs)
        {
            if (object.ReferenceEquals(lhs, rhs))
            {
	            return true;
            }

            if (object.ReferenceEquals(lhs, null))
            {
	            return rhs.Id == null;
            }

            if (object.ReferenceEquals(rhs, null))
            {
	            return lhs.Id == null;
            }

			return String.Compare(lhs.Id, rhs.Id) == 0;
		}

		public static bool operator !=(SceneIdClass lhs, SceneIdClass rhs)
		{
			return !(lhs == rhs);
		}

#endregion
    }
}

namespace Quavolia.Common.Network
{
    public static class SceneIdExt
    {
        public static bool TryGetValueAsNullableSceneId(this Quavolia.Common.Network.JSONPropertyBag Owner, string key, out ShroudDatabase.SceneId? sceneId)
        {
            // Unlike the PlotId version, unknown types map to Empty instead of being cast to
            // string.
            return Owner.TryGetValueAsNullable<ShroudDatabase.SceneId>(key, (v) => {
                return (v is ShroudDatabase.SceneId) ? (ShroudDatabase.SceneId)v :
                    ((v is ShroudDatabase.SceneIdClass) ? (ShroudDatabase.SceneId)(ShroudDatabase.SceneIdClass)v :
                    ((v is string) ? Parse((string)v) : ShroudDatabase.SceneId.Empty));
            } , out sceneId);
        }

        public static ShroudDatabase.SceneId? GetValueAsNullableSceneId(this Quavolia.Common.Network.JSONPropertyBag Owner, string key)
        {
            ShroudDatabase.SceneId? sceneId;
            TryGetValueAsNullableSceneId(Owner, key, out sceneId);
            return sceneId;
        }

        public static ShroudDatabase.SceneId GetValueAsSceneId(this Quavolia.Common.Network.JSONPropertyBag Owner, string key)
        {
            ShroudDatabase.SceneId value;
            TryGetValueAsSceneId(Owner, key, out value);
            return value;
        }

        /// <summary>
        /// A stored string is parsed, so "" gives Empty with true. A missing key, a stored null or
        /// any other type gives Empty with false.
        /// </summary>
        public static bool TryGetValueAsSceneId(this Quavolia.Common.Network.JSONPropertyBag Owner, string key, out ShroudDatabase.SceneId value)
        {
            object objValue;
            if (Owner.TryGetValue(key, out objValue) && (objValue != null))
            {
                if (objValue is string)
                {
                    value = Parse((string)objValue);
                    return true;
                }
                else if (objValue is ShroudDatabase.SceneId)
                {
                    value = (ShroudDatabase.SceneId)objValue;
                    return true;
                }
                else if (objValue is ShroudDatabase.SceneIdClass)
                {
                    value = (ShroudDatabase.SceneId)(ShroudDatabase.SceneIdClass)objValue;
                    return true;
                }
                else
                {
                    value = ShroudDatabase.SceneId.Empty;
                    return false;
                }
            }
            else
            {
                value = ShroudDatabase.SceneId.Empty;
                return false;
            }
        }

        public static ShroudDatabase.SceneId[] GetValueAsSceneIdArray(this Quavolia.Common.Network.JSONPropertyBag Owner, string key)
        {
            ShroudDatabase.SceneId[] sceneIds;
            TryGetValueAsSceneIdArray(Owner, key, out sceneIds);
            return sceneIds;
        }

        /// <summary>
        /// Missing or non-list values give null and false, and a stored null gives null and true.
        /// Each list item becomes one SceneId, with unknown types becoming Empty.
        /// </summary>
        public static bool TryGetValueAsSceneIdArray(this Quavolia.Common.Network.JSONPropertyBag Owner, string key, out ShroudDatabase.SceneId[] value)
        {
            object outValue;
            if (!Owner.TryGetValue(key, out outValue))
            {
                value = null;
                return false;
            }
            else if (outValue == null)
            {
                value = null;
                return true;
            }

            System.Collections.IList valueAsList = outValue as System.Collections.IList;
            if (valueAsList == null)
            {
                value = null;
                return false;
            }

            value = new ShroudDatabase.SceneId[valueAsList.Count];
            for (int idx = 0; idx < valueAsList.Count; ++idx)
            {
                if (valueAsList[idx] is string)
                {
                    value[idx] = ShroudDatabase.SceneId.Parse((string)valueAsList[idx]);
                }
                else if (valueAsList[idx] is ShroudDatabase.SceneId)
                {
                    value[idx] = (ShroudDatabase.SceneId)valueAsList[idx];
                }
				else if (valueAsList[idx] is ShroudDatabase.SceneIdClass)
                {
                    value[idx] = (ShroudDatabase.SceneId)(ShroudDatabase.SceneIdClass)valueAsList[idx];
                }
                else
                {
                    value[idx] = ShroudDatabase.SceneId.Empty;
                }
            }

            return true;
        }

        /// <summary>
        /// Writes "Name" when there is no scenario, so Empty serializes to null, and
        /// "Name/Scenario" otherwise.
        /// </summary>
        public static string Serialize(this ShroudDatabase.SceneId SceneId)
        {
            if (SceneId.Scenario == null) {
                return SceneId.Name;
            }
            else {
                return (SceneId.Name ?? string.Empty) + "/" + SceneId.Scenario;
            }
        }

        /// <summary>
        /// Splits at the first '/' only. "Town" gives a name-only id, and "Town/Night/2" gives Name
        /// "Town" with Scenario "Night/2". A leading '/' leaves an empty name, which the
        /// constructor rejects with ArgumentNullException.
        /// </summary>
        public static ShroudDatabase.SceneId Parse(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return ShroudDatabase.SceneId.Empty;
            }

            int tokenLoc = value.IndexOf('/');
            if (tokenLoc < 0)
            {
                return new ShroudDatabase.SceneId(value);
            }

            // Step over the token
            string name = value.Substring(0, tokenLoc);
            // scenarioLen is 0 when '/' is the last character: "Town/" has tokenLoc 4, offset 5
            // and length 5 - 5 = 0, so it yields plain "Town".
            int scenarioOffset = tokenLoc + 1;
            int scenarioLen = value.Length - scenarioOffset;
            return scenarioLen > 0 ?
                new ShroudDatabase.SceneId(name, value.Substring(scenarioOffset, scenarioLen)) :
                new ShroudDatabase.SceneId(name);

        }
    }
}

namespace Quavolia.Common.Serialization
{
    /// <summary>
    /// Stores the serialized text in an element's inner text or an attribute's value, and reads it
    /// back with Parse. A null node or attribute reads as Empty, as does empty text, while writing
    /// into a null target throws.
    /// </summary>
    public static class SceneIdXmlSerializationExt
    {
        public static System.Xml.XmlElement SerializeSceneIdToXml(this System.Xml.XmlElement outerElem, ShroudDatabase.SceneId value)
        {
            if (outerElem == null)
            {
                throw new ArgumentNullException("outerElem");
            }
            outerElem.InnerText = value.Serialize();
            return outerElem;
        }

        public static ShroudDatabase.SceneId DeserializeSceneIdFromXml(this System.Xml.XmlNode outerNode)
        {
            return outerNode == null ? ShroudDatabase.SceneId.Empty : Quavolia.Common.Network.SceneIdExt.Parse(outerNode.InnerText);
        }

        public static System.Xml.XmlAttribute SerializeSceneIdToXml(this System.Xml.XmlAttribute attribute, ShroudDatabase.SceneId value)
        {
            if (attribute == null)
            {
                throw new ArgumentNullException("attribute");
            }
            attribute.Value = value.Serialize();
            return attribute;
        }

        public static ShroudDatabase.SceneId DeserializeSceneIdFromXml(this System.Xml.XmlAttribute attribute)
        {
            return attribute == null ? ShroudDatabase.SceneId.Empty : Quavolia.Common.Network.SceneIdExt.Parse(attribute.Value);
        }
    }
}
