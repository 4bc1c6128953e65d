/*
 * Emote teachability levels, with the same names and order as RecipeTeachability.
 */
namespace ShroudDatabase
{
    public enum EmoteTeachability
    {
        NotTeachable,
        Teachable,
        Reteachable
    }
}
