/*
 * When the lighthouse building level is zero or below at start, disables the listed buttons, greys
 * the listed widgets and shows the MapLight child; otherwise MapLight is hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapIconLighthouseChecker : MonoBehaviour
{
     public List< UIWidget > targetWidgets;
     public List< UIButton > targetButtons;
     private void Start(  )
     {
         bool active = BuildingManager.Instance.GetBuildingLevel( eBuildingType.LIGHTHOUSE ) <= 0;
         Transform mapLight = transform.FindChild( "MapLight" );
         if( active )
         {
            foreach( UIButton btn in targetButtons )
               btn.isEnabled = false;
            foreach( UIWidget wid in targetWidgets )
              wid.color = Color.grey;
         }
         if( mapLight != null )
            NGUITools.SetActive( mapLight.gameObject , active );
     }
}
