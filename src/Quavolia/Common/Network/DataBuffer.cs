/*
 * Serializes primitive values and strings to and from a fixed-size byte array through a
 * MemoryStream subclass. Each numeric value is placed into an 8-byte overlay struct and then
 * copied one byte at a time, most significant byte first, so the stream holds big-endian data on
 * hosts of either byte order. Strings are written as a 16-bit length prefix followed by their
 * UTF-8 bytes, with 0xFFFF marking null. Writes check room against Capacity and reads check
 * available data against Length, throwing EndOfStreamException before moving Position.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Linq;

using Debug = UnityEngine.Debug;

namespace Quavolia.Common.Network
{
	public class DataBuffer : MemoryStream
	{
		/// <summary>
		/// Every typed field starts at offset 0, so assigning one of them (e.g. Int0) exposes its
		/// raw memory bytes through Byte0..Byte7 without any conversion call.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		struct InternalBuffer
		{
			// 8-byte buffer
			[FieldOffset(0)] public byte Byte0;
			[FieldOffset(1)] public byte Byte1;
			[FieldOffset(2)] public byte Byte2;
			[FieldOffset(3)] public byte Byte3;
			[FieldOffset(4)] public byte Byte4;
			[FieldOffset(5)] public byte Byte5;
			[FieldOffset(6)] public byte Byte6;
			[FieldOffset(7)] public byte Byte7;

			// native types on top of the buffer
			[FieldOffset(0)] public bool Bool0;
			[FieldOffset(0)] public char Char0;
			[FieldOffset(0)] public Int16 Short0;
			[FieldOffset(0)] public Int32 Int0;
			[FieldOffset(0)] public Int64 Long0;
			[FieldOffset(0)] public float Float0;
			[FieldOffset(0)] public double Double0;
		}

		/// <summary>
		/// Scratch space shared by every Write and Read call; it holds only the value currently
		/// being copied, so calls are not safe to run concurrently on one instance.
		/// </summary>
		private InternalBuffer internalBuffer;
		/// <summary>
		/// Index in the underlying array where this stream's data begins; stays 0 unless the
		/// five-argument constructor sets it.
		/// </summary>
		private int origin;

		/// <summary>
		/// 0xFFFF as a length prefix means null; it is the bit pattern of (short)-1, which is what
		/// Write(string) emits for null.
		/// </summary>
		private const ushort kNullSignal = UInt16.MaxValue;

		/// <summary>
		/// Copies the bytes into a new array with Length equal to their count, so all of them are
		/// readable from Position 0.
		/// </summary>
		public DataBuffer(ICollection<byte> Bytes) : 
			// I choose capacity and length of count -- if you want to change it, you can write using it
			base(Bytes.ToArray(), 0, Bytes.Count, writable: true, publiclyVisible: true)
		{
		}

		public DataBuffer(int Capacity) :
			// by default, update my length if I write past my end.
			base(new byte[Capacity], 0, Capacity, writable: true, publiclyVisible: true)
		{
			// The base call sets Length to the full Capacity; resetting it to 0 makes Length track
			// only the bytes written so far, up to the fixed Capacity.
			SetLength(0);
		}

		public DataBuffer(DataBuffer Buffer) :
			base(new byte[Buffer.Length], 0, (int)Buffer.Length, writable:true, publiclyVisible:true)
		{
			// WriteTo copies the source's whole content regardless of its Position, and leaves
			// this stream positioned at its end, hence the rewind.
			Buffer.WriteTo(this);
			Position = 0;
		}

		/// <summary>
		/// Wraps the caller's array without copying it and marks the stream read-only, so any Write
		/// call fails inside MemoryStream.
		/// </summary>
		public DataBuffer(byte[] InBytes) :
			base(InBytes, 0, InBytes.Length, writable:false, publiclyVisible: true)
		{
		}

		public DataBuffer(byte[] buffer, int index, int count, bool writable, bool publiclyVisible) :
			base(buffer, index, count, writable, publiclyVisible)
		{
			origin = index;
		}

		public int Origin { get { return origin; } }

		public ByteArraySegment GetBufferSegment()
		{
			// GetBuffer returns the whole array, so the segment must start at origin; Length is
			// already relative to origin.
			return new ByteArraySegment(this.GetBuffer(), origin, (int)Length);
		}

		/// <summary>
		/// On little-endian hosts, the fall-through emits the highest byte first: Int0 = 0x01020304
		/// is held as Byte0..Byte3 = 04 03 02 01 and is written as 01 02 03 04. Big-endian hosts
		/// already hold that order and write Byte0 upward.
		/// </summary>
		private void CopyToStream(int bytes)
		{
			if (BitConverter.IsLittleEndian)
			{
				switch (bytes)
				{
					case 8: WriteByte(internalBuffer.Byte7); goto case 7;
					case 7: WriteByte(internalBuffer.Byte6); goto case 6;
					case 6: WriteByte(internalBuffer.Byte5); goto case 5;
					case 5: WriteByte(internalBuffer.Byte4); goto case 4;
					case 4: WriteByte(internalBuffer.Byte3); goto case 3;
					case 3: WriteByte(internalBuffer.Byte2); goto case 2;
					case 2: WriteByte(internalBuffer.Byte1); goto case 1;
					case 1: WriteByte(internalBuffer.Byte0); break;
					default: throw new ArgumentOutOfRangeException("bytes");
				}
			}
			else
			{
				if ((bytes <= 0) || (bytes > 8))
					throw new ArgumentOutOfRangeException("bytes");

				while (true)
				{
					WriteByte(internalBuffer.Byte0); if (--bytes == 0) break;
					WriteByte(internalBuffer.Byte1); if (--bytes == 0) break;
					WriteByte(internalBuffer.Byte2); if (--bytes == 0) break;
					WriteByte(internalBuffer.Byte3); if (--bytes == 0) break;
					WriteByte(internalBuffer.Byte4); if (--bytes == 0) break;
					WriteByte(internalBuffer.Byte5); if (--bytes == 0) break;
					WriteByte(internalBuffer.Byte6); if (--bytes == 0) break;
					WriteByte(internalBuffer.Byte7); break;
				}
			}
		}

		/// <summary>
		/// Mirror of CopyToStream: the first stream byte fills the most significant overlay byte,
		/// so a read restores exactly what a write produced. Bounds are checked by callers
		/// beforehand.
		/// </summary>
		private void CopyFromStream(int bytes)
		{
			if (BitConverter.IsLittleEndian)
			{
				switch (bytes)
				{
					case 8: internalBuffer.Byte7 = (byte)base.ReadByte(); goto case 7;
					case 7: internalBuffer.Byte6 = (byte)base.ReadByte(); goto case 6;
					case 6: internalBuffer.Byte5 = (byte)base.ReadByte(); goto case 5;
					case 5: internalBuffer.Byte4 = (byte)base.ReadByte(); goto case 4;
					case 4: internalBuffer.Byte3 = (byte)base.ReadByte(); goto case 3;
					case 3: internalBuffer.Byte2 = (byte)base.ReadByte(); goto case 2;
					case 2: internalBuffer.Byte1 = (byte)base.ReadByte(); goto case 1;
					case 1: internalBuffer.Byte0 = (byte)base.ReadByte(); break;
					default: throw new ArgumentOutOfRangeException("bytes");
				}
			}
			else
			{
				if ((bytes <= 0) || (bytes > 8))
					throw new ArgumentOutOfRangeException("bytes");

				while (true)
				{
					internalBuffer.Byte0 = (byte)base.ReadByte(); if (--bytes == 0) break;
					internalBuffer.Byte1 = (byte)base.ReadByte(); if (--bytes == 0) break;
					internalBuffer.Byte2 = (byte)base.ReadByte(); if (--bytes == 0) break;
					internalBuffer.Byte3 = (byte)base.ReadByte(); if (--bytes == 0) break;
					internalBuffer.Byte4 = (byte)base.ReadByte(); if (--bytes == 0) break;
					internalBuffer.Byte5 = (byte)base.ReadByte(); if (--bytes == 0) break;
					internalBuffer.Byte6 = (byte)base.ReadByte(); if (--bytes == 0) break;
					internalBuffer.Byte7 = (byte)base.ReadByte(); break;
				}
			}
		}

		public void Write(bool Value)
		{
			if (Capacity < (Position + sizeof(bool)))
				throw new EndOfStreamException();

			internalBuffer.Bool0 = Value;
			CopyToStream(sizeof(bool));
		}

		public void Write(byte Value)
		{
			if (Capacity < (Position + sizeof(byte)))
				throw new EndOfStreamException();

			WriteByte(Value);
		}

		public void Write(char Value)
		{
			if (Capacity < (Position + sizeof(char)))
				throw new EndOfStreamException();

			internalBuffer.Char0 = Value;
			CopyToStream(sizeof(char));
		}

		public void Write(double Value)
		{
			if (Capacity < (Position + sizeof(double)))
				throw new EndOfStreamException();

			internalBuffer.Double0 = Value;
			CopyToStream(sizeof(double));
		}

		public void Write(short Value)
		{
			if (Capacity < (Position + sizeof(short)))
				throw new EndOfStreamException();

			internalBuffer.Short0 = Value;
			CopyToStream(sizeof(short));
		}

		public void Write(int Value)
		{
			if (Capacity < (Position + sizeof(int)))
				throw new EndOfStreamException();

			internalBuffer.Int0 = Value;
			CopyToStream(sizeof(int));
		}

		public void Write(long Value)
		{
			if (Capacity < (Position + sizeof(long)))
				throw new EndOfStreamException();

			internalBuffer.Long0 = Value;
			CopyToStream(sizeof(long));
		}

		public void Write(float Value)
		{
			if (Capacity < (Position + sizeof(float)))
				throw new EndOfStreamException();

			internalBuffer.Float0 = Value;
			CopyToStream(sizeof(float));
		}

		/// <summary>
		/// Layout: 2-byte length, then UTF-8 bytes. The byte count, not the character count, sets
		/// the limit, so "é" costs 2 bytes.
		/// </summary>
		public void Write(string Value)
		{
			if( Value == null )
			{
				Write((short)-1);
				return;
			}

			int dataSize = System.Text.Encoding.UTF8.GetByteCount(Value);

			// 65535 itself is rejected because it would read back as the null marker.
			if ( dataSize >= kNullSignal )
				throw new ArgumentOutOfRangeException("Value", string.Format("String too long. Max={0}", kNullSignal));
			
			if (Capacity < (Position + sizeof(ushort) + dataSize))
				throw new EndOfStreamException();

			Write((short)dataSize);

			// allow MemoryStream to throw exceptions
			SetLength(Math.Max(Length, Position + dataSize));

			// Position is relative to origin, so the array index is Position + origin.
			System.Text.Encoding.UTF8.GetBytes(Value, 0, Value.Length, GetBuffer(), (int)Position + origin);
			Position += dataSize;
		}

		public bool ReadBool()
		{
			if (Length < (Position + sizeof(bool)))
				throw new EndOfStreamException();

			// Bounds are checked here against Length, so CopyFromStream never reads past the data.
			CopyFromStream(sizeof(bool));
			return internalBuffer.Bool0;
		}

		/// <summary>
		/// Hides the base ReadByte so a missing byte throws instead of returning -1.
		/// </summary>
		public new byte ReadByte()
		{
			if (Length < (Position + sizeof(byte)))
				throw new EndOfStreamException();

			return (byte)base.ReadByte();
		}

		public char ReadChar()
		{
			if (Length < (Position + sizeof(char)))
				throw new EndOfStreamException();

			CopyFromStream(sizeof(char));
			return internalBuffer.Char0;
		}

		public double ReadDouble()
		{
			if (Length < (Position + sizeof(double)))
				throw new EndOfStreamException();

			CopyFromStream(sizeof(double));
			return internalBuffer.Double0;
		}

		public short ReadInt16()
		{
			if (Length < (Position + sizeof(short)))
				throw new EndOfStreamException();

			CopyFromStream(sizeof(short));
			return internalBuffer.Short0;
		}

		public int ReadInt32()
		{
			if (Length < (Position + sizeof(int)))
				throw new EndOfStreamException();

			CopyFromStream(sizeof(int));
			return internalBuffer.Int0;
		}

		public long ReadInt64()
		{
			if (Length < (Position + sizeof(long)))
				throw new EndOfStreamException();

			CopyFromStream(sizeof(long));
			return internalBuffer.Long0;
		}

		public float ReadSingle()
		{
			if (Length < (Position + sizeof(float)))
				throw new EndOfStreamException();

			CopyFromStream(sizeof(float));
			return internalBuffer.Float0;
		}

		public string ReadString()
		{
			// Casting to ushort turns a written -1 into 65535, matching kNullSignal; an empty
			// string reads back with size 0 and yields "".
			ushort size = (ushort)ReadInt16();

			if( size == kNullSignal )
				return null;

			if (Length < (Position + size))
			{
				// Rewinding over the length prefix lets a caller retry the whole string once more
				// bytes have arrived.
				Position -= 2; // so someone can retry
				throw new EndOfStreamException();
			}

			string s = System.Text.Encoding.UTF8.GetString(GetBuffer(), (int)Position + origin, size);
			Position += size;

			return s;
		}
	}
}
