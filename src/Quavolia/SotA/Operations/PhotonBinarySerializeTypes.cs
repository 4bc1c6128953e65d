/*
 * Byte-sized tags for binary-serialized value types, with None as 0 and the rest numbered 1 to 4.
 */
namespace Quavolia.SotA.Operations
{
    public enum PhotonBinarySerializeTypes : byte
    {
		None,

        DataBuffer,
        PlotId,
		MongoObjectId,
		InventoryId
	};
}
