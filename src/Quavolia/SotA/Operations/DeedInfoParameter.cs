/*
 * Declares the string keys for a deed's record: its id, inventory, scene, plot, display name, tax
 * type, and its times and paid tax days.
 */
using System;

namespace Quavolia.SotA.Operations
{
    static class DeedInfoParameter
    {
        public const String kDeedId = "id";
        public const String kDeedInventory = "in";
        public const String kSceneId = "sc";
        public const String kPlotId = "pl";
        public const String kDisplayName = "dn";
        public const String kTaxType = "tt";
        public const String kClaimTime = "ct";
        public const String kCreationTime = "crt";
        public const String kDaysPaidForTaxes = "dpt";
    }
}
