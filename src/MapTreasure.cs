/*
 * A click grants 500 gold, counts it toward the gold mission stat, shows a collect message at the
 * touch point and destroys the treasure.
 */
using UnityEngine;

public class MapTreasure : MonoBehaviour 
{
	void OnClick()
	{
		AudioManager.sharedInstance.PlaySound("CoinsCollected", true);
		
		
		
		int Gold = 500;
		
		
		// Copied from LoadColonyByType to update Gold.
		GameManager.Instance.AddGold(Gold, false);
		
		float y, width;
		float ratio;
		Vector2 pos = UICamera.lastTouchPosition;
		
		y = Screen.height;
		width = Screen.width;
		ratio = 1536 / y;
		
		
		// On a 1024 by 768 screen ratio is 2, so a touch at (768, 200) becomes the centre offset
		// (256, -184), then (512, -368).
		if (pos.y < y * 0.5f)
			pos.y = -(y * 0.5f - pos.y);
		else if (pos.y > y * 0.5f)
			pos.y = pos.y - y * 0.5f;
		
		
		if (pos.x < width * 0.5f)
			pos.x = -(width * 0.5f - pos.x);
		else if (pos.x > width * 0.5f)
			pos.x = pos.x - width * 0.5f;
		
		pos.y *= ratio;
		pos.x *= ratio;
		
		GUIManager.Instance.ShowCollectMessage2D(Gold, "RewardReceived", pos,string.Empty , true);
		MissionManager.Instance.IncStat(MissionManager.StatsTypes.GOLD_COLLECTED, Gold);
		Destroy(this.gameObject);
		
	}
}
