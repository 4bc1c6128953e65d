/*
 * Groups the string keys for mail messages, with one nested class for each kind of message and its
 * own fields. Only the addressee key sits at the top level, so every kind uses it, while the other
 * keys apply only to the kind whose class declares them. Keys of the same name are separate
 * strings in each class.
 */
using System;

namespace Quavolia.SotA.Operations
{
    static class MailMessageParameter
    {
        /// <summary>
        /// Declared outside the nested classes because it applies to every mail kind.
        /// </summary>
        public const String kAddresseeCharacterName = "ad";

        public static class PlayerCreated
        {
            public const String kSenderCharacterName = "sn";
            public const String kSubject = "sbj";
        }

        public static class PlayerVendorAuctionItemsExpired
        {
            /// <summary>
            /// kPlotSceneIdKey is "psc" here but "sc" in PlayerVendorPurchaseOrderExpired, where
            /// "sc" matches this class's kSceneIdKey, so use the class of the message being built
            /// or read.
            /// </summary>
            public const String kPlotSceneIdKey = "psc";
            public const String kSceneIdKey = "sc";
            public const String kReasonKey = "rs";
            public const String kCausedByCharacterNameKey = "cb";
        }

        public static class PlayerVendorPurchaseOrderExpired
        {
            public const String kRefundKey = "r";
            public const String kPlotSceneIdKey = "sc";
            public const String kReasonKey = "rs";
            public const String kCausedByCharacterNameKey = "cb";
        }

        public static class PublicVendorAuctionItemExpired
        {
            public const String kRefundKey = "rf";
        }

        public static class PublicVendorPurchaseOrderExpired
        {
            public const String kRefundKey = "rf";
        }

        public static class RoyalTaxCreditGranted
        {
            public const String kCreditGranted = "c";
            public const String kGrantedByCharacterName = "n";
        }

        public static class VendorAuctionItemSold
        {
            public const String kSoldItemKey = "si";
        }

        public static class VendorPurchaseOrderFulfilled
        {
            public const String kFulfilledItemKey = "fi";
        }
    }
}
