/*
 * Keys for whether a scene is a town, its owner's name and selected spawn.
 */
namespace Quavolia.SotA.Operations
{
	internal static class TownStateParameter
	{
		public const string IsTown = "it";
		public const string TownOwnerCharacterName = "to";
		public const string SelectedSpawn = "ss";
    }
}
