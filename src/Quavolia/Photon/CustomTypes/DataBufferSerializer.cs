using System;
using ExitGames.Client.Photon;
using Quavolia.Common.Network;
using Quavolia.SotA.Operations;

namespace Quavolia.Photon.CustomTypes
{

/// <summary>
/// Lets a DataBuffer travel as a Photon parameter value: it is sent as its bytes and received
/// as a pooled DataBuffer, which DeserializeCacheContext.ReturnToCache gives back.
/// </summary>
public static class DataBufferSerializer
{
	private static bool registered = false;

	/// <summary>
	/// Registers the type with Photon. Call it before a peer sends; later calls do nothing.
	/// </summary>
	public static void Register() {
		if (registered)
			return;

		PhotonPeer.RegisterType(typeof(DataBuffer), (byte)PhotonBinarySerializeTypes.DataBuffer, Serialize, Deserialize);
		registered = true;
	}

	/// <summary>
	/// Only the buffer's contents are sent: Length bytes from its Origin, whatever its Position.
	/// </summary>
	private static byte[] Serialize(object CustomObject) {
		DataBuffer buffer = (DataBuffer)CustomObject;
		byte[] bytes = new byte[buffer.Length];
		Buffer.BlockCopy(buffer.GetBuffer(), buffer.Origin, bytes, 0, bytes.Length);
		return bytes;
	}

	/// <summary>
	/// The buffer is positioned at its start and is valid until the next ReturnToCache.
	/// </summary>
	private static object Deserialize(byte[] Bytes) {
		DataBuffer buffer = DeserializeCacheContext.AllocDataBuffer(Bytes.Length);
		buffer.Write(Bytes, 0, Bytes.Length);
		buffer.Position = 0;
		return buffer;
	}
}

}
