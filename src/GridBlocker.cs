using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary> Defines one or more subregions of a navigation grid. </summary>
public class GridBlocker: TouchableObject
{
	public AreaSubGrid[]  subGrids;					// subsections of a 3D grid
	
	public Vector3[]      vertices;					// currently ignored. may be used in future to defining an actual area mask
	public int[]          triangles;				// currently ignored. may be used in future to defining an actual area mask
	public bool           resetTriangles;			// deprecated usage of defining area mask
	
	public string         UniqueID       = string.Empty;// unique id for the grid area. used to see if it has been unlocked etc.
	public List<GameObject>UnlockTargets;             // these objects are deleted whe the area is unlocked
	public string[]       UnlockDependancyALL;        // all of the prerequisite grid block areas that must be unlocked before this area can be unlocked
	public string[]       UnlockDependancyANY;        // any of the prerequisite grid block areas that may be unlocked before this area can be unlocked
	public bool           autoUnlock;                 // if true, area will be unlocked automatically when all prerequisite areas have been unlocked (UnlockDependancyALL and UnlockDependancyANY) 
	
	private bool          blocked = true;      // True means it has not been unlocked

    private bool highlighted = false; // True = currently being hover over by user

    // variables for highlighting:
    private Color[] colourList = new Color[]
    {
        Color.white,
        Color.red,
        Color.green,
        Color.blue,
        Color.grey,
        Color.yellow,
        Color.cyan
    };

    /// <summary>
    /// Fixed grids used only for editor-time highlighting; runtime code here does not read them.
    /// </summary>
    private AreaGrid testGridA = new AreaGrid(new Vector3(-26f, 12f, 9f), 1f, 56, 23);
    private AreaGrid testGridB = new AreaGrid(new Vector3(-26f, 14f, -11f), 1f, 54, 21);

    /// <summary>
    /// Highlight materials are static and shared by every blocker; each instance keeps its own
    /// cloneMaterial for its fades.
    /// </summary>
    private static Material highlightMaterial;
    private static Material lerpInMaterial;
    private Material cloneMaterial;
    private Renderer localRendererComponent;

    /// <summary>
    /// Static flags so a single sine pulse drives lerpInMaterial for all highlighted blockers at
    /// once.
    /// </summary>
    private static bool isHighlighting;
    private static float sineVal;
    private static float lerpTime = 1f;
    private static float pulseTime = 5f;
    private static GridBlocker pulseHost;

    private float lerpValue;
    private bool lerpOn = false;
    private bool lerpOut = false;

    public override void Start()
    {
        base.Start();

        localRendererComponent = this.GetComponent<Renderer>();

        // We do this so that it doesn't happen during editing, but does during runtime
        //  otherwise it will overwrite the test grid region highlighting
        if (Application.isPlaying)
        {
            // register this area as being one that is able to be unlocked
            BlockerManager.Instance.AddGridBlocker(this);

            if (localRendererComponent)
            {
                if (highlightMaterial == null)
                {
                    // Built from the first blocker's material; later blockers reuse it, so all
                    // blockers are expected to share a shader with an _Intensity property.
                    highlightMaterial = new Material(localRendererComponent.sharedMaterial);
                    highlightMaterial.name = "gridBlocker_highlightMaterial";
                    highlightMaterial.SetFloat("_Intensity", 0f);
                }

                if (lerpInMaterial == null)
                {
                    lerpInMaterial = new Material(highlightMaterial);
                    lerpInMaterial.name = "gridBlocker_lerpInMaterial";
                    lerpInMaterial.SetFloat("_Intensity", 0f);
                }

                if (cloneMaterial == null)
                {
                    cloneMaterial = new Material(highlightMaterial);
                    cloneMaterial.name = "GridBlocker_CloneMaterial";
                    cloneMaterial.SetFloat("_Intensity", 0f);
                }

                // Resting state is the zero-intensity shared material.
                localRendererComponent.sharedMaterial = highlightMaterial;
            }
        }
    }

    private void Awake()
    {
        if (Application.isPlaying)
        {
            RegisterEvents();
        }
    }

    public override void OnDestroy()
    {
        if (pulseHost == this)
        {
            isHighlighting = false;
            pulseHost = null;
        }

        if (cloneMaterial)
        {
            Destroy(cloneMaterial);
        }
        
        base.OnDestroy();
        
        if (Application.isPlaying)
        {
            UnregisterEvents();
        }
    }

    private void RegisterEvents()
    {
        onRelease += OnClick;
    }
    
    private void UnregisterEvents()
    {
        onRelease -= OnClick;
    }

    private IEnumerator LerpIn()
    {
        // Ignored if a fade-in is already running; clearing lerpOn from LerpOut cancels this loop.
        if (lerpOn == false)
        {
            lerpOn = true;
            lerpOut = false;
            
            // perform any required setup or initialising
            lerpValue = 0f;
            
            if (lerpOn && localRendererComponent && cloneMaterial)
            {
                // The instance clone is used while fading so other blockers are unaffected.
                localRendererComponent.sharedMaterial = cloneMaterial;
            }
            
            while (lerpOn && lerpValue < 1f)
            {
                // update value
                lerpValue += Time.deltaTime * lerpTime;

                if (lerpValue > 1f)
                {
                    lerpValue = 1f;
                }

                if (cloneMaterial)
                {
                    cloneMaterial.SetFloat("_Intensity", lerpValue);
                }
                
                yield return null;
            }

            // Starts the shared pulse once, only if the fade was not cancelled.
            if (lerpOn && isHighlighting == false)
            {
                StartCoroutine(UpdateGlobalHighlighting());
            }

            if (lerpOn && localRendererComponent && lerpInMaterial)
            {
                // After fading in, switch to the shared pulsing material so all highlighted
                // blockers stay in phase.
                localRendererComponent.sharedMaterial = lerpInMaterial;
            }
            
            lerpOn = false;
            yield break;
        }
    }

    private IEnumerator LerpOut()
    {
        if (lerpOut == false)
        {
            lerpOut = true;

            // perform any required setup or intialising
            if (lerpOn)
            {
                // Cancelling a fade-in keeps its lerpValue, so the fade-out starts from where it
                // stopped.
                lerpOn = false;
            }
            else
            {
                // Otherwise the block was pulsing, so fade out from the current pulse value to
                // avoid a jump.
                lerpValue = sineVal;
            }
            
            if (lerpOut && localRendererComponent && cloneMaterial)
            {
                localRendererComponent.sharedMaterial = cloneMaterial;
            }
            
            while (lerpOut && lerpValue > 0f)
            {
                lerpValue -= Time.deltaTime * lerpTime;

                if (lerpValue < 0f)
                {
                    lerpValue = 0f;
                }
                
                if (cloneMaterial)
                {
                    cloneMaterial.SetFloat("_Intensity", lerpValue);
                }
                
                yield return null;
            }

            if (lerpOut && localRendererComponent)
            {
                localRendererComponent.sharedMaterial = highlightMaterial;
            }
            
            lerpOut = false;
            yield break;
        }
    }
    
    // Update Sin wave
    IEnumerator UpdateGlobalHighlighting()
    {
        if (isHighlighting == false)
        {
            isHighlighting = true;
            pulseHost = this;

            // Never ends; once started it keeps updating the shared material for the rest of play.
            while (true)
            {
                // Pulses between 0.5 and 1.0 around 0.75; at pulseTime 5 one cycle is about 1.26
                // s.
                sineVal = (Mathf.Sin(Time.realtimeSinceStartup * pulseTime) * 0.25f) + 0.75f;
                
                lerpInMaterial.SetFloat("_Intensity", sineVal);
                    
                yield return null;
            }
        }
    }
    
    /// <summary> Destroys the components in the group, reveals what is under the grid blocker. </summary>
    private void OnClick(TouchableObject sender)
    {
        // Only locked blockers react, and only while a level is being played.
        if ( GameManager.Instance.CurrentLevel == null || 
            GameManager.Instance.CurrentLevel.LevelType != LevelType.STRONGHOLD ||
             blocked == false)
            return;
		
		// ignore if user is hovering over gui objects
		if (UICamera.hoveredObject != null)
			return;
		
		if ( GUIManager.Instance != null && GUIManager.Instance.AnyInGameWindowVisible() )
			return;
		
		if ( TutorialsManager.Instance != null && TutorialsManager.Instance.CanUpgrade() == false )
		{
			string message1 = Language.Get("CANT_UNLOCK_TUTORIAL_HAPPENIN", "Tutorial");
            GUIManager.Instance.ShowImportantMessage(ref message1);
			Highlight(false);
			return;
		}
		
        bool allUnlockDependancyALL = true;

        // Every ALL prerequisite must be unlocked; an empty array passes.
        foreach (string d in UnlockDependancyALL)
        {
            if (BlockerManager.Instance.IsBlockerUnlocked(d) == false)
            {
                allUnlockDependancyALL = false;
            }
        }
		
		// special case first
		if (allUnlockDependancyALL && (UnlockDependancyANY != null) && (UnlockDependancyANY.Length > 0))
		{
			// When ANY is non-empty, at least one of its entries must also be unlocked on top of
			// the ALL check.
			allUnlockDependancyALL = false;
			foreach (string d in UnlockDependancyANY)
			{
				if (BlockerManager.Instance.IsBlockerUnlocked(d))
				{
					allUnlockDependancyALL = true;
				}
			}
		}
		
		if (allUnlockDependancyALL == false)
		{
			string message2 = Language.Get("REGION_DEPENDENCY_LOCKED", "UI");
			GUIManager.Instance.ShowImportantMessage(ref message2);
	        Highlight(false);
			return;            
		}
		
		Highlight(true);
		
        if (GUIManager.Instance)
        {
            // Move camera and set yesno game panel info
            RtsCamera cameraScript = Camera.main.GetComponent<RtsCamera>();
            if (cameraScript)
            {
                // Centre the camera on the region before the purchase dialog opens.
                cameraScript.JumpTo(GetCenterPosition(), true);
                cameraScript.ForcedUpdate();
            }

            var containerPanel = GUIManager.Instance.ShowInGamePanel(PanelContainer.ContainerID.YESNO, true);
            if (containerPanel)
            {
                var yesNoDialog = containerPanel.GetComponent<YesNoDialog>();
                if (yesNoDialog)
                {
                    yesNoDialog.SetTitleText(Language.Get("REGION_BLOCKED_TITLE", "Blockers"));
					// The currency is chosen per region; the dialog is told which one so its price
					// and icon match.
					bool requiresSkulls = BlockerManager.Instance.RequiresSkull(UniqueID);
					if (requiresSkulls)
					{
						yesNoDialog.SetPriceText(BlockerManager.Instance.GetNextUnblockPriceSkulls(UniqueID));
					}
					else
					{
						yesNoDialog.SetPriceText(BlockerManager.Instance.GetNextUnblockPrice());
					}
					
                    // The dialog keeps this blocker so its Yes button can call YesClicked.
                    yesNoDialog.Blocker = this;
                    yesNoDialog.SetCurrency(requiresSkulls);					
                }
            }
        }
    }

    public void YesClicked() // Yes Clicked - Triggers 
    {
		bool requiresSkull = BlockerManager.Instance.RequiresSkull(UniqueID);
       
		if (requiresSkull)
		{
			int cost = BlockerManager.Instance.GetNextUnblockPriceSkulls(UniqueID);
			int skulls = GameManager.Instance.GetSkulls();
			// Cost and balance are re-read at confirm time rather than taken from the dialog.
			if (skulls < cost)
			{
				// Not Enough Skulls
				Highlight(false);
	            GUIManager.Instance.ShowNotEnoughSkullsDialog(cost - skulls);
	            GUIManager.Instance.HideCurrentInGamePanel();
			}
			else
			{
				GameManager.Instance.SetSkulls(GameManager.Instance.GetSkulls() - cost);
				EventManager.Instance.AddAPIEvent(PirateEventCreator.SkullSpecific(PirateEventCreator.SkullUseTarget.GridBlockerUnlocked, cost, true, string.Empty));
				EventManager.Instance.AddEvent(PirateEventCreator.CurrencyUse(InGameCurrency.SKULLS, cost, "GridBlocker"));
								
				GUIManager.Instance.HideCurrentInGamePanel();
				if (BlockerManager.Instance)
				{
					// Registers the unlock before UnBlock so the auto-unlock check sees this
					// region as unlocked.
					BlockerManager.Instance.AddUnBlockedGrid(this, false, true);
					BlockerManager.Instance.CheckForAutoUnlock();
				}
				Highlight(false);
			    AudioManager.sharedInstance.PlaySound(SoundIDs.UpgradeUnlock, true);
				UnBlock();
				if (MissionManager.Instance != null) {
					MissionManager.Instance.CheckMissions();
				}
			}	
		}
		else
		{
	        // Gold purchase runs as a coroutine because it may wait on the not-enough-gold dialog.
	        StartCoroutine(ProcessPurchaseWithGold());
		}
		
    }

    IEnumerator ProcessPurchaseWithGold()
    {
        int cost = BlockerManager.Instance.GetNextUnblockPrice();
        int gold = GameManager.Instance.GetTotalGold();

        if (cost > gold)
        {
            // Not Enough Gold
			Highlight(false);
            var notEnoughCurrencyPanel = GUIManager.Instance.ShowNotEnoughGoldDialog(cost - gold);

            // Waits while the dialog is open, since the player may buy gold from it.
            while (GUIManager.Instance.NotEnoughDialogOpen)
                yield return null;

            if (notEnoughCurrencyPanel)
                Destroy(notEnoughCurrencyPanel.gameObject);

            // Balance is read again after the dialog; only if it is still short is the purchase
            // dropped.
            gold = GameManager.Instance.GetTotalGold();
            if(cost > gold) 
            {
				Highlight(false);
				string message1 = Language.Get("CANT_UNLOCK_FULL_GOLD_MINE");
                GUIManager.Instance.ShowImportantMessage(ref message1);
                GUIManager.Instance.HideCurrentInGamePanel();
                yield break;
            }
        }
        // Player now has enough Gold, so make the purchase.
        GameManager.Instance.SpendGold(cost);
        EventManager.Instance.AddEvent(PirateEventCreator.CurrencyUse(InGameCurrency.GOLD, cost, "GridBlocker"));
        GUIManager.Instance.HideCurrentInGamePanel();
        if (BlockerManager.Instance)
        {
            BlockerManager.Instance.AddUnBlockedGrid(this, false, true);
            BlockerManager.Instance.CheckForAutoUnlock();
        }
		
		Highlight(false); // Remove Highlight
		
        AudioManager.sharedInstance.PlaySound(SoundIDs.UpgradeUnlock, true);
        
        UnBlock();
		
        if (MissionManager.Instance != null) {
			MissionManager.Instance.CheckMissions();
		}
    }


    public void UnBlock()
    {
        blocked = false;

        Debug.Log("BLOCKER:: COMPLETE UNBLOCKING " + name +": "+ UniqueID);

        // cleanup all the grid blocker pieces that are u/stacked up in the object heirachy
        foreach(Transform child in transform)
        {
            // Removes the visible blocker pieces; Destroy takes effect at end of frame, so
            // iterating the children here is not disturbed.
            Destroy(child.gameObject);
        }

        foreach (var del in UnlockTargets)
        {
            Destroy(del);
        }

        // Once unlocked the object takes the Tower layer and tag.
        gameObject.layer = LayerMask.NameToLayer("Tower");
        gameObject.tag = "Tower";

        // free up the spawn locations that can be used
        if (BlockerManager.Instance != null)
        {
            // Makes the unlocked subgrids available as free cells.
            BlockerManager.Instance.RegisterInitialFreeBlocks(subGrids);
        }

        // unregister all grid regions wishing to unlock
        if (Application.isPlaying)
        {
            // Unlocked regions stop reacting to clicks.
            UnregisterEvents();
        }

		Highlight(false); // just to make sure
    }

	
    // Locates The CenterPoint of the blocked location
    public Vector3 GetCenterPosition()
    {
        List<Vector3> vertList = new List<Vector3>();

        // Averages the positions of children without a MeshRenderer; with no such children it
        // returns Vector3.zero.
        foreach (Transform child in transform)
        {
            // Dont Include Shader Blockers and 3D Meshes
            if (child.GetComponent<MeshRenderer>() == null)
            {
				vertList.Add(child.transform.position);
            }
        }

        Vector3 posToReturn = Vector3.zero;

        foreach (Vector3 v in vertList)
        {
            // Each point is divided by the count before summing, e.g. (0,0,0) and (4,0,2) give
            // (2,0,1).
            posToReturn += v / vertList.Count;
        }
        return posToReturn;
    }

    /// <summary> Highlights blocks that are locked. </summary>
    public void Highlight(bool h)
    {
        // ignore multiple highlighting
		if (h == highlighted)
		{
	        if (h == highlighted)
	            return;			
		}

        highlighted = h;

        if (highlighted)
        {
            // HIGHLIGHT ON
            StartCoroutine(LerpIn());
        }
        else
        {
            // HIGHLIGHT OFF
			StartCoroutine(LerpOut());
        }
    }

}
