/*
 * Pairs a UserStatId with an int value; its string form comes from UserStatExt.Serialize and its
 * JSON form from UserStatExt.ToJSON.
 */
using ShroudDatabase;
using Quavolia.Common.Network;

namespace Quavolia.SotA.Operations
{
    public struct UserStat : IJSONSerializeHelper
    {
        public UserStatId Id;
        public int Value;

        public override string ToString()
        {
            return UserStatExt.Serialize(this);
        }

        #region IJSONSerializeHelper Members

        object IJSONSerializeHelper.CreateJSONSerializableObject()
        {
            return UserStatExt.ToJSON(this);
        }

        #endregion
    }
}
