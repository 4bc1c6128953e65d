/*
 * Kinds of lot interaction, adding or removing decorations or bag items; None is 0.
 */
namespace ShroudDatabase
{
    public enum LotInteractionType
    {
		None,
        AddDecoration,
        RemoveDecoration,
        AddItemToBag,
        RemoveItemFromBag,
    }
}
