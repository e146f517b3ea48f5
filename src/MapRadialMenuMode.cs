/// <summary>
/// Radial menu modes, numbered explicitly from EvilPirateCamp = 0.
/// </summary>
public enum MapRadialMenuMode
{
    EvilPirateCamp = 0,
	Colony 		= 1,
	Friend 		= 2,
	Enemy 		= 3,
}
