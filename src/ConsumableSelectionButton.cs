/*
 * Turns a UIButton into a category tab: a click passes its PowerupCategory to the parent
 * BuildingMadAlchemist panel, and setting Selected redraws the tab. Start caches the optional
 * "Selection Group" and "Selection Text" children, so a Selected value set before Start only
 * updates the button colour, and Start's own Refresh then applies the full selected look.
 */
using UnityEngine;

public class ConsumableSelectionButton : UIButton
{
	public BuildingMadAlchemist ParentPanel;

	public PowerupCategory category;

	private GameObject selectionGroup;

	public GameObject DefaultTab;

	public GameObject GangConsumableTab;

	private UILabel selectionText;

	public UISprite DefaultImage;

	public UISprite DefaultIcon;

	private bool isSelected;

	public bool Selected
	{
		get
		{
			return isSelected;
		}
		set
		{
			isSelected = value;
			Refresh();
		}
	}

	/// <summary>
	/// Both overrides are left empty so that hover and press do not change the button's colour
	/// state, which only Refresh drives.
	/// </summary>
	protected override void OnHover(bool p_isOver)
	{
	}

	protected override void OnPress(bool p_isOver)
	{
	}

	private void Start()
	{
		Transform transform = base.transform.FindChild("Selection Group");
		if ((bool)transform)
		{
			selectionGroup = transform.gameObject;
		}
		transform = base.transform.FindChild("Selection Text");
		selectionText = ((!transform) ? null : transform.GetComponent<UILabel>());
		TutorialElement component = GetComponent<TutorialElement>();
		if ((bool)component)
		{
			// A TutorialElement on the same object is told this tab's category.
			component.descriptor.powerupCategory = category;
		}
		// The base button's initialisation must run before UpdateColor in Refresh can use it.
		if (!mInitDone)
		{
			OnInit();
		}
		Refresh();
	}

	protected override void OnClick()
	{
		if ((bool)ParentPanel)
		{
			ParentPanel.SelectCategory(category);
		}
	}

	private void Refresh()
	{
		if (Selected)
		{
			if ((bool)selectionGroup)
			{
				NGUITools.SetActive(selectionGroup, true);
			}
			if ((bool)selectionText)
			{
				// Selected tabs tint their label with a fixed highlight colour, and unselected
				// tabs go back to white.
				selectionText.color = new Color(1f, 226f / 255f, 62f / 255f);
			}
		}
		else
		{
			if ((bool)selectionGroup)
			{
				NGUITools.SetActive(selectionGroup, false);
			}
			if ((bool)selectionText)
			{
				selectionText.color = Color.white;
			}
		}
		UpdateColor(doChildren: true);
	}
}
