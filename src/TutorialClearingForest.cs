using UnityEngine;

public class TutorialClearingForest : TutorialBase
{	
	public TutorialClearingForest() : base()
	{
	}

	public override int GetPriority()
	{
		return 0;
	}
	
	public override TutorialsManager.Tutorial GetTutorialType()
	{
		// Returns NONE, so this tutorial has no entry of its own.
		return TutorialsManager.Tutorial.NONE;
	}
	
	public override bool IsReadyToStart()
	{
		if(TutorialsManager.Instance == null || GUIManager.Instance == null || BlockerManager.Instance == null)
		{
			//need our manager to exist
			return false;
		}
		
		if(GUIManager.Instance.CurrentInGamePanelID != GUIManager.InGamePanelID.WORLD)
		{
			//only allow this tutorial while on the map
			return false;
		}
		
		if(!TutorialsManager.Instance.InPlayerStronghold())
		{
			return false;
		}

		//currently not using this tutorial
		return false;
	}
	
	public override bool IsComplete()
	{
		if(TutorialsManager.Instance == null)
		{
			return false;
		}
		
		if(TutorialsManager.Instance.InPlayerStronghold())
		{
			// Clearing any blocker counts as completion, whether or not this tutorial ever ran.
			if(BlockerManager.Instance != null && BlockerManager.Instance.AnyBlockersUnlocked())
			{
				//store information that the player has unlocked a blocker already
				//no need to play this tutorial anymore, since they've cleared a forest already
				return true;
			}
		}
		
		return false;
	}

	public override void PrepareFirstRun()
	{
		StartDelay = 0f;
		StartTime = Time.time;
		ShouldAbort = false;
		CurrentTutorialStep = 0;
	}
	
	public override void Run()
	{
		CheckForAbort();		
		if(Time.time < AllowRunFromTime)
		{
			return;
		}
		
		switch(CurrentTutorialStep)
		{
		case 0: //INTRO		
			AdvanceStep();
			break;
			
		case 1:	//wait until the player selects the swords to clear the blocker
			if(CurrentDisplayedStep < CurrentTutorialStep)
			{
				toHighlight.Clear();
				toHighlight.element = eHLElement.YES_NO_YES_BUTTON;
				TutorialsManager.Instance.HighlightElement(ref toHighlight, true);
				// The forest highlight goes on the blocker's first child when it has one,
				// otherwise on the blocker itself.
				GameObject blocker = BlockerManager.Instance.GetFirstBlocker();
				if(blocker != null && blocker.transform.childCount > 0)
				{
					blocker = blocker.transform.GetChild(0).gameObject;
				}
				
				// Adds the marker only once, so running this step again does not stack components.
				if(blocker != null && blocker.GetComponent<TutorialElement>() == null)
				{
					TutorialElement element = blocker.AddComponent<TutorialElement>();
					if(element != null)
					{
						element.descriptor = new TutorialElementDescriptor();
						element.descriptor.element = eHLElement.FIRST_FOREST;
						element.descriptor.hlBehaviour = eHighlightBehaviour.ONLY_IF_NO_WINDOW_VISIBLE;
					}
				}

				toHighlight.Clear();
				toHighlight.element = eHLElement.FIRST_FOREST;
				TutorialsManager.Instance.HighlightElement(ref toHighlight, true);
				CurrentDisplayedStep = CurrentTutorialStep;
			}
			break;
		}		
	}
}
