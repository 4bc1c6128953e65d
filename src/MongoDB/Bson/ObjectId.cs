/*
 * Wraps a string id in a value type with value equality, taking new and empty ids from
 * MongoObjectId.
 */
using ShroudDatabase;

namespace MongoDB.Bson
{
    public struct ObjectId
    {
        #region Private

        private string _Id;

        #endregion

        #region Static Public

        public static ObjectId Empty = new ObjectId(MongoObjectId.Empty.Id);

        #endregion

        #region Constructors

        public ObjectId(string Id)
        {
            _Id = Id;
        }

        #endregion

        #region Properties

        /// <summary>
        /// A default-constructed struct has a null _Id, so this falls back to Empty's id; equality,
        /// hashing and ToString all read this property, which makes default(ObjectId) equal to
        /// Empty.
        /// </summary>
        public string Id { get { return _Id ?? Empty._Id; } }

        #endregion

        #region Static Methods

        public static ObjectId GenerateNewId()
        {
            return new ObjectId(MongoObjectId.GenerateNewId().Id);
        }

        #endregion

        #region Public Methods

        public override string ToString()
        {
            return Id;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is ObjectId))
            {
                return false;
            }
            ObjectId objectId = (ObjectId) obj;
            return Id == objectId.Id;
        }

        /// <summary>
        /// Hashes the same Id string that Equals compares, so equal ids land in the same Dictionary
        /// or HashSet bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public static bool operator==(ObjectId lhs, ObjectId rhs)
        {
            return lhs.Id == rhs.Id;
        }

        public static bool operator !=(ObjectId lhs, ObjectId rhs)
        {
            return lhs.Id != rhs.Id;
        }

        #endregion
    }
}
