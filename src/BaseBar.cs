/*
 * Positions a screen-space progress bar over a building and forwards progress values to its
 * ConstructionBar script. bar and barScript are not set here, so a subclass must assign them
 * before UpdateBar is called. Each UpdateBar call first moves the panel to the building's
 * projected screen position and then passes the value on. Destroy removes the panel object, and
 * ShowHide changes its active state.
 */
using System;
using UnityEngine;

public class BaseBar
{
    protected UIPanel bar;
    protected ConstructionBar barScript;

    protected TimeSpan timeTotal;
    protected Building building;

    public BaseBar(Building constructingBuilding)
    {
        this.building = constructingBuilding;
    }

    public virtual void Destroy()
    {
        if (bar != null && bar.gameObject != null)
        {
            GameObject.Destroy(bar.gameObject);
        }
    }

    public void UpdateBar(float value, ref string extraText)
    {
        // Re-projected on every update so the bar follows the building as the camera moves.
        var pos = ToolKit.GetPositionOnScreen(building.cachedTransform.position);
        bar.cachedTransform.localPosition = new Vector3(pos.x, pos.y, 0.0f);
        bar.cachedTransform.hasChanged = true;

        barScript.UpdateBar(value, ref extraText);
    }

    public void UpdateBar(float value)
    {
        var pos = ToolKit.GetPositionOnScreen(building.cachedTransform.position);
        bar.cachedTransform.localPosition = new Vector3(pos.x, pos.y, 0.0f);
        bar.cachedTransform.hasChanged = true;

        barScript.UpdateBar(value);
    }

    protected void SetTotalTime(TimeSpan timeTotal)
    {
        this.timeTotal = timeTotal;
    }

    internal void ShowHide(bool value)
    {
        // SetActive is called only when the state actually differs, and nothing happens if the
        // panel or its object is missing.
        if (bar && bar.cachedGameObject && (bar.cachedGameObject.activeSelf != value))
        {
            NGUITools.SetActive(bar.cachedGameObject, value);
        }
    }
}
