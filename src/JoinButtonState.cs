/// <summary>
/// States of the join button of the tribe info panel.
/// </summary>
public enum JoinButtonState
{
	Hide,
	Join,
	Leave,
	OtherTribe
}
