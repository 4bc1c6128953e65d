namespace Quavolia.SotA.Operations
{
	internal static class LinkedEquipmentParameter
	{
		/// <summary>
		/// Both keys point at the linked item and its archetype asset.
		/// </summary>
		public const string kItemIdKey = "i";			// string
		public const string kArchetypeAssetNameKey = "a";			// string
	}
}
