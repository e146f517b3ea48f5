/// <summary>
/// Obfuscated name under which BuildingMadAlchemist reaches the shared PowerupCategory comparer:
/// ys is PowerupCategoryComparer.Instance.
/// </summary>
internal static class dm
{
	internal static readonly PowerupCategoryComparer ys = PowerupCategoryComparer.Instance;
}
