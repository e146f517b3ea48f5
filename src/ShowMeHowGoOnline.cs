/// <summary>
/// Guides the player step by step to open the lighthouse's radial menu and then its building info
/// window, highlighting the lighthouse and then the upgrade button, and moving the camera to the
/// lighthouse at the start. Run is called repeatedly; each call acts only on the current _step, and
/// steps that wait for the player leave it unchanged so the same check runs again next call.
/// ShouldAbort is checked before every step, and any unexpected panel ends the guide through Abort.
/// </summary>
public class ShowMeHowGoOnline : ShowMeHowBase
{
    public ShowMeHowGoOnline()
    {
    }
    /// <summary>
    /// Returns the ShowMeHowManager enum entry this guide corresponds to.
    /// </summary>
    public override ShowMeHowManager.ShowMeHow	GetShowMeHowType()
    {
        return ShowMeHowManager.ShowMeHow.GoOnline;
    }

    /// <summary>
    /// Both singletons are dereferenced by later steps of Run, so a missing one ends the guide
    /// rather than throwing partway through a step.
    /// </summary>
    public override bool ShouldAbort()
    {
        if( TutorialsManager.Instance == null || GUIManager.Instance == null)
        {
            return true;
        }

        return false;
    }
    public override void Run()
    {
        // Calls made before _allowRunFromTime, a Unity Time.time value held by the base class, do
        // nothing, so _step stays where it is until then.
        if (UnityEngine.Time.time < _allowRunFromTime)
        {
            return;
        }

        if (ShouldAbort())
        {
            Abort();
            return;
        }

        switch (_step)
        {
            case 0:
                {
                    // _toHighlight is reused across steps, so it is cleared before the new target
                    // fields are filled in.
                    _toHighlight.Clear();
                    _toHighlight.element = eHLElement.BUILDING;
                    _toHighlight.buildingType = eBuildingType.LIGHTHOUSE;
                    TutorialsManager.Instance.HighlightElement(ref _toHighlight, true);

                    // Moving the camera is best effort: with no lighthouse, or no RtsCamera on the
                    // main camera, the highlight is still shown and the step still advances.
                    Building building = Building.GetBuilding(eBuildingType.LIGHTHOUSE);
                    if (building)
                    {
                        RtsCamera rtsCamera = UnityEngine.Camera.main.GetComponent<RtsCamera>();
                        if (rtsCamera)
                        {
                            rtsCamera.JumpTo(building.gameObject, true);
                            rtsCamera.ForcedUpdate();
                        }
                    }

                    AdvanceStep();
                    break;
                }
            case 1:
                {
                    
                    // Waits for the radial menu. If no panel is open (NONE) the step keeps
                    // waiting, and any other open panel aborts.
                    if(GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.RADIAL_MENU)
                    {
                        UIPanel window = GUIManager.Instance.GetCurrentInGameWindow();
                        if (!window)
                        {
                            Abort();
                            return;
                        }

                        RadialMenu rmenu = window.GetComponent<RadialMenu>();
                        if (!rmenu)
                        {
                            Abort();
                            return;
                        }

                        // The open radial menu must belong to the lighthouse; a menu opened on any
                        // other building ends the guide.
                        Building building = rmenu.Building;
                        if (!building)
                        {
                            Abort();
                            return;
                        }

                        if(building.buildingType == eBuildingType.LIGHTHOUSE)
                        {
                            ClearHighlights();
                            AdvanceStep();
                        }
                        else
                        {
                            Abort();
                        }
                    }
                    else if(GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE)
                    {
                        Abort();
                    }
                    break;
                }
            case 2:
                {
                    _toHighlight.Clear();
                    _toHighlight.element = eHLElement.UPGRADE_BUILDING_BUTTON;
                    TutorialsManager.Instance.HighlightElement(ref _toHighlight, true);
                    AdvanceStep();
                    break;
                }
            case 3:
                {
                    // While the radial menu is still open this keeps waiting, reaching the
                    // building info window advances, and any other panel, including NONE, aborts.
                    if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.BUILDING_INFO_WINDOW)
                    {
                        ClearHighlights();
                        AdvanceStep();
                    }
                    else if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.RADIAL_MENU)
                    {
                        Abort();
                    }
                    break;
                }
            case 4:
                {
                    // This is the same upgrade button highlight as step 2, now shown while the
                    // building info window is open.
                    _toHighlight.Clear();
                    _toHighlight.element = eHLElement.UPGRADE_BUILDING_BUTTON;
                    TutorialsManager.Instance.HighlightElement(ref _toHighlight, true);
                    AdvanceStep();
                    break;
                }
            case 5:
                {
                    // Advances as soon as the info window stops being the current panel, whatever
                    // replaces it.
                    if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.BUILDING_INFO_WINDOW)
                    {
                        ClearHighlights();
                        AdvanceStep();
                    }
                    break;
                }
            default:
                {
                    // Reached once step 5 has advanced, and for any other step value, so the guide
                    // always finishes through Abort.
                    Abort();
                    break;
                }
        }
    }
}
