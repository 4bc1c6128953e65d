/*
 * Asset name constant for an empty home in the scene locker.
 */
namespace Quavolia.SotA.Operations
{
	public static class SceneLockerParameter
	{
		public const string EmptyHomeAssetName = "port_empty";
	}
}
