/// <summary>
/// Displays one tribe row in a list. Init shows a top-three badge, and the more button opens the
/// gang profile for the id given through TribeId. The click handler is added in Awake and removed
/// in OnDestroy.
/// </summary>
public class TribeListItem : BaseTribePanel
{
	private string tribeId;
	public BaseTribePanel parentPanel;
	public UnityEngine.GameObject MoreButton;
	public UnityEngine.GameObject MeObject;
	public UILabel ClanNameLabel;
	public UILabel ClanNotorietyLabel;
	public UILabel ClanRankLabel;
	public UILabel ClanMemberLabel;
	public GangLogo Logo;
	public UISprite top3Icon;
	public UISprite type;
	public UISprite BG;
	public TribeListItem()
	{
	}
	public string TribeId
	{
		set
		{
			tribeId = value;
		}
	}
	private void Awake()
	{
		UIEventListener.Get(MoreButton).onClick += new UIEventListener.VoidDelegate(OnMoreButtonClick);
	}
	private void OnDestroy()
	{
		UIEventListener.Get(MoreButton).onClick -= new UIEventListener.VoidDelegate(OnMoreButtonClick);
	}
	/// <summary>
	/// Ranks 1, 2 and 3 each get their own sprite; any other rank hides the badge, and rows with no
	/// badge sprite are left unchanged.
	/// </summary>
	public void Init(int rank)
	{
		if (top3Icon != null)
		{
			switch (rank)
			{
			case 1:
				top3Icon.spriteName = bl.wn(-1075544394);
				top3Icon.enabled = true;
				break;
			case 2:
				top3Icon.spriteName = bl.wn(-1075544420);
				top3Icon.enabled = true;
				break;
			case 3:
				top3Icon.spriteName = bl.wn(-1075544342);
				top3Icon.enabled = true;
				break;
			default:
				top3Icon.enabled = false;
				break;
			}
		}
	}
	private void OnMoreButtonClick(UnityEngine.GameObject button)
	{
		GUIManager.Instance.OpenProfile(tribeId, PanelContainer.ContainerID.GANGPROFILE);
	}
}
