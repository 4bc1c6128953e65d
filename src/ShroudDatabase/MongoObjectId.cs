/*
 * Wraps a 24-character lowercase hex id string and builds new ids from 12 bytes: four bytes of
 * Unix seconds, four machine-derived bytes, and four bytes of a counter. The static constructor
 * fixes the machine bytes once in a shared buffer. GenerateNewId then fills in the time and
 * counter under a lock on that buffer.
 */
using System;
using System.Threading;
using System.Text;
using System.Net.NetworkInformation;

using MongoDB.Bson;

namespace ShroudDatabase
{
	public struct MongoObjectId
	{
		public static MongoObjectId Empty;

		private static readonly DateTime _UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		private static readonly StringBuilder _Builder;
		private static readonly uint _MachineId;

		/// <summary>
		/// Starts at a random value. Interlocked.Increment wraps from int.MaxValue to int.MinValue,
		/// which the uint cast in GenerateNewId reads as 0x80000000, so the counter bytes keep
		/// cycling.
		/// </summary>
		private static int _Counter = (new System.Random()).Next();

		private string _Id;

		static MongoObjectId()
		{
			StringBuilder sb = new StringBuilder(24);
			sb.Append('0', 24);
			Empty = new MongoObjectId(sb.ToString());

			// _MachineId must be set before CreateBuilder runs, because CreateBuilder reads it to
			// fill characters 8 to 15.
			_MachineId = GetMachineId();
			_Builder = CreateBuilder();
		}

		public MongoObjectId(ObjectId objectId)
		{
			_Id = objectId.ToString();
		}

		public MongoObjectId(string Id)
		{
			_Id = Id;
		}

		private static uint DateTimeToUnixTimestamp(DateTime dateTime)
		{
			// need to do the calculation in UTC, while keeping in mind that
			// subtracting UnixEpoch from dateTime does the right thing if
			// dateTime is in local time (the difference is computed in UTC)
			return (uint)(dateTime - _UnixEpoch).TotalSeconds;
		}

		private static uint GetMachineId()
		{
			try
			{
				foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
				{
					if (networkInterface.OperationalStatus == OperationalStatus.Up)
					{
						// Uses the string hash of the first interface reported as up; if none is
						// up, or any exception is thrown, a random Guid hash is used instead.
						return (uint)networkInterface.GetPhysicalAddress().ToString().GetHashCode();
					}
				}
			}
			catch (Exception)
			{
			}
			return (uint)Guid.NewGuid().GetHashCode();
		}

		private static void InsertByteToBuffer(StringBuilder builder, int index, byte b)
		{
			int v = b >> 4;
			// Writes one byte as two lowercase hex digits, high nibble first: for 0x3F, v=3 gives
			// '3', and v=15 gives 'a'+5, which is 'f'.
			char hex1 = (v > 9) ? (char)('a' + v - 10) : (char)('0' + v);
			v = b & 0x0f;
			char hex2 = (v > 9) ? (char)('a' + v - 10) : (char)('0' + v);

			builder[index] = hex1;
			builder[index + 1] = hex2;
		}

		// the builder has already been padded and pre-filled out
		// with the machineId.		
		private static StringBuilder CreateBuilder()
		{
			StringBuilder builder = new StringBuilder(24);
			builder.Length = 24;

			InsertByteToBuffer(builder, 8, (byte)(_MachineId >> 24));
			InsertByteToBuffer(builder, 10, (byte)(_MachineId >> 16));
			InsertByteToBuffer(builder, 12, (byte)(_MachineId >> 8));
			InsertByteToBuffer(builder, 14, (byte)(_MachineId >> 0));

			return builder;
		}

		public static MongoObjectId GenerateNewId()
		{
			StringBuilder builder = _Builder;
			// The lock keeps callers from interleaving writes to the shared buffer, so each
			// ToString copies one call's time and counter together.
			lock (builder)
			{
				uint time = DateTimeToUnixTimestamp(DateTime.UtcNow);
				InsertByteToBuffer(builder, 0, (byte)(time >> 24));
				InsertByteToBuffer(builder, 2, (byte)(time >> 16));
				InsertByteToBuffer(builder, 4, (byte)(time >> 8));
				InsertByteToBuffer(builder, 6, (byte)(time >> 0));

				uint counter = (uint)Interlocked.Increment(ref _Counter);
				InsertByteToBuffer(builder, 16, (byte)(counter >> 24));
				InsertByteToBuffer(builder, 18, (byte)(counter >> 16));
				InsertByteToBuffer(builder, 20, (byte)(counter >> 8));
				InsertByteToBuffer(builder, 22, (byte)(counter >> 0));

				return new MongoObjectId(builder.ToString());
			}
		}

		public string Id
		{
			get
			{
				// A default-constructed value has a null _Id, so it reads, compares and hashes the
				// same as Empty.
				return _Id ?? Empty._Id;
			}
		}

		public override string ToString()
		{
			return Id;
		}

		public override bool Equals(object obj)
		{
			if (!(obj is MongoObjectId))
			{
				return false;
			}
			MongoObjectId other = (MongoObjectId)obj;
			return Id == other.Id;
		}

		public override int GetHashCode()
		{
			return Id.GetHashCode();
		}

		public static bool operator ==(MongoObjectId lhs, MongoObjectId rhs)
		{
			return lhs.Id == rhs.Id;
		}

		public static bool operator !=(MongoObjectId lhs, MongoObjectId rhs)
		{
			return lhs.Id != rhs.Id;
		}

		public static implicit operator ObjectId(MongoObjectId lhs)
		{
			return new ObjectId(lhs.Id);
		}
	}
}
