/*
 * Scene name string under which user placed NPC data is kept.
 */
namespace Quavolia.SotA.Operations
{
    public static class UserPlacedNPCParameter
    {
		public const string SceneNameForUserPlacedNPCData = "UserPlacedNPCs";
    }
}
