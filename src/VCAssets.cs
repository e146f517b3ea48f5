/// <summary>
/// Resource paths of shared store and effect assets.
/// </summary>
public static class VCAssets
{
	public const string STORE_ATLAS_GOLD = "UI/Atlases/StoreGold";
	public const string STORE_ATLAS_PEARLS = "UI/Atlases/StorePearls";
	public const string DYNAMIUBUTTON_ATLAS = "UI/Atlases/DynamicButton";
	public const string PARTICLE_SMASHPICKUP = "Particles/SmashPickup";
}
