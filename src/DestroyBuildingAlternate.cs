/*
 * Each frame while the selected building moves, this button sits 140 right and 40 up from its
 * screen position, scaled to screen height.
 */
using UnityEngine;

public class DestroyBuildingAlternate : DestroyBuilding
{
	public override void Update()
	{
		base.Update();
		if ((bool)selectedBuilding && selectedBuilding.Moving)
		{
			Vector3 screenPos = Camera.main.WorldToScreenPoint(selectedBuilding.gameObject.transform.position);
			float height = Screen.height;
			// At a screen height of 768 the scale is 0.5, so the offset becomes 70 and 20 pixels.
			float num = height / 1536f;
			screenPos = GUIManager.Instance.uiCamera.ScreenToWorldPoint(new Vector2(screenPos.x + 140f * num, screenPos.y + 40f * num));
			base.transform.position = screenPos;
		}
	}
}
