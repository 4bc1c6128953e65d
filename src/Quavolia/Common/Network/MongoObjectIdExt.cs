using ShroudDatabase;
using System.Collections;

namespace Quavolia.Common.Network
{
	/// <summary>
	/// Basically, this DOES NOT ever change return types from things like nullable to non-nullable. These just always handle nulls,
	/// and always return a non-null value (even if it means the minimal object value)
	/// </summary>
	public static partial class MongoObjectIdExt
	{
		/// <summary>
		/// Careful! We always return true if we're able to find a key. That doesn't necessarily mean the value was set to something, just
		/// that we found an entry in the list.
		/// </summary>
		public static bool TryGetValueAsNullableMongoObjectId( this JSONPropertyBag Owner, string key, out MongoObjectId? ObjectId )
		{
			// Non-MongoObjectId values are cast to string, so any other type throws here.
			return Owner.TryGetValueAsNullable<MongoObjectId>( key, ( v ) => v is MongoObjectId ? (MongoObjectId)v : new MongoObjectId( (string)v ), out ObjectId );
		}

		public static MongoObjectId? GetValueAsNullableMongoObjectId( this JSONPropertyBag Owner, string key )
		{
			MongoObjectId? value;
			TryGetValueAsNullableMongoObjectId( Owner, key, out value );

			return value;
		}

		public static MongoObjectId?[] GetValueAsNullableMongoObjectIdArray( this JSONPropertyBag Owner, string key )
		{
			MongoObjectId?[] value;
			TryGetValueAsNullableMongoObjectIdArray( Owner, key, out value );

			return value;
		}

		/// <summary>
		/// A missing key gives false. A present value that is not a list gives null and true. Null
		/// elements and unknown element types become null entries.
		/// </summary>
		public static bool TryGetValueAsNullableMongoObjectIdArray( this JSONPropertyBag Owner, string key, out MongoObjectId?[] value )
		{
			object prop;
			if (!Owner.TryGetValue( key, out prop ))
			{
				value = null;
				return false;
			}

			IList objectIdList = prop as IList;
			if (objectIdList == null)
			{
				value = null;
				return true;
			}

			value = new MongoObjectId?[objectIdList.Count];
			for (int i = 0; i < objectIdList.Count; ++i)
			{
				if (objectIdList[i] == null)
				{
					value[i] = null;
					continue;
				}

				if (objectIdList[i] is string)
				{
					value[i] = new MongoObjectId( (string)objectIdList[i] );
					continue;
				}

				if (objectIdList[i] is MongoObjectId)
				{
					value[i] = (MongoObjectId)objectIdList[i];
					continue;
				}

				if (objectIdList[i] is MongoObjectId?)
				{
					value[i] = (MongoObjectId?)objectIdList[i];
					continue;
				}

				value[i] = null;
			}

			// A null list fails the IList check above, so this point is reached only with a
			// non-null list and therefore returns true.
			return prop != null;
		}

		/// <summary>
		/// Will always give you a valid MongoObjectId, even if it just a minimum object value (zero)
		/// </summary>
		public static MongoObjectId GetValueAsMongoObjectId( this JSONPropertyBag Owner, string key )
		{
			MongoObjectId value;
			TryGetValueAsMongoObjectId( Owner, key, out value );

			return value;
		}

		/// <summary>
		/// A missing key or a null value gives false. Values that are neither a string nor a
		/// MongoObjectId give default(MongoObjectId) and false.
		/// </summary>
		public static bool TryGetValueAsMongoObjectId( this JSONPropertyBag Owner, string key, out MongoObjectId value )
		{
			object prop;
			if (Owner.TryGetValue( key, out prop ))
			{
				if (prop is string)
				{
					value = new MongoObjectId( (string)prop );
					return true;
				}

				if (prop is MongoObjectId)
				{
					value = (MongoObjectId)prop;
					return true;
				}
			}

			value = default(MongoObjectId);
			return false;
		}

		public static MongoObjectId[] GetValueAsMongoObjectIdArray( this JSONPropertyBag Owner, string key )
		{
			MongoObjectId[] value;
			TryGetValueAsMongoObjectIdArray( Owner, key, out value );

			return value;
		}

		/// <summary>
		/// Differs from the nullable version: a null value gives null and true, while a non-list
		/// value gives false. Unknown elements become default(MongoObjectId).
		/// </summary>
		public static bool TryGetValueAsMongoObjectIdArray( this JSONPropertyBag Owner, string key, out MongoObjectId[] value )
		{
			object prop;
			if (!Owner.TryGetValue( key, out prop ))
			{
				value = null;
				return false;
			}

			if (prop == null)
			{
				value = null;
				return true;
			}

			IList objectIdList = prop as IList;
			if (objectIdList == null)
			{
				value = null;
				return false;
			}

			value = new MongoObjectId[objectIdList.Count];
			for (int i = 0; i < objectIdList.Count; ++i)
			{
				if (objectIdList[i] is string)
				{
					value[i] = new MongoObjectId( (string)objectIdList[i] );
					continue;
				}

				if (objectIdList[i] is MongoObjectId)
				{
					value[i] = (MongoObjectId)objectIdList[i];
					continue;
				}

				value[i] = default(MongoObjectId);
			}

			return true;
		}
	}
}
