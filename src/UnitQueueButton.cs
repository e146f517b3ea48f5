/*
 * Holds UI widget references for one queued unit type and has no behaviour of its own.
 */
using UnityEngine;

public class UnitQueueButton : MonoBehaviour {
	public UnitTypes type;
	public UILabel Amount;
	public UILabel Label;
	public UILabel TimeLeft;
	public UISlider Slider;
	public UISprite Image;
	public ButtonCancel Cancel;
	
	
}
