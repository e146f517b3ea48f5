/*
 * Plays a two-step animation for a collected consumable: StartAppear grows the model from nothing
 * to full size, then StartMovement flies the whole object to a target while shrinking it. The
 * public appearComplete and moveComplete flags report when each step ends.
 */
using System.Collections;
using UnityEngine;

public class ConsumableTutorial : MonoBehaviour
{
	public GameObject sparkles;

	public GameObject model;

	/// <summary>
	/// Both coroutines reset and advance the shared tweenTime field, so running them at once would
	/// make each one jump by the other's steps.
	/// </summary>
	public bool appearComplete;

	public bool moveComplete;

	private Transform target;

	private Vector3 startPosition;

	private float tweenTime;

	public void StartAppear()
	{
		appearComplete = false;
		StartCoroutine(AppearCoroutine());
		if ((bool)sparkles)
		{
			sparkles.SetActive(false);
		}
	}

	private IEnumerator AppearCoroutine()
	{
		tweenTime = 0f;
		while (tweenTime < 1f)
		{
			// Each frame adds three times the frame time, so the tween lasts about one third of a
			// second.
			tweenTime += Time.deltaTime * 3f;
			model.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, tweenTime);
			yield return null;
		}
		model.transform.localScale = Vector3.one;
		appearComplete = true;
		if ((bool)sparkles)
		{
			sparkles.SetActive(true);
		}
	}

	public void StartMovement(Transform position)
	{
		startPosition = base.transform.position;
		target = position;
		moveComplete = false;
		StartCoroutine(MovementCoroutine());
		if ((bool)sparkles)
		{
			sparkles.SetActive(false);
		}
	}

	private IEnumerator MovementCoroutine()
	{
		// The short pause lets the appear sparkles switch off before the flight starts.
		yield return new WaitForSeconds(0.15f);
		tweenTime = 0f;
		float duration;
		for (duration = 1f; tweenTime < duration; tweenTime += Time.deltaTime * 3f)
		{
			// The sine of tweenTime times half of pi gives an ease-out path; at tweenTime 0.5 the
			// object has already covered about 71% of the distance.
			base.transform.position = Vector3.Lerp(startPosition, target.position, Mathf.Sin(tweenTime / duration * Mathf.PI * 0.5f));
			base.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, tweenTime);
			yield return null;
		}
		moveComplete = true;
		// The final snap removes the gap left when the last frame overshoots 1.
		base.transform.position = target.position;
	}
}
