using UnityEngine;

/// <summary>
/// The gang profile tab of the social hub. The static properties give the look of the player's
/// own gang; UpdateGangInfo shows a gang's logo and name, or the no-gang view when the id is
/// empty.
/// </summary>
public class GangProfile : MonoBehaviour
{
	/// <summary>
	/// Emblem sprites are named this prefix followed by the emblem number.
	/// </summary>
	public const string EMBLEM_PREFIX = "gangemblem";

	public GangLogo logo;
	public UILabel nameLabel;
	public UILabel roleLabel;
	public GameObject gangView;
	public GameObject noGangView;

	private string _gangId = string.Empty;

	public static string EmblemPrefix
	{
		get { return EMBLEM_PREFIX; }
	}

	public static BaseTribePanel.EmblemColor PrimaryColor
	{
		get { return OwnGang().primaryColor; }
	}

	public static BaseTribePanel.EmblemColor SecondaryColor
	{
		get { return OwnGang().secondaryColor; }
	}

	public static int Emblem
	{
		get { return OwnGang().emblem; }
	}

	public static string GangName
	{
		get { return OwnGang().name ?? string.Empty; }
	}

	private static TribeBasicInfo OwnGang()
	{
		if (GameManager.Instance == null || string.IsNullOrEmpty(GameManager.Instance.GetTribeId()))
		{
			return new TribeBasicInfo();
		}
		return GameManager.Instance.GetMyTribe();
	}

	public void UpdateGangInfo(string gangId)
	{
		_gangId = gangId ?? string.Empty;
		NGUITools.SetActive(gameObject, true);
		bool hasGang = !string.IsNullOrEmpty(_gangId);
		if (gangView != null)
		{
			NGUITools.SetActive(gangView, hasGang);
		}
		if (noGangView != null)
		{
			NGUITools.SetActive(noGangView, !hasGang);
		}
		if (!hasGang)
		{
			return;
		}
		bool ownGang = GameManager.Instance != null && _gangId == GameManager.Instance.GetTribeId();
		if (logo != null)
		{
			logo.isOwnGang = ownGang;
			logo.SetID(_gangId, true);
		}
		if (ownGang)
		{
			TribeBasicInfo info = OwnGang();
			if (nameLabel != null)
			{
				nameLabel.text = info.name ?? string.Empty;
			}
			if (roleLabel != null)
			{
				roleLabel.text = Language.Get(info.role.ToString());
			}
		}
	}

	public void Hide()
	{
		NGUITools.SetActive(gameObject, false);
	}
}
