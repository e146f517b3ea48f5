/*
 * Keeps this button floating above the moved building on screen while that building can be placed.
 */
using UnityEngine;

public class PlaceBuildingAlternate : PlaceBuilding
{
    public override void Update()
    {
        base.Update();
        if (selectedBuilding != null && selectedBuilding.CanPlace())
        {
            if (!selectedBuilding.Moving)
            {
                return;
            }

            Vector3 pos = Camera.main.WorldToScreenPoint(selectedBuilding.gameObject.transform.position);
            float screenHeight = Screen.height;
            // The offset scales with screen height against 1536 pixels; on a 768-pixel screen the
            // ratio is 0.5, lifting the button 80 pixels.
            float ratio = screenHeight / 1536.0f;
            pos = GUIManager.Instance.uiCamera.ScreenToWorldPoint(new Vector2(pos.x, pos.y + 160 * ratio));
            transform.position = pos;
        }
    }
}
