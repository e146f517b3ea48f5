using UnityEngine;
using System;

/// <summary>
/// Updates the training queue amount and new unit production time
/// </summary>
public class TrainingLabel : MonoBehaviour 
{	
	private UILabel m_label;
	private Building m_building;
	
	// Use this for initialization
	void Awake () 
	{
		if(gameObject != null && gameObject.GetComponent<UILabel>() != null)
		{
			m_label = gameObject.GetComponent<UILabel>();
			m_label.text = String.Empty;
		}
		else
		{
			Debug.LogWarning("Warning: There is no label component in the gameobject the TrainingLabel script is attached. This script will not work.");
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(m_label != null && m_building != null) 
		{
			int amount = m_building.Data.GetUnitQueueCount();
		
			// The queue count line always ends with a newline, even when no timer line follows.
			m_label.text = "Queue: " + amount.ToString() + Environment.NewLine;
			
			if(amount > 0)
				m_label.text += "New unit in: " + ((int)m_building.Data.GetTotalQueueTimeLeft(false).TotalSeconds).ToString();
		}
	}
	
	public void SetBuilding(Building i_building)
	{
		m_building = i_building;
	}
}
