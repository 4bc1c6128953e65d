using System.Collections.Generic;
using Quavolia.Common;
using Quavolia.Common.Network;

namespace Quavolia.Photon.CustomTypes
{

/// <summary>
/// Tracks the pooled objects that Photon's custom-type deserializers hand out while a peer is
/// serviced. Like PortMessage's pools it is used from the thread that calls Service() only.
/// </summary>
public static class DeserializeCacheContext
{
	private static ObjCache<DataBuffer> DataBufferCache = new ObjCache<DataBuffer>(4);
	private static readonly List<DataBuffer> Buffers = new List<DataBuffer>();

	/// <summary>
	/// Takes an empty buffer of at least BufferSize bytes; it stays taken until ReturnToCache.
	/// </summary>
	internal static DataBuffer AllocDataBuffer(int BufferSize) {
		var buffer = DataBufferCache.GetObject();
		// A pooled buffer that is too small is dropped, as in PortMessage.
		if (buffer == null || buffer.Capacity < BufferSize)
			buffer = new DataBuffer(BufferSize);
		buffer.SetLength(0);
		buffer.Position = 0;
		Buffers.Add(buffer);
		return buffer;
	}

	/// <summary>
	/// Gives back every buffer taken since the last call. Call it once the callbacks that got
	/// them have returned (after PhotonPeer.Service()); the buffers may be reused at once.
	/// </summary>
	public static void ReturnToCache() {
		for (int i = 0; i < Buffers.Count; ++i)
			DataBufferCache.AddObject(Buffers[i]);
		Buffers.Clear();
	}
}

}
