/*
 * Keeps a GUI progress bar in step with a building's training queue, or with the unit upgrade
 * timer for a blacksmith, and rebuilds the time text only when its shown unit changes.
 */
using System;
using UnityEngine;

public class TrainingBar : BaseBar
{
	private bool m_isFirst = true;
	
	private TimeSpan m_lastBarTime;
	
	public TrainingBar(Building i_building) : base(i_building)
	{
		if(GUIManager.Instance != null)
		{
			bar = GUIManager.Instance.AddTrainingBar();
			
			if(bar != null && bar.gameObject != null)
			{
				barScript = bar.gameObject.GetComponent<ConstructionBar>();
				
				if(barScript != null)
				{
					barScript.Reset();
				}
				else
				{
					UnityEngine.Object.Destroy(bar.gameObject);
				}
				
				ConstructionBarFinish barF = bar.gameObject.GetComponentInChildren<ConstructionBarFinish>();
				
				if(barF)
				{
					barF.Building = i_building;
				}
			}
		}
		
		m_isFirst = true;
		
		CalculateTimeTotal();	
	}
	
	public void Update()
	{
		if(bar != null && barScript != null)
		{
			TimeSpan timeLeft = new TimeSpan(0,0,0);

			if(building.buildingType == eBuildingType.BLACKSMITH) 
			{
				timeLeft = UnitManager.Instance.GetUpgradeTimeLeft();
			}
			else
			{
				timeLeft = building.Data.GetTotalQueueTimeLeft(false);
			}

			// Fraction done, clamped to 0..1: with 100 seconds total and 25 left, it is 1 - 25/100
			// = 0.75.
			float specialValue = Mathf.Clamp01(1 - Mathf.Max((float)timeLeft.TotalSeconds,0)/(float)timeTotal.TotalSeconds);

			double changeFloor = 0;
			
			// The text's resolution depends on time left: hours at one day or more, minutes from
			// 10 minutes, seconds below that; going from 12.5 to 12.4 minutes gives a change of 0,
			// so only the fill moves.
			if(timeLeft.TotalDays >= 1)
			{
				changeFloor = Math.Floor(m_lastBarTime.TotalHours) - Math.Floor(timeLeft.TotalHours);
			}
			else if(timeLeft.TotalMinutes >= 10)
			{
				changeFloor = Math.Floor(m_lastBarTime.TotalMinutes) - Math.Floor(timeLeft.TotalMinutes);
			}
			else
			{
				changeFloor = Math.Floor(m_lastBarTime.TotalSeconds) - Math.Floor(timeLeft.TotalSeconds);				
			}
			
			if(m_isFirst || Math.Abs(changeFloor) >= 1) 
			{
				
				string text = ToolKit.GetTimeAsString(timeLeft);
				
				UpdateBar(specialValue, ref text);
				
				m_lastBarTime = timeLeft;
			} 
			else 
			{
				UpdateBar(specialValue);
			}
		}
	}
	
	/// <summary>
	/// Recalculates timeTotal variable
	/// </summary>
	internal void CalculateTimeTotal()
	{
		// timeTotal is the divisor of the fill fraction in Update, so it must be set before Update
		// runs.
		if(building != null)
			SetTotalTime(building.Data.GetTotalQueueTime());
	}
}
