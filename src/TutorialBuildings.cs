/*
 * On an Evil Pirate Camp level, marks the listed buildings as evil and activates them, using every
 * child building when the list is empty. On any other level the object destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialBuildings : MonoBehaviour
{
	public List<Building> buildings;
	private void Awake()
	{
		if(GameManager.Instance.CurrentLevel.LevelType != LevelType.EVIL_PIRATE_CAMP)
		{
			Destroy(gameObject);
			return;
		}

		if(buildings == null || buildings.Count == 0)
		{
			buildings = new List<Building>(transform.GetComponentsInChildren<Building>());
		}

		foreach(Building building in buildings)
		{
			if(building != null)
			{
				building.SetEvil();
				building.gameObject.SetActive(true);
			}
		}
	}
}
