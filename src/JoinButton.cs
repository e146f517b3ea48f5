/// <summary>
/// States of the join button on a tribe's info panel.
/// </summary>
public enum JoinButton
{
	Button_OFF,
	Button_ShowEstablish,
	Button_ShowClose,
	Button_ShowNonMember
}
