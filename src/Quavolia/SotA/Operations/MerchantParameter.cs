/*
 * Holds the merchant shelf item cap of 300.
 */
using UnityEngine;

namespace Quavolia.SotA.Operations
{
    public static class MerchantParameter
    {
        public const int kMaxShelfItems = 300;
    }
}
