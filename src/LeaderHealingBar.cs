/*
 * A progress bar for a building, built on a training bar requested from the GUI manager.
 */
using UnityEngine;

public class LeaderHealingBar : BaseBar
{
    public LeaderHealingBar( Building building )
        : base( building )
    {
        if ( GUIManager.Instance != null )
        {
            bar = GUIManager.Instance.AddTrainingBar();
            if ( bar != null && bar.gameObject != null )
            {
                // Reset runs on the bar and the building is passed to its finish child. A bar
                // object without a ConstructionBar is destroyed instead.
                barScript = bar.gameObject.GetComponent<ConstructionBar>();
                if ( barScript != null )
                {
                    barScript.Reset();
                    ConstructionBarFinish constructionBarFinish = barScript.gameObject.GetComponentInChildren<ConstructionBarFinish>();
                    if ( constructionBarFinish )
                    {
                        constructionBarFinish.Building = building;
                    }

                }
                else
                {
                    Object.Destroy( bar.gameObject );
                }
            }
        }
    }
}
