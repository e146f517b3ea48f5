using UnityEngine;

/// <summary>
/// The tutorial steps' analytics events, the tutorial price override, the upgrade lock while a
/// tutorial runs, the count of the player's units still standing and the progress bar's stages.
/// </summary>
public partial class TutorialsManager
{
    /// <summary>
    /// Reports a first-time-experience step of the running tutorial for this building.
    /// </summary>
    public void AddFTETrackingEvent(eBuildingType buildingType, int step)
    {
        if (EventManager.Instance == null)
            return;
        EventManager.Instance.AddAPIEvent(PirateEventCreator.FirstTimeExperience(step, GetCurrentRunningTutorial().ToString(), buildingType.ToString()));
    }

    /// <summary>
    /// Reports that the tutorial's building has been placed and its construction started, at the
    /// running tutorial's current step.
    /// </summary>
    public void AddFTEBuildStartedEvent(eBuildingType buildingType)
    {
        TutorialBase tutorial = getTutorial(GetCurrentRunningTutorial());
        AddFTETrackingEvent(buildingType, tutorial != null ? tutorial.CurrentTutorialStep : 0);
    }

    /// <summary>
    /// The building picked in the construction menu during a tutorial is reported like a step.
    /// </summary>
    public void OnTutorialBuildingSelected(eBuildingType buildingType)
    {
        TutorialBase tutorial = getTutorial(GetCurrentRunningTutorial());
        AddFTETrackingEvent(buildingType, tutorial != null ? tutorial.CurrentTutorialStep : 0);
    }

    /// <summary>
    /// Sets the construction price of the building's first level in the loaded building data, so
    /// the tutorial's building costs what the tutorial says.
    /// </summary>
    public void OverrideConstructingPriceHack(eBuildingType buildingType, int price)
    {
        if (BuildingManager.Instance == null)
            return;
        BuildingLevel data = BuildingManager.Instance.GetBuildingLevelDataFor(buildingType, 1);
        if (data != null)
            data.price = price;
    }

    /// <summary>
    /// Blockers cannot be unlocked while a tutorial is running.
    /// </summary>
    public bool CanUpgrade()
    {
        return CurrentMode != Mode.IN_TUTORIAL;
    }

    /// <summary>
    /// The number of the player's units still alive on the battlefield.
    /// </summary>
    public int GetHighestNumberOfRankedUnitsAlive()
    {
        int alive = 0;
        foreach (BaseSoldierAI soldier in BaseSoldierAI.PlayerInstances)
        {
            if (soldier != null && soldier.m_iHitpoints > 0)
                alive++;
        }
        return alive;
    }

    /// <summary>
    /// Moves the progress bar within the stage of this tutorial; MissionLimit is the bar's last
    /// stage.
    /// </summary>
    public void SetProgress(Tutorial tutorial, float val)
    {
        if (!progress)
            return;
        SetProgress(tutorial == Tutorial.MissionLimit ? progress.stageCount : (int)tutorial, val);
    }
}
