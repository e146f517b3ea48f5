/*
 * Clicking the indicator of a brawl mermaid building opens the league menu; other buildings, or no
 * building, do nothing.
 */
using UnityEngine;
using P31RestKit;

public class BrawlIndicator : MonoBehaviour
{
	public Building Building;

	private void OnClick()
	{
		if( Building == null ) return;

		if( Building.buildingType == eBuildingType.BRAWL_MERMAID )
		{
			GUIManager.Instance.ShowInGamePanel ( PanelContainer.ContainerID.LEAGUE_MENU , true );
		}
	}
}
