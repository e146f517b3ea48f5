/*
 * Shows one squad on the HUD and keeps it in step with that squad. Awake finds the child table and
 * background. Start hides the HP bar and unit icons until SquadCreated shows them, asks
 * SquadManager and the parent UITable to lay out again, then starts a coroutine that copies squad
 * health into the HP bar every 0.1 seconds. AddSoldier and RemoveALiveSoldier keep one icon per
 * unit type with an "x" count label, and rescale the icons when that set changes. OnClick selects
 * the squad, and a tap on an already selected squad makes the camera follow it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SquadButton : MonoBehaviour {

    public Squad m_Squad;
	public int m_SquadIndex;
	public UISprite m_HPBarSprite;//HP bar
	//added for squad fill bar
	public UISprite m_ThresholdFill;

	public UISprite m_Background;//tinting for squad units

	private GameObject m_UnitIcons;
	private GameObject m_UnitFrame;

	private UITable m_UnitRow;

	/// <summary>
	/// One entry per unit type, holding the icon object and how many soldiers of that type it
	/// stands for.
	/// </summary>
	private Dictionary<UnitTypes, UnitButtonEntry> m_UnitIconsDict = new Dictionary<UnitTypes, UnitButtonEntry>(UnitTypesComparer.Instance);

	private void Awake ()
	{
		// find table
		Transform tableTF = transform.FindChild("Table");
        m_UnitFrame = tableTF != null ? tableTF.gameObject : null;
		if (m_UnitFrame != null)
		{
			m_UnitRow = m_UnitFrame.GetComponentInChildren<UITable>();
		}
		if(m_Background == null){
			Transform bg = transform.FindChild("Background");
			m_Background = bg != null ? bg.GetComponent<UISprite>() : null;
		}
    }

	private void Start ()
	{
		Transform iconTF = transform.FindChild("Unit_Icon");
		m_UnitIcons = iconTF != null ? iconTF.gameObject : null;
		if (m_UnitIcons) { NGUITools.SetActive(m_UnitIcons, false); }

		if (m_HPBarSprite != null) { NGUITools.SetActive(m_HPBarSprite.gameObject, false); }
		SquadManager.Instance.Reposition();

		UITable table = transform.parent.GetComponent<UITable>();
		if (table != null)
		{
			// Setting repositionNow makes the NGUI table lay out its children again, so sibling
			// squad buttons close up or make room.
			table.repositionNow = true;
		}

		// update location
		SquadManager.Instance.SetTargetPosition();

		StartCoroutine(UIUpdate());
	}

    private void OnDestroy()
    {
		// Runs on destroy too, so the remaining buttons close the gap this one leaves.
		if( (transform.parent.GetComponent<UITable>() != null) ) {
			transform.parent.GetComponent<UITable>().repositionNow = true;
		}
		if (SquadManager.Instance) { SquadManager.Instance.SetTargetPosition(); }
    }
	
	public void SquadCreated ()
	{
		// A full-width fill marks the squad as created, replacing the partial fill set while it
		// was being planned.
		if (m_ThresholdFill != null) {
			m_ThresholdFill.transform.localScale = Vector3.one;
		}

		if (m_HPBarSprite != null) { NGUITools.SetActive(m_HPBarSprite.gameObject, true); }
		if (m_UnitIcons) { NGUITools.SetActive(m_UnitIcons, true); }
	}
	
	private IEnumerator UIUpdate ()
	{
		while (true)
		{
			// Health is written straight into fillAmount, so it is read as a fraction of a full
			// bar.
			if (m_HPBarSprite != null && m_Squad != null)
			{
				m_HPBarSprite.fillAmount = m_Squad.Health;
			}

			yield return new WaitForSeconds(0.1f);
		}
	}

	public void OnClick()
	{
		if(m_Squad == null || m_Squad.IsDead() || m_Squad.IsRetreating){
			return;
		}
		// this is used to manage the cam of a double tap onto enemy squad just to zoom/follow it
		bool m_AlreadySelected = SquadManager.Instance.IsSelected(m_Squad);
		SquadManager.Instance.SelectSquad(m_Squad, true);
		if(m_AlreadySelected){
			RtsCamera myCam = RtsCamera.instance;
			if(myCam != null){
				myCam.Follow(m_Squad.centerObject.transform,false);
			}
		}
	}


	//This is called by squad when the ani is completed
	public void SetSquadColor (Color newColor)
	{
		if (m_Background) {
			m_Background.color = newColor;
		}
	}

	//added for squad fill bar
	public void SetThresholdFill (float m_amount)
	{
		if (m_ThresholdFill != null) {
			Vector3 curScale = m_ThresholdFill.transform.localScale;
			curScale.x = m_amount;
			m_ThresholdFill.transform.localScale = curScale;
		}
	}

	internal void AddSoldier(UnitTypes unitType)
	{
		GameObject newUnitObj;

		if (m_UnitIconsDict.ContainsKey(unitType))
		{
			var entry = m_UnitIconsDict[unitType];
			// UnitButtonEntry is a class, so this changes the stored entry without writing it back
			// into the dictionary.
			entry.Count++;
			var label = entry.UnitButton.GetComponentInChildren<UILabel>();
			if(label){
				//increases number of units in this squad button...
				label.text = "x" + entry.Count;
			}
		}
		else{
			Object br = Resources.Load("Menu/HUD/UnitButtonSmall");
			if(br == null){
				Debug.LogError ("Squad Button has no unit button, perhaps move into navmenu?");
				return;
			}
			newUnitObj = Instantiate(br) as GameObject;
			
			if (newUnitObj)
			{
				// Higher ranks give smaller numbers. Example: rank 30 gives 70, and the name
				// becomes "00070_" plus the type, so a table that sorts children by name puts
				// higher ranks first.
				int rankvalue = UnitManager.Instance.getRankValueForUnit (unitType);
				rankvalue = 100 - rankvalue;
				
				newUnitObj.name = rankvalue.ToString("D5") + "_" + unitType.ToString();
				Transform holder = m_UnitFrame.transform.FindChild ("UnitButtonHolder");
				newUnitObj.transform.parent = holder;
				newUnitObj.transform.localScale = Vector3.one;
				newUnitObj.transform.localPosition = Vector3.zero;

				UILabel myUILabel = newUnitObj.GetComponentInChildren<UILabel>();
				if (myUILabel) {
					myUILabel.text = "x1";
				}
				
				UISprite uIC = newUnitObj.GetComponentInChildren<UISprite>();
				if (uIC) {
					uIC.spriteName = UnitManager.Instance.GetMenuNameSpriteNameByType (unitType);//_Small -> doesnt return the correct name anymore
				}
				
				UnitButtonEntry entry = new UnitButtonEntry();
				entry.Count = 1;
				entry.UnitButton = newUnitObj;
				m_UnitIconsDict.Add(unitType, entry);

				RepositionUnitButtons ();
				
			} else {
				Debug.LogError ("Problem with adding unit button to squad button something...");
			}
		}
		
		if(m_UnitRow != null) {	m_UnitRow.repositionNow = true; }
		
	}
	
	void RepositionUnitButtons ()
	{
		// calculate normalized scale
		float normalizedScale = 1;
		// One to three icons keep full size; four use 0.85, five 0.75, and six or more 0.65.
		if (m_UnitIconsDict.Count == 4) { normalizedScale = .85f; }
		else if (m_UnitIconsDict.Count == 5) { normalizedScale = .75f; }
		else if (m_UnitIconsDict.Count > 5) { normalizedScale = .65f; }
		
		// apply to all unit buttons
		foreach (UnitButtonEntry entry in m_UnitIconsDict.Values) {
			if (entry == null || entry.UnitButton == null)
				continue;

			Vector3 myInternalScale = new Vector3(normalizedScale, normalizedScale, normalizedScale);
			
			entry.UnitButton.transform.localScale = myInternalScale;
			
			UISprite uIC = entry.UnitButton.GetComponentInChildren<UISprite>();
			if (uIC) {
				// Invalidate makes NGUI redraw the sprite and label at their new scale.
				uIC.Invalidate (false);
			}
			
			UILabel xLabel = entry.UnitButton.GetComponentInChildren<UILabel>();
			if (xLabel) {
				xLabel.Invalidate (false);
			}
		}
	}
	
	internal void RemoveALiveSoldier(UnitTypes unitType)
	{
		if (!m_UnitIconsDict.ContainsKey(unitType))	{ return; }//should not happen
		
		// Enemy squads are skipped, so their icon counts are never lowered here.
		if (m_Squad.IsEnemy) { return;}//dont mess with it if its enemy... we wont update icons because we dont know what has spawned
		
		UnitButtonEntry entry = m_UnitIconsDict[unitType];
		entry.Count--;
		// When the last soldier of a type is gone, its icon is removed and the rest are rescaled.
		// Going from four types to three returns them to scale 1.
		if (entry.Count <= 0) {
			Destroy(entry.UnitButton);
			
			m_UnitIconsDict.Remove(unitType);
			
			RepositionUnitButtons ();
			
			if(m_UnitRow != null) {	m_UnitRow.repositionNow = true; }
		} else {
			var label = entry.UnitButton.GetComponentInChildren<UILabel>();
			if(label){
				label.text = "x" + entry.Count;
			}
			
		}
	}
	
	internal void SetDefaultIconScale () {//specifically for squadbuttons
		transform.localScale = Vector3.one;
	}
	internal void SetTargetedIconScale () {
		// Enlarges the whole button by 10% in x and y to mark it as targeted; SetDefaultIconScale
		// undoes this.
		transform.localScale = new Vector3(1.1f, 1.1f, 1f);
	}
	
	private class UnitButtonEntry
	{
		public int Count;
		public GameObject UnitButton;
	}
}
