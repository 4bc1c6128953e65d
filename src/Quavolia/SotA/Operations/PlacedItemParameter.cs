/*
 * Declares the string keys for an item placed in the world: position and rotation, parent,
 * placement type, plant growth rate, user ids, and permission groups.
 */
using System;

namespace Quavolia.SotA.Operations
{
    static class PlacedItemParameter
    {
        // keys
        public const String kPositionKey = "pos";
        public const String kRotationKey = "rot";
        public const String kRotationDegreesYKey = "ryd";
        public const String kRotationDegreesZKey = "rzd";
        public const String kParentIdKey = "par";
        public const String kPlacementType = "pt";
        public const String kPlantGrowthRate = "gr";

        public const String kPrivateItemUserId = "id";
        
        /// <summary>
        /// Four separate group keys cover removing or modifying, putting into a container, taking
        /// out, and vendor use.
        /// </summary>
        public const String kRemoveOrModifyItemPermGroup = "re";
        public const String kContainerPutPermissionsGroup = "cp";
        public const String kContainerTakePermissionsGroup = "ta";
        public const String kPlayerVendorPermGroup = "pv";

        /// <summary>
        /// Kept apart from kPrivateItemUserId, which uses the key "id".
        /// </summary>
        public const String kItemOwnerUserId = "ou";
    }
}
