/*
 * Wraps a plot identifier string in the PlotId value type and its reference twin PlotIdClass, and
 * adds JSONPropertyBag readers that turn a stored value into a PlotId. The readers accept the id
 * as text, as a PlotId or as a PlotIdClass, converting the class through its implicit operator.
 * Empty carries a null Id. Parse, the conversions and the plain reader all fall back to it for
 * empty text, a null PlotIdClass and absent values.
 */
using System;
using System.Collections.Generic;
using Quavolia.Common.Network;
using Quavolia.Common.Serialization;

namespace ShroudDatabase
{
    public struct PlotId : IJSONSerializeHelper
    {
        public string Id;

        /// <summary>
        /// Empty has a null Id, so PlotId("") is a different value because == compares the Id
        /// strings; use Parse to fold empty text into Empty.
        /// </summary>
        public static readonly PlotId Empty = new PlotId(null);

#region Constructor

        public PlotId(string Id) { this.Id = Id; }

#endregion

#region Instance Methods

        public override string ToString() { return Id ?? string.Empty; }
        public override int GetHashCode() { return (Id != null) ? Id.GetHashCode() : base.GetHashCode(); }
        /// <summary>
        /// null and objects that are not a PlotId are not equal.
        /// </summary>
        public override bool Equals(object obj) { return (obj is PlotId) && ((PlotId)obj).Id == Id; }

        /// <summary>
        /// Serializes as the bare Id string, so Empty is written as null.
        /// </summary>
        object IJSONSerializeHelper.CreateJSONSerializableObject()
        {
            return Id;
        }

#endregion
#region Static Methods

        public static bool operator ==(PlotId lhs, PlotId rhs) { return lhs.Id == rhs.Id; }
        public static bool operator !=(PlotId lhs, PlotId rhs) { return lhs.Id != rhs.Id; }

        /// <summary>
        /// Null and "" both give Empty, while any other text is kept as is, including whitespace:
        /// Parse(" ") has Id " ".
        /// </summary>
        public static PlotId Parse(string value) { return System.String.IsNullOrEmpty(value) ? Empty : new PlotId(value); }

#endregion

    }

    /// <summary>
    /// Nullable reference form of PlotId. A null reference and an instance with a null Id both mean
    /// "no id" in equality and in conversion.
    /// </summary>
    public class PlotIdClass
    {
        public readonly string Id;

#region Constructor

        public PlotIdClass(string Id) { this.Id = Id; }

#endregion
#region Instance Methods

        public override string ToString() {
            return Id ?? string.Empty;
        }

        public override int GetHashCode() {
            return Id != null ? Id.GetHashCode() : 0;
        }

        /// <summary>
        /// Objects of other types are not equal. A null argument is accepted and equals an
        /// instance whose Id is null.
        /// </summary>
        public override bool Equals(object obj) {
            if (obj != null && !(obj is PlotIdClass))
                return false;
            return EqualsInternal(this, (PlotIdClass)obj);
        }

        /// <summary>
        /// A missing object reads as a null Id, and String.Compare treats null as equal only to
        /// null, so two null sides match.
        /// </summary>
        private static bool EqualsInternal(PlotIdClass lhs, PlotIdClass rhs)
        {
			string idLhs = (lhs != null) ? lhs.Id : null;
			string idRhs = (rhs != null) ? rhs.Id : null;
			return String.Compare(idLhs, idRhs) == 0;
		}

#endregion
#region Static Methods

        public static implicit operator PlotId(PlotIdClass lhs) {
            return new PlotId(lhs != null ? lhs.Id : null);
        }

        /// <summary>
        /// Empty maps back to null, so null to Empty to null round-trips. PlotId("") still yields
        /// an instance with Id "".
        /// </summary>
        public static explicit operator PlotIdClass(PlotId lhs) {
            return lhs != PlotId.Empty ? new PlotIdClass(lhs.Id) : null;
        }

#endregion
    }
}

namespace Quavolia.Common.Network
{
    public static class PlotIdExt
    {
        /// <summary>
        /// Hands TryGetValueAsNullable a converter that keeps PlotId values and converts
        /// PlotIdClass through the implicit operator. Anything else is treated as a string for
        /// Parse.
        /// </summary>
        public static bool TryGetValueAsNullablePlotId(this Quavolia.Common.Network.JSONPropertyBag Owner, string key, out ShroudDatabase.PlotId? plotId)
        {
            return Owner.TryGetValueAsNullable<ShroudDatabase.PlotId>(key, (v) => {
                return (v is ShroudDatabase.PlotId) ? (ShroudDatabase.PlotId)v :
                    ((v is ShroudDatabase.PlotIdClass) ? (ShroudDatabase.PlotId)(ShroudDatabase.PlotIdClass)v : ShroudDatabase.PlotId.Parse((string)v));
            } , out plotId);
        }

        /// <summary>
        /// Ignores the success flag, so a miss and a failed read both return whatever the Try
        /// method wrote.
        /// </summary>
        public static ShroudDatabase.PlotId? GetValueAsNullablePlotId(this Quavolia.Common.Network.JSONPropertyBag Owner, string key)
        {
            ShroudDatabase.PlotId? plotId;
            TryGetValueAsNullablePlotId(Owner, key, out plotId);
            return plotId;
        }

        /// <summary>
        /// Missing, null, unrecognised and empty-text values all come back as Empty.
        /// </summary>
        public static ShroudDatabase.PlotId GetValueAsPlotId(this Quavolia.Common.Network.JSONPropertyBag Owner, string key)
        {
            ShroudDatabase.PlotId value;
            TryGetValueAsPlotId(Owner, key, out value);
            return value;
        }

        public static bool TryGetValueAsPlotId(this Quavolia.Common.Network.JSONPropertyBag Owner, string key, out ShroudDatabase.PlotId value)
        {
            object objValue;
            if (!Owner.TryGetValue(key, out objValue) || (objValue == null))
            {
                value = ShroudDatabase.PlotId.Empty;
                return false;
            }
            else if (objValue is string)
            {
                // Parsed as list items are, so "" gives Empty.
                value = ShroudDatabase.PlotId.Parse((string)objValue);
                return true;
            }
            else if (objValue is ShroudDatabase.PlotId)
            {
                value = (ShroudDatabase.PlotId)objValue;
                return true;
            }
            else if (objValue is ShroudDatabase.PlotIdClass)
            {
                value = (ShroudDatabase.PlotId)(ShroudDatabase.PlotIdClass)objValue;
                return true;
            }
            else
            {
                // Any other stored type reports false with Empty, whereas the nullable reader
                // passes such values to a string cast.
                value = ShroudDatabase.PlotId.Empty;
                return false;
            }
        }

        public static ShroudDatabase.PlotId[] GetValueAsPlotIdArray(this Quavolia.Common.Network.JSONPropertyBag Owner, string key)
        {
            ShroudDatabase.PlotId[] plotId;
            TryGetValueAsPlotIdArray(Owner, key, out plotId);
            return plotId;
        }

        /// <summary>
        /// Tells three cases apart: a missing key or a non-list value gives null and false, while a
        /// stored null gives null and true. A null array is therefore not by itself a failure.
        /// </summary>
        public static bool TryGetValueAsPlotIdArray(this Quavolia.Common.Network.JSONPropertyBag Owner, string key, out ShroudDatabase.PlotId[] value)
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

            // The output keeps one slot per list item, and items of unknown type become Empty
            // instead of being dropped: ["a", 5, ""] gives [PlotId("a"), Empty, Empty].
            value = new ShroudDatabase.PlotId[valueAsList.Count];
            for (int idx = 0; idx < valueAsList.Count; idx++)
            {
                if (valueAsList[idx] is string)
                {
                    value[idx] = ShroudDatabase.PlotId.Parse((string)valueAsList[idx]);
                }
                else if (valueAsList[idx] is ShroudDatabase.PlotId)
                {
                    value[idx] = (ShroudDatabase.PlotId)valueAsList[idx];
                }
                else if (valueAsList[idx] is ShroudDatabase.PlotIdClass)
                {
                    value[idx] = (ShroudDatabase.PlotId)(ShroudDatabase.PlotIdClass)valueAsList[idx];
                }
                else
                {
                    value[idx] = ShroudDatabase.PlotId.Empty;
                }
            }

            return true;
        }
    }
}
