/*
 * Tab-style button for choosing a unit type on the blacksmith panel. Clicking only asks the parent
 * panel to select the unit. The Selected property, set from outside, shows or hides the Active
 * child and recolors the label.
 */
using UnityEngine;

public class UpgradeUnitSelectionButton : UIButton {

    public BuildingBlacksmithPanel ParentPanel;
    public UnitTypes unitType;

    private GameObject _selected;
    private UILabel _unitTypeLabel;

    private bool _selIsOn;
    public bool Selected
    {
        get { return _selIsOn; }
        set {
            _selIsOn = value;
            updateSelection();
        } 
    }

    /// <summary>
    /// Empty overrides stop the base button from reacting to hover and press, so its look changes
    /// only through Selected.
    /// </summary>
    protected override void OnHover(bool isOver){
    }

    protected override void OnPress(bool isPressed){
    }

    void Start(){
        Transform t;

        t = transform.FindChild("Active");
        if(t){
            _selected = t.gameObject;
        }

        t = transform.FindChild("Label");
        _unitTypeLabel = !t ? null : t.GetComponent<UILabel>();

        // Runs the base button's init if it has not run yet, before updateSelection calls
        // UpdateColor.
        if (!mInitDone) OnInit();

        updateSelection();
    }

	protected override void OnClick()
	{
		if (ParentPanel){
			ParentPanel.SelectUnit(unitType);
		}
	}

    private void updateSelection()
    {
        if (Selected){
            if (_selected) NGUITools.SetActive(_selected, true);
            // A yellow tint marks the selected tab; unselected labels return to white.
            if (_unitTypeLabel) _unitTypeLabel.color = new Color(1, 226/255.0f, 62/255.0f);
        }
        else {
            if (_selected) NGUITools.SetActive(_selected, false);
            if (_unitTypeLabel) _unitTypeLabel.color = Color.white;
        }

        UpdateColor(true);
    }
}
