/*
 * Wraps a byte array with a start index and a length so callers read and write through a
 * zero-based window. The constructor checks that the window lies inside the array, and the indexer
 * checks each access against the window length.
 */
using System;

namespace Quavolia.Common.Network
{

public struct ByteArraySegment
{
	private readonly byte[] buffer;
	private readonly int index;
	private readonly int length;

	public ByteArraySegment(byte[] Buffer, int Index, int Length) {
		if (Buffer == null)
			throw new ArgumentNullException("Buffer");
		if (Index < 0)
			throw new ArgumentOutOfRangeException("Index");
		if (Length < 0)
			throw new ArgumentOutOfRangeException("Length");
		if (Index + Length > Buffer.Length)
			throw new ArgumentOutOfRangeException("Index + Length");

		this.buffer = Buffer;
		this.index = Index;
		this.length = Length;
	}

	public int Length {
		get { return this.length; }
	}

	/// <summary>
	/// Index is relative to the window: with a start index of 30, element 0 maps to buffer[30] and
	/// element Length-1 is the last byte allowed.
	/// </summary>
	public byte this[int Index] {
		get {
			if (Index < 0 || Index >= this.length)
				throw new ArgumentOutOfRangeException("Index");
			return this.buffer[Index + this.index];
		}
		set {
			if (Index < 0 || Index >= this.length)
				throw new ArgumentOutOfRangeException("Index");
			this.buffer[Index + this.index] = value;
		}
	}
}

}
