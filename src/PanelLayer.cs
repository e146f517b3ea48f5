/*
 * Pairs a HUD panel layer id with its GameObject; marked serializable so it can be set in the
 * inspector.
 */
using UnityEngine;

using System;

[Serializable]
public class PanelLayer {
	public HUDPanel.Layer layerID;
	public GameObject layerObject;
}
