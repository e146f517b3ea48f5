/*
 * Lets the player pick a map from this menu and fades the menu away while the map opens. Start
 * gathers the Map components on the Maps objects. LoadMap populates the first Map whose tileType
 * matches, hides the menu's children, shows the back button and starts OnClose, which fades the
 * material and grows the menu by 15% per step until the fade value reaches zero. CloseMap hides
 * the loaded map, stops any running fade and restores fade value, scale and children.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MapMenu : MonoBehaviour 
{

	public List<GameObject> Maps;
	public GameObject BackButton;
	private Map LoadedMap;
	
	private List<Map> m_maps = new List<Map>();
	
	public float fadeTime = 0.5f;
	public int renderQueu = 14;
	
	private bool fading;
	private Material mat;
	private float fadeTimeStep;
	private bool OpeningMap;
	
	private Vector3 initialScale;
	
	// Use this for initialization
	void Start () {
		Map map = null;
		foreach(GameObject g in Maps)
		{
			map = g.GetComponent<Map>();
			if(map != null){
				m_maps.Add(map);
			}
		}
		mat = this.gameObject.GetComponent<Renderer>().material;
		// With the default fadeTime of 0.5 this is 0.02; OnClose then lowers the fade value by
		// 0.04 per step, so it reaches zero after 25 steps of 0.02 seconds, about half a second.
		fadeTimeStep = 1.0f / (fadeTime*100);
		
		initialScale = this.gameObject.transform.localScale;
		
		NGUITools.SetActive(this.BackButton,false);
		this.gameObject.GetComponent<Renderer>().material.renderQueue += renderQueu;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void ActivateMenu()
	{
		if(this.LoadedMap != null)
		{
			this.CloseMap();	
		}
	}
	
	public void CloseMap()
	{
		// Set only while a fade runs, so the pending OnClose coroutine ends without deactivating the menu object.
		OpeningMap = fading;
		fading = false;
		if(this.LoadedMap != null)
		{
			this.LoadedMap.gameObject.SetActive(false);
			this.LoadedMap = null;
			NGUITools.SetActive(this.BackButton,false);
		}
		mat.SetFloat( "_FadeVal" ,1f);
		this.gameObject.transform.localScale = initialScale;
		foreach (Transform child in this.transform) 
		{
            NGUITools.SetActive(child.gameObject,true);
        }
	}
	
	IEnumerator OnClose()
    {
        float fadeValue = 1f;
        fading = true;

        while (fading)
        {
            fadeValue = fadeValue - fadeTimeStep * (1 / fadeTime);
            Vector3 scale = this.gameObject.transform.localScale;
            scale *= 1.15f;
            this.gameObject.transform.localScale = scale;
            mat.SetFloat("_FadeVal", fadeValue);
            if (fadeValue <= 0)
            {
                fading = false;
            }
            yield return new WaitForSeconds(fadeTimeStep);
        }
        // The menu object is deactivated only when the fade ran to its end, not when CloseMap
        // stopped it.
        if (!OpeningMap)
        {
            NGUITools.SetActive(this.gameObject, false);
        }
        OpeningMap = false;
    }

    public void LoadMap(MAP_TYPE type)
    {
        for (int i = 0; i < m_maps.Count; i++) 
        {
            if (m_maps[i].tileType == type)
            {
                LoadedMap = m_maps[i];
                m_maps[i].Populate();

                StartCoroutine(OnClose());

                foreach (Transform child in this.transform)
                {
                    NGUITools.SetActive(child.gameObject, false);
                }
                NGUITools.SetActive(this.BackButton, true);


                break;
            }
        }
    }
}
