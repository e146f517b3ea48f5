// Stands in for the UI widget plug-in's SpringPanel: eases a scrolled panel to a target local position frame by frame, then switches itself off.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	/// <summary>Local position the panel moves to.</summary>
	public Vector3 target = Vector3.zero;

	/// <summary>How hard the spring pulls: the share of the way covered per second grows with it.</summary>
	public float strength = 10f;

	UIPanel mPanel;

	void Update()
	{
		if (mPanel == null) mPanel = GetComponent<UIPanel>();
		Vector3 before = transform.localPosition;
		float t = 1f - Mathf.Exp(-strength * Time.deltaTime);
		Vector3 after = before + (target - before) * t;
		if ((target - after).sqrMagnitude < 0.0001f)
		{
			after = target;
			enabled = false;
		}
		NGUIMath.MovePanel(transform, mPanel, after - before);
	}
}
