// Stands in for the UI widget plug-in's UISpriteData: one sprite of an atlas (name and size in pixels).
public class UISpriteData
{
	public string name = "Sprite";
	public int x = 0;
	public int y = 0;
	public int width = 0;
	public int height = 0;
}
