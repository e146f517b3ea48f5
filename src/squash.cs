/*
 * Loops a squash-and-stretch pulse on its object for as long as the coroutines keep running.
 * OnEnable hides the object by setting the sprite alpha, or the material's _Blend if there is no
 * UISprite, to 0, then starts WaitingProcess. WaitingProcess waits a random time and starts
 * SquashProcess, and SquashProcess starts WaitingProcess again when it ends. Each pulse has two
 * phases: the first narrows the object towards targetSize of its width while fading it in, and the
 * second widens it back while fading it out. Throughout, the object drifts along WindDirection.
 * OnDisable restores the scale and local position captured in OnEnable.
 */
using System;
using System.Collections;
using UnityEngine;

public class Squash : MonoBehaviour
{
	public float time = 3f;

	public float timeMax = 3f;

	public float targetSize = 0.7f;

	private float originalX;

	private float originalY;

	private float originalSquare;

	private GameObject origGameObj;

	public Vector2 WindDirection = Vector2.zero;

	private Vector3 origScale = Vector3.one;

	private Vector3 origPos = Vector3.one;

	public float MaxTransparency = 1f;

	private void OnEnable()
	{
		UISprite component = ((Component)this).gameObject.GetComponent<UISprite>();
		if (component != null)
		{
			component.alpha = 0f;
		}
		else
		{
			((Component)this).gameObject.GetComponent<Renderer>().material.SetFloat("_Blend", 0f);
		}
		Change(((Component)this).gameObject, targetSize);
		// Capturing here still comes before any use, because WaitingProcess yields a delay before
		// SquashProcess reads origPos.
		origScale = ((Component)this).gameObject.transform.localScale;
		origPos = ((Component)this).gameObject.transform.localPosition;
	}

	private void OnDisable()
	{
		origGameObj.transform.localScale = origScale;
		origGameObj.transform.localPosition = origPos;
	}

	private void Change(GameObject obj, float size)
	{
		origGameObj = obj;
		targetSize = size;
		((MonoBehaviour)this).StartCoroutine(WaitingProcess());
	}

	private IEnumerator SquashProcess()
	{
		UISprite sprite = gameObject.GetComponent<UISprite>();
		Material squashMaterial = sprite == null ? gameObject.GetComponent<Renderer>().material : null;
		Vector3 currentScale = origGameObj.transform.localScale;
		Vector3 startScale = currentScale;
		originalX = currentScale.x;
		originalY = currentScale.y;
		// Width times height stays equal to this area, so y is derived from x: a (1,1) scale
		// squashed to x 0.7 gets y ≈ 1.43.
		originalSquare = originalX * originalY;
		float targetWidth = targetSize * startScale.x;
		Vector3 windPosition = origPos;
		float animationDuration = UnityEngine.Random.Range(time, timeMax);

		for (int phaseCount = 0; phaseCount < 2; phaseCount++)
		{
			bool isTransitioning = true;
			float transitionProgress = 1f;
			while (isTransitioning)
			{
				// Each 0.05 s step removes 0.05/animationDuration, so a phase lasts about
				// animationDuration seconds; with 3 s it takes 60 steps. Mathf.Lerp clamps the
				// slightly negative last value to 0.
				transitionProgress -= 0.05f / animationDuration;
				currentScale.x = Mathf.Lerp(targetWidth, startScale.x, transitionProgress);
				currentScale.y = originalSquare / currentScale.x;
				origGameObj.transform.localScale = currentScale;

				windPosition.x += WindDirection.x * 0.05f;
				windPosition.y += WindDirection.y * 0.05f;
				transform.localPosition = windPosition;

				if (sprite == null)
				{
					float currentAlpha = 0f;
					if (phaseCount == 1)
					{
						currentAlpha = transitionProgress;
					}
					else
					{
						currentAlpha = 1f - transitionProgress;
					}
					squashMaterial.SetFloat("_Blend", currentAlpha * MaxTransparency);
				}
				else
				{
					if (phaseCount == 1)
					{
						sprite.alpha = transitionProgress;
					}
					else
					{
						sprite.alpha = 1f - transitionProgress;
					}
					sprite.alpha *= MaxTransparency;
				}

				if (transitionProgress <= 0f)
				{
					isTransitioning = false;
				}
				yield return new WaitForSeconds(0.05f);
			}
			// Swapping the endpoints makes the second phase run from the squashed width back to
			// the original one.
			targetWidth = startScale.x;
			startScale.x = currentScale.x;
		}

		transform.localPosition = origPos;
		StartCoroutine(WaitingProcess());
	}

	private IEnumerator WaitingProcess()
	{
		// With the default time and timeMax this waits between 1.5 and 5 seconds.
		yield return new WaitForSeconds(UnityEngine.Random.Range(time / 2f, timeMax + 2f));
		StartCoroutine(SquashProcess());
	}
}
