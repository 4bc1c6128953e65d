/*
 * Recall target kind, stored as a byte under RecallLocationParameter.LocationType according to
 * that key's comment.
 */
namespace ShroudDatabase
{
    public enum RecallLocationType
    {
        None,
        TownCrier,
        Lot
    }
}
