/*
 * Identifies a plot by scene, plot and user id in the immutable PlotRef, and converts it to and
 * from a three-key JSONPropertyBag ("sc", "pl", "us"). ToString and the JSON serialize hook both
 * go through ToJSON. The readers accept the reference as JSON text, as a PlotRef or as a bag, and
 * rebuild it with FromJSON.
 */
using System;
using Quavolia.Common.Network;
using Quavolia.Common.Serialization;


namespace ShroudDatabase
{
    public class PlotRef : IJSONSerializeHelper
    {
#region Constructor

        public PlotRef(SceneId SceneId, PlotId PlotId, MongoObjectId UserId) {
            this.SceneId = SceneId;
            this.PlotId = PlotId;
            this.UserId = UserId;
        }

#endregion
#region Instance Methods

        /// <summary>
        /// Gives the JSON text of the three-key bag, which Parse reads back.
        /// </summary>
        public override string ToString() { return PlotRefExt.Serialize(this); }

        /// <summary>
        /// null and objects of other types compare false.
        /// </summary>
        public override bool Equals(object obj) { return EqualsInternal(this, obj as PlotRef); }
        /// <summary>
        /// XORs the three field hashes, so references that compare equal field by field hash alike.
        /// </summary>
        public override int GetHashCode() {
            int hash = SceneId.GetHashCode();
            hash ^= PlotId.GetHashCode();
            hash ^= UserId.GetHashCode();
            return hash;
        }

        /// <summary>
        /// Handles null on either side so == and != work with null operands: two nulls are equal,
        /// and one null is not.
        /// </summary>
        private static bool EqualsInternal(PlotRef lhs, PlotRef rhs) {
            if (object.ReferenceEquals(lhs, rhs))
	            return true;
            if (object.ReferenceEquals(lhs, null) || object.ReferenceEquals(rhs, null))
	            return false;
            return lhs.SceneId == rhs.SceneId && lhs.PlotId == rhs.PlotId && lhs.UserId == rhs.UserId;
        }

        object IJSONSerializeHelper.CreateJSONSerializableObject()
        {
            return PlotRefExt.ToJSON(this);
        }

#endregion
#region Static Methods

        public static bool operator ==(PlotRef lhs, PlotRef rhs)
        {
	        return EqualsInternal(lhs, rhs);
        }

        public static bool operator !=(PlotRef lhs, PlotRef rhs)
        {
	        return !EqualsInternal(lhs, rhs);
        }

#endregion

#region Data

        public readonly SceneId SceneId;
        public readonly PlotId PlotId;
        public readonly MongoObjectId UserId;

#endregion
    }
}

namespace Quavolia.Common.Network
{
    public static class PlotRefExt
    {
        private const string kSceneIdKey = "sc";
        private const string kPlotIdKey = "pl";
        private const string kUserIdKey = "us";

        public static ShroudDatabase.PlotRef GetValueAsPlotRef(this JSONPropertyBag Owner, string key)
        {
            ShroudDatabase.PlotRef value;
            TryGetValueAsPlotRef(Owner, key, out value);
            return value;
        }

        /// <summary>
        /// A stored string is treated as JSON text and handed to Parse, so "" yields null with
        /// true. A stored null or any other type yields null with false.
        /// </summary>
        public static bool TryGetValueAsPlotRef(this JSONPropertyBag Owner, string key, out ShroudDatabase.PlotRef value)
        {
            object outValue;
            if (!Owner.TryGetValue(key, out outValue))
            {
                value = null;
                return false;
            }

            var outValueAsString = outValue as string;
            if (outValueAsString != null)
            {
                value = Parse(outValueAsString);
                return true;
            }

            var outValueAsPlotRef = outValue as ShroudDatabase.PlotRef;
            if (outValueAsPlotRef != null)
            {
                value = outValueAsPlotRef;
                return true;
            }

            JSONPropertyBag outValueAsBag = outValue as JSONPropertyBag;
            if (outValueAsBag != null)
            {
                value = FromJSON(outValueAsBag);
                return true;
            }

            value = null;
            return false;
        }

        /// <summary>
        /// Stores the field values themselves, not their text. FromJSON copes with either form for
        /// the scene and plot because those GetValueAs helpers accept typed values and strings
        /// alike.
        /// </summary>
        public static JSONPropertyBag ToJSON(ShroudDatabase.PlotRef plotRef)
        {
            return new JSONPropertyBag(3)
            {
                { kSceneIdKey, plotRef.SceneId },
                { kPlotIdKey, plotRef.PlotId },
                { kUserIdKey, plotRef.UserId }
            };
        }

        /// <summary>
        /// Missing scene or plot keys do not throw here, because those readers fall back to Empty.
        /// </summary>
        public static ShroudDatabase.PlotRef FromJSON(JSONPropertyBag Bag)
        {
            return new ShroudDatabase.PlotRef(Bag.GetValueAsSceneId(kSceneIdKey), Bag.GetValueAsPlotId(kPlotIdKey), Bag.GetValueAsMongoObjectId(kUserIdKey));
        }

        /// <summary>
        /// Null or empty text gives a null PlotRef rather than one with empty fields.
        /// </summary>
        public static ShroudDatabase.PlotRef Parse(string Value)
        {
            if (String.IsNullOrEmpty(Value) == true)
            {
                return null;
            }

            return FromJSON(new JSONPropertyBag(Value));
        }

        public static string Serialize(ShroudDatabase.PlotRef plotRef)
        {
            return ToJSON(plotRef).ToString();
        }
    }
}
