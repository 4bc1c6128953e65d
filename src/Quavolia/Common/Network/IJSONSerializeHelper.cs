/*
 * Requires one factory method returning an object meant for JSON serialization.
 */
namespace Quavolia.Common.Network
{
	public interface IJSONSerializeHelper
	{
		object CreateJSONSerializableObject();
	}
}
