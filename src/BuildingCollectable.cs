/*
 * Acts as a building that can't be attacked, stays fixed during raids and finishes construction
 * the instant it is placed. Start removes it if it no longer fits its spawn place. PlaceBuilding
 * completes a move started through BuildingManager. StartUpgrade sets zero build time, so
 * UpdateData sees the building as ready. Touch press and release are ignored.
 */
using UnityEngine;
using System;

public class BuildingCollectable : Building
{
	#region Initialization
    override public void Start ()
    {
        base.Start ();

        // building is not allowed to be moved during raids!
        if (GameManager.Instance.CurrentLevel.LevelType == LevelType.RAID)
        {
            canMove = false;
            return;
        }

		// check if building is still placeable on it's regular spawn place
		if(!canPlace){
			//building is not placable, destroy and refund
			BuildingManager.Instance.PlaceBuilding(false);
			Destroy(gameObject);
		}
	}
	#endregion
	
	public override bool Attackable()
	{
		return false;
	}
	
		
	public override void PlaceBuilding( bool b, bool playSound )
	{
		if( canMove == false )
			return;
		
		if( BuildingManager.Instance == null || BuildingManager.Instance.MovedBuilding == null )
			return;
		
        bool flag = false;
        // Placement only completes when the manager's moved building is this one and CanPlace
        // allows the spot.
        if( BuildingManager.Instance.MovedBuilding.GetComponent< Building >() == this && CanPlace() )
        {
            buildingStarted = true;
            BuildingManager.Instance.MovedBuilding = null;
            Moving = false;

            // An unbuilt building starts construction here; flag records that StartUpgrade already
            // called UpdateData, so it isn't called a second time below.
            if( Level <= 0 )
            {
                if( playSound == true )
                    AudioManager.sharedInstance.PlaySound( constructionSound, cachedGameObject, AudioRolloffMode.Linear, 15, 50 );

                flag = true;
                StartUpgrade( false );
            }
            Placed = true;
			// Clear the pulsating preview at building manager
            BuildingManager.Instance.DestroyBuildingPreview( false );            
            BuildingManager.Instance.PlaceBuilding( false );
            // Resets the global placement and grid shader colors used while the building was being
            // moved.
            Shader.SetGlobalColor( NcStringRegister.k_stringID[ (int)eStringID.k_PlacementColor ], new Color( 0, 0, 0,0 ) );
            Shader.SetGlobalColor( NcStringRegister.k_stringID[ (int)eStringID.k_GridColor ], new Color( 0.75f, 0, 0, 0 ) );
        }
        if( flag == false )
        {
            UpdateData( b, false );
        }

        // The construction highlight is removed whether or not placement succeeded.
        if (ConstructionHighlight != null)
        {
			Destroy(ConstructionHighlight);
		}
	}
	
	
	protected override void StartUpgrade( bool forceBuild )
	{
		if( buildable == false )
			return;

        m_bUpgrading = false;
        m_bConstructing = false;
		
		// With forceBuild, a ruins model is loaded from the first level prefab and parented to the
		// building; evil camp buildings try the evil-camp variant name first, and walls never get
		// one.
		if( forceBuild == true && buildingClass != eBuildingClass.WALL && levelPrefabsString.Length > 0 && levelPrefabsString[0] != null )
    	{
    		//load model of the destroyed training camp
			GameObject ruins = null;
			if( evilCampBuilding )
				ruins = ( GameObject )Resources.Load( levelPrefabsString[ 0 ] + NcStringRegister.k_stringArray[ (int)eStringID.k_EvilCampAppend ], typeof( GameObject ) );
			
			if( !ruins )
				ruins = ( GameObject )Resources.Load( levelPrefabsString[ 0 ], typeof( GameObject ) );
            ruins = (GameObject)Instantiate(ruins);
			if (ruins != null){
                ruins.transform.parent = cachedTransform;
                ruins.transform.rotation = cachedTransform.rotation;
			}
    	}

		
        // Start and ready times are both set to the server's current time with zero build time, so
        // construction counts as finished at once.
        DateTime Now = NetworkManager.GetServerTime();
        ConstructionReady = Now;
        ConstructionStarted = Now;
        BuildingTime = 0.0f;
        UpdateData( true, false );
	}
	
	#region InputCallbacks

    /// <summary>
    /// These empty overrides stop the base touch handling for this building.
    /// </summary>
    public override void Press( TouchableObject pressedObject )
    {
    }

    public override void Release( TouchableObject releasedObject )
    {
    }
	#endregion
}
