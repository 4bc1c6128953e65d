/*
 * String keys for game and room properties, used to read and write them by name. Several wire keys
 * are shorter than their constant names, such as "ChkSum", "Build", "GameId" and "Hell".
 */
namespace Quavolia.SotA.Operations
{
	internal static class GameParameter
	{
		public const string MaxPlayers = "MaxPlayers";
		public const string PlayerCount = "PlayerCount";
		public const string Removed = "Removed";
		public const string Closing = "Closing";
		public const string PropsListedInLobby = "PropsListedInLobby";
		public const string CleanupCacheOnLeave = "CleanupCacheOnLeave";
		public const string SceneId = "SceneId";
		public const string ParentPlot = "ParentPlot";
		public const string Encounter = "Encounter";
		public const string Owner = "Owner";
		public const string Loading = "Loading";
		public const string SceneChecksum = "ChkSum";
		public const string BuildNum = "Build";
		public const string RoomName = "GameId";
		public const string IsHellBanned = "Hell";
		public const string IgnorePerformance = "IgnorePerf";
		public const string TimeScale_DEBUG = "TimeScale";
		public const string WeatherTypeOverride = "WTO";
		public const string WindTypeOverride = "WITO";
		public const string OfflineLastPlayerId = "OffLineLastPlayerId";
		public const string OverworldPopulationData = "OWPop";
		public const string SiegeData = "Siege";
		/// <summary>
		/// Lists 13 keys written as literals rather than constants, so changing a constant's value
		/// needs the same change here. Owner, Loading and the override, offline, population and
		/// siege keys are not in it.
		/// </summary>
		public static readonly string[] ReadOnlyParameters = new string[] { "MaxPlayers", "Closing", "PlayerCount", "Removed", "PropsListedInLobby", "CleanupCacheOnLeave", "SceneId", "ParentPlot", "Encounter", "ChkSum", "Build", "GameId", "Hell" };
	}
}
