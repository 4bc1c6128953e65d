/*
 * Holds a string id and generates new ones in the 24-hex-character layout of a MongoDB ObjectId:
 * four timestamp bytes, four machine bytes and four counter bytes, each written as two lowercase
 * hex digits. The static constructor computes the machine bytes once and writes them into a shared
 * StringBuilder. GenerateNewId then overwrites only the time and counter positions under a lock
 * and copies the buffer out as a string. Equality, hashing and the string conversion all compare
 * the Id text, and a null internal id reads as Empty's id, so default(InventoryId) equals Empty.
 */
using System;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using UnityEngine;
using MongoDB.Bson;

namespace Quavolia.SotA.Operations
{
    public struct InventoryId
    {
        // Url-safe. No spaces. Will match regex \w*
        public static InventoryId Empty;

        // Primary components of the derived key.
        private static readonly DateTime _UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Shared buffer reused by every GenerateNewId call; it is assigned only in the static
        /// constructor.
        /// </summary>
        private static readonly StringBuilder _Builder = null;

        private static readonly uint _MachineId;

        // State.
        private static int _Counter;

        /// <summary>
        /// Null for default(InventoryId); the Id property substitutes Empty's id.
        /// </summary>
        private string _Id;

        static InventoryId()
        {
            var builder = new StringBuilder(24);
            builder.Append('0', 24);

            Empty = new InventoryId(builder.ToString());

            // A random starting counter means separate processes started in the same second most
            // likely begin from different counter positions.
            _Counter = new System.Random().Next();
            // GetMachineId must run before CreateBuilder, which reads _MachineId when filling
            // characters 8 to 15.
            _MachineId = GetMachineId();
            _Builder = CreateBuilder();
        }

        /// <summary>
        /// Creates an InventoryId from an ObjectId.
        /// </summary>
        /// <param name="obj">The ObjectId object.</param>
        public InventoryId(ObjectId obj)
        {
            _Id = obj.ToString();
        }

        public InventoryId(string Id)
        {
            _Id = Id;
        }

        // Component Accessors

        private static uint DateTimeToUnixTimestamp(DateTime dateTime)
        {
            // Fractional seconds are truncated by the uint cast; e.g. 1.9 seconds after the epoch
            // gives 1.
            return (uint)(dateTime - _UnixEpoch).TotalSeconds;
        }

        private static uint GetMachineId()
        {
            try
            {
                var networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
                foreach (var networkInterface in networkInterfaces)
                {
                    // The first interface that is up wins, and its physical address text is hashed
                    // to 32 bits.
                    if (networkInterface.OperationalStatus
                        == OperationalStatus.Up)
                    {
                        return (uint)networkInterface
                            .GetPhysicalAddress().ToString().GetHashCode();
                    }
                }
            }
            catch (Exception)
            {
            }

            // Fallback when no interface is up or the query throws: the hash of a fresh Guid, a
            // new value on each start.
            return (uint)Guid.NewGuid().GetHashCode();
        }

        /// <summary>
        /// Returns a new id composed of the current time, a machine identifier and a counter.
        /// </summary>
        /// <returns>A new id.</returns>
        public static InventoryId GenerateNewId()
        {
            // Every call writes into the one shared builder, under its lock; only the time and
            // counter positions are rewritten, the machine bytes stay from CreateBuilder.
            var builder = _Builder;

            lock (builder)
            {
                var timestamp = DateTimeToUnixTimestamp(DateTime.UtcNow);
                // Timestamp bytes go most significant first into characters 0 to 7, so ids from a
                // later second sort after earlier ones by their leading text.
                InsertByteToBuffer(builder, 0, (byte)(timestamp >> (3 * 8)));
                InsertByteToBuffer(builder, 2, (byte)(timestamp >> (2 * 8)));
                InsertByteToBuffer(builder, 4, (byte)(timestamp >> (1 * 8)));
                InsertByteToBuffer(builder, 6, (byte)(timestamp >> (0 * 8)));

                // Interlocked.Increment wraps from int.MaxValue to int.MinValue; the uint cast
                // keeps the same bits, so the counter simply rolls over in characters 16 to 23.
                var increment = (uint)Interlocked.Increment(ref _Counter);
                InsertByteToBuffer(builder, 16, (byte)(increment >> (3 * 8)));
                InsertByteToBuffer(builder, 18, (byte)(increment >> (2 * 8)));
                InsertByteToBuffer(builder, 20, (byte)(increment >> (1 * 8)));
                InsertByteToBuffer(builder, 22, (byte)(increment >> (0 * 8)));

                return new InventoryId(builder.ToString());
            }
        }

        private static void InsertByteToBuffer(StringBuilder builder, int index, byte b)
        {
            // Writes b as two lowercase hex digits at index and index + 1; for b = 0x3C, hi is 3
            // giving '3' and lo is 12 giving 'a' + 2 = 'c'.
            var hi = b >> 4;
            var char1 = (hi > 9 ? 'a' + hi - 10 : '0' + hi);
            var lo = b & 0xf;
            var char2 = (lo > 9 ? 'a' + lo - 10 : '0' + lo);

            builder[index] = (char)char1;
            builder[index + 1] = (char)char2;
        }

        private static StringBuilder CreateBuilder()
        {
            var builder = new StringBuilder(24);
            // Setting Length to 24 pads with '\0' characters so the indexer can write every
            // position; the time and counter positions are filled later by GenerateNewId.
            builder.Length = 24;

            // 4 bytes.
            InsertByteToBuffer(builder, 8, (byte)(_MachineId >> 3 * 8));
            InsertByteToBuffer(builder, 10, (byte)(_MachineId >> 2 * 8));
            InsertByteToBuffer(builder, 12, (byte)(_MachineId >> 8));
            InsertByteToBuffer(builder, 14, (byte)_MachineId);
            return builder;
        }

        /// <summary>
        /// Returns a non-allocating CLR string for the current instance.
        /// </summary>
        public string Id
        {
            get
            {
                return _Id != null ? _Id : Empty._Id;
            }
        }

        public override string ToString()
        {
            return Id;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is InventoryId))
                return false;

            var that = (InventoryId)obj;
            // Ordinal string comparison of Id, so two ids differing only in letter case are
            // unequal.
            return Id == that.Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public static implicit operator string(InventoryId lhs)
        {
            return lhs.Id;
        }

        public static bool operator ==(InventoryId lhs, InventoryId rhs)
        {
            return lhs.Id == rhs.Id ? true : false;
        }

        public static bool operator !=(InventoryId lhs, InventoryId rhs)
        {
            return lhs.Id != rhs.Id ? true : false;
        }


        public static implicit operator ObjectId(InventoryId lhs)
        {
            // The text is parsed as an ObjectId, so Id must be 24 hex characters.
            return new ObjectId(lhs.Id);
        }
    }
}
