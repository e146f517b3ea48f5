/*
 * Walks the player through building a leaders lounge. It highlights, in turn, the build menu
 * button, the support category button and the leaders lounge build button, and polls the GUI on
 * each Run call to decide when to move on. The integer _step selects the stage: highlight stages
 * fill _toHighlight and advance at once, while waiting stages watch the open panel and its
 * BuildingMenu. An unexpected panel or menu state leads to Abort, and ShouldAbort is checked on
 * every call that gets past the start-time gate.
 */
using UnityEngine;

public class TutorialSMHLeadersLounge : ShowMeHowBase
{
    public override ShowMeHowManager.ShowMeHow GetShowMeHowType()
    {
        return ShowMeHowManager.ShowMeHow.LeadersLounge;
    }

    public override bool ShouldAbort()
    {
        //Have to have the Tutorials Manager
        if(TutorialsManager.Instance == null || GUIManager.Instance == null )
            return true;

        return false;
    }

    public override void Run()
    {
        // Until _allowRunFromTime every call returns here, before even the manager check below.
        if(Time.time < _allowRunFromTime)
            return;

        if(ShouldAbort())
        {
            Abort();
            return;
        }

        switch(_step)
        {
        case 0:
            _toHighlight.Clear();
            _toHighlight.element = eHLElement.BUILD_MENU_BUTTON;
            TutorialsManager.Instance.HighlightElement(ref _toHighlight, true);
            AdvanceStep();
            break;
        case 1:
            //Give time 'til the bulding menu is opened
            if(GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.CONSTRUCTION_MENU)
            {
                ClearHighlights();
                AdvanceStep();
            }
            else if(GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE)
                Abort(); //Looks like something else opened, until we know what tutorial
            //is running, just abort. Might be a active hint trying to point to something
            //not yet available.
            break;
        case 2:
            _toHighlight.Clear();
            _toHighlight.element  			= eHLElement.BUILDING_CATEGORY_BUTTON;
            _toHighlight.buildingCategory 	= eBuildingCategory.SUPPORT;
            TutorialsManager.Instance.HighlightElement(ref _toHighlight, true);
            AdvanceStep();
            break;
        case 3:
            // UIPanel and BuildingMenu are Unity objects, so comparing them with false is true
            // both for a null reference and for a destroyed object.
            UIPanel p = GUIManager.Instance.GetCurrentInGameWindow();		
            if(p == false)
            {
                Abort();
                return;
            }
            BuildingMenu bm =  p.GetComponent<BuildingMenu>();
            if(bm == false)
            {
                Abort();
                return;
            }
            // Advances once the menu's _expectedCategory becomes SUPPORT. While it still holds the
            // default value and the construction menu stays open, the step keeps waiting; any
            // other category, or any other panel, aborts.
            if(bm._expectedCategory == eBuildingCategory.SUPPORT)
            {
                ClearHighlights();
                AdvanceStep();
            }
            else if(GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.CONSTRUCTION_MENU ||
                    bm._expectedCategory != default(eBuildingCategory))
                Abort(); 
            break;
        case 4:
            UIPanel p1 = GUIManager.Instance.GetCurrentInGameWindow();		
            if(p1 == false)
            {
                Abort();
                return;
            }
            BuildingMenu bm1 =  p1.GetComponent<BuildingMenu>();
            if(bm1 == false)
            {
                Abort();
                return;
            }
            // Here the menu's _currentCategory, not _expectedCategory, must reach SUPPORT. Closing
            // the menu or changing the expected category steps back and clears highlights instead
            // of aborting.
            if(bm1._currentCategory == eBuildingCategory.SUPPORT)
            {
                AdvanceStep();
            }
            else if(GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.CONSTRUCTION_MENU ||
                    bm1._expectedCategory != eBuildingCategory.SUPPORT)
            {
                BacktrackStep();
                ClearHighlights();
            }
            break;
        case 5:
            _toHighlight.Clear();
            _toHighlight.element  	= eHLElement.BUILD_BUILDING_BUTTON;
            _toHighlight.buildingType   = eBuildingType.LEADERS_LOUNGE;	
            TutorialsManager.Instance.HighlightElement(ref _toHighlight, true);
            AdvanceStep();
            break;
        case 6:
            // The step ends as soon as the construction menu stops being the current panel,
            // whatever replaced it.
            if(GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.CONSTRUCTION_MENU)
            {
                ClearHighlights();
                AdvanceStep();
            }
            break;
        // Any _step value with no case here ends the run through Abort.
        default:
            Abort();
            break;
        }
    }
}
