/*
 * Marks a level location on the map with its type, difficulty and unlock data. It also runs in
 * edit mode: drawing gizmos gives a spawn with an empty ID a new GUID, renames the object after
 * levelName and draws a difficulty icon, while in play mode a spawn still lacking an ID is
 * destroyed at start. SetEnabled switches the FOWRevealer on the same object.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class MapVillageSpawn : MonoBehaviour {
	
	public LevelType type = LevelType.COLONY; 
	public string levelName = string.Empty;
	public string name = "name";
	public int Difficulty;
	public int UnlockProgression;
	public bool DefaultUnlocked;
	public List<GameObject> UnlockMaps = new List<GameObject>();
	public string Spritename = "colony";
	public string SpritenameDestroyed = "colony_raided";
	public string UniqueIDString;
	FOWRevealer revealer;
	// Use this for initialization
	void Start () 
	{
		if (Application.isPlaying)
		{
			if (UniqueIDString == string.Empty)
				{
				Debug.LogError("requires non-empty string for unique ID");
				Destroy(gameObject);
			}
		}
	}
	
	public void SetEnabled(bool val)
	{
		if (this == null || gameObject == null)
			return;
		
		revealer = gameObject.GetComponent<FOWRevealer>();
			
		if (revealer != null)
			revealer.isActive = val;
		
	}

	void OnDrawGizmos()
	{
		if (UniqueIDString == string.Empty)
		{
			UniqueIDString = System.Guid.NewGuid().ToString();
		}
		if (name == "name")
		{
			name = UniqueIDString;
		}
		gameObject.name = levelName;	
		string icon = string.Empty;
		// Any Difficulty other than 1 or 2, including 0, draws the hard icon.
		switch(Difficulty)
		{
		case 1:	// easy
			icon = "ColonyInfo/easy_colony_icon";
			break;
		case 2: // medium
			icon = "ColonyInfo/medium_colony_icon";
			break;
		default: // hard
			icon = "ColonyInfo/difficult_colony_icon";
			break;
		}
		
		Gizmos.DrawIcon(transform.position, icon);
	}
}
