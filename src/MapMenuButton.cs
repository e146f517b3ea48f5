using UnityEngine;

public class MapMenuButton : MonoBehaviour {
	public MAP_TYPE type;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnClick () 
	{
		// to get panels parent get of Container
		MapMenu g = transform.parent.GetComponent<MapMenu>();
		if(g != null)
		{
			g.LoadMap(this.type);
		}
	}
} 
