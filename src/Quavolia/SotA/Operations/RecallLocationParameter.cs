/*
 * Keys for a recall target's type, scene and plot, plus a spawn point name constant.
 */
namespace Quavolia.SotA.Operations
{
	internal static class RecallLocationParameter
	{
		public const string kTownCrierSpawnPointName = "PlayerSpawnLocation_TownCrier";

		public const string LocationType = "t";  // byte (RecallLocationType)
		public const string SceneId = "s";	// int
		public const string PlotId = "p";	// int
	}
}
