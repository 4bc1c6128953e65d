/*
 * Recipe teachability levels: NotTeachable 0, Teachable 1, Reteachable 2.
 */
namespace ShroudDatabase
{
    public enum RecipeTeachability
    {
        NotTeachable,
        Teachable,
        Reteachable
    }
}
