/*
 * Names the keys for an item's starting and target archetypes.
 */
using System;

namespace Quavolia.SotA.Operations
{
    static class ItemUpgradeParameter
    {
        public const String kStartItemArchetype = "a";
        public const String kUpgradeToItemArchetype = "b";
    }
}
