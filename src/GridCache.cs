using UnityEngine;

using System.Collections.Generic;

/// <summary> A cache of how many times a grid position is blocked. </summary>
public class GridCache
{
	private List<int>   m_iBlockCounter;

	/// <summary> constructor </summary>
	public GridCache(int count)
	{	
		m_iBlockCounter = new List<int>();
		
		// Holds count+1 entries, indexes 0 to count inclusive.
		for (int n = 0; n <= count; n++)
		{	
			m_iBlockCounter.Add(0);	
		}
	}

	/// <summary> Counts the number of times a potential is blocked </summary>
	public int Get(int index)
	{
		return m_iBlockCounter[index];
	}
	
	/// <summary>
	/// Counts consecutive blocked passes per cell; a single unblocked pass resets it to 0. aGrid
	/// must be no longer than count+1.
	/// </summary>
	public void Aggregate(bool[] aGrid)
	{
		for (int i = 0; i < aGrid.Length; i++)
		{
			if (aGrid[i] == false)
			{
				m_iBlockCounter[i] = 0;
			}
			else
			{
				m_iBlockCounter[i]++;
			}
		}
	}
}
