/*
 * Fixed slot counts and indices for a player's inventory.
 */
namespace Quavolia.SotA.Operations
{
    static class PlayerInventoryParameter
    {
        // Inventory Constants

        public const int MaxInventorySlots = 8;

        /// <summary>
        /// Both slot indices are below MaxInventorySlots.
        /// </summary>
        public const int EquipmentSlot = 6;

        public const int MainBackpackSlot = 0;
    }
}
