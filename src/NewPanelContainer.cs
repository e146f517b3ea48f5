/*
 * A serializable pair of a prefab resource and its panel container ID.
 */
using System;
using UnityEngine;

[Serializable]
public class NewPanelContainer
{
	public GameObject resource;

	public PanelContainer.ContainerID ID;
}
