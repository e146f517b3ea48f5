/*
 * Plays a scale pulse on the parent object. Start adds a new TweenScale to the parent, copies the
 * assigned tween's curve and style into it, and multiplies its target by the parent's current
 * scale. OnDestroy removes that added tween and puts the parent's scale back.
 */
using UnityEngine;

public class TutorialHLTweenPump : MonoBehaviour {
	
	public TweenScale tween;
	
	private Vector3 originalScale = Vector3.one;
	
	private TweenScale addedTween;
	
	// Use this for initialization
	void Start () {
		if(tween != null && transform != null && transform.parent != null && transform.parent.transform != null && transform.parent.gameObject != null)
		{
			originalScale = transform.parent.transform.localScale;
			TweenScale animatedClone = transform.parent.gameObject.AddComponent<TweenScale>();
			animatedClone.animationCurve = tween.animationCurve;
			// The target is relative to the starting scale, component by component. For example, a
			// tween.to of (1.2, 1.2, 1) on a parent at scale (2, 2, 1) gives from (2, 2, 1) and to
			// (2.4, 2.4, 1).
			animatedClone.to.x = tween.to.x*originalScale.x;
			animatedClone.to.y = tween.to.y*originalScale.y;
			animatedClone.to.z = tween.to.z*originalScale.z;
			animatedClone.from = originalScale;
			animatedClone.style = tween.style;
			animatedClone.enabled = true;
			addedTween = animatedClone;
		}
	}
	
	void OnDestroy()
	{
		if(tween != null && transform != null && transform.parent != null && transform.parent.transform != null && transform.parent.gameObject != null)
		{
			// Only the TweenScale added in Start is removed; any TweenScale the parent already
			// had is left in place.
			if(addedTween != null)
				Destroy(addedTween);
			transform.parent.transform.localScale = originalScale;
		}
	}
}
