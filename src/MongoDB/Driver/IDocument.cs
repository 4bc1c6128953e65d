/*
 * Requires an ObjectId identity plus conversion to and from a JSONPropertyBag.
 */
using MongoDB.Bson;
using MongoDB.Driver;
using Quavolia.Common.Network;

namespace MongoDB.Driver
{
	public interface IDocument
	{
		ObjectId Id { get; set; }

		JSONPropertyBag ToJSON();

		IDocument FromJSON(JSONPropertyBag Bag);
	}
}
