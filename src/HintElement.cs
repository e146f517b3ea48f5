/*
 * Ties this object to one tutorial hint: it listens to the tutorial manager's static highlight
 * events from Awake until OnDestroy and asks the GUI manager to add or remove a highlight when the
 * event's hint matches. Start adds the highlight directly if the hint should already show, and
 * clicks report the hint back.
 */
using UnityEngine;

public class HintElement : MonoBehaviour 
{
	public TutorialsManager.Hint AssosiatedHint;
	public TutorialsManager.HintStyle style;
	
	public float offset;
	
	void Awake () 
	{
		TutorialsManager.onHintHighlightAdded += OnHintHighlightAdded;
		TutorialsManager.onHintHighlightRemoved += OnHintHighlightRemoved;

	}
	
	void OnDestroy()
	{
		// Static events keep this handler referenced, so unsubscribing stops calls into a
		// destroyed object.
		TutorialsManager.onHintHighlightAdded -= OnHintHighlightAdded;
		TutorialsManager.onHintHighlightRemoved -= OnHintHighlightRemoved;		
	}
		
	void OnClick()
	{
		if(TutorialsManager.Instance != null)
		{
			TutorialsManager.Instance.HintClicked(AssosiatedHint);
		}
	}
	
	void OnHintHighlightAdded(TutorialsManager.Hint hintAdded)
	{
		if(GUIManager.Instance == null)
			return;
		
        if (hintAdded == AssosiatedHint)
        {
            GUIManager.Instance.AddTutorialHint(this.gameObject, style, offset);
        }
	}

	void OnHintHighlightRemoved(TutorialsManager.Hint hintRemoved)
	{
		if(GUIManager.Instance == null)
			return;
		
        if (hintRemoved == AssosiatedHint)
        {
            // Removal goes by instance ID, matching the object passed when adding.
            GUIManager.Instance.RemoveTutorialHint(this.gameObject.GetInstanceID());
        }
	}
	
	void HighlightParent()
	{
		if(this.gameObject != null && TutorialsManager.Instance != null && GUIManager.Instance != null && TutorialsManager.Instance.ShouldHighlight(AssosiatedHint))
		{
			GUIManager.Instance.AddTutorialHint(this.gameObject, style, offset);
		}
	}
	
	void Start()
	{
		// Catches a hint that was already active before this object started listening.
		HighlightParent();
	}
}
