using UnityEngine;

public class TabPanel : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		TabChanger.activeTab = GetComponent<UIPanel>();
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
