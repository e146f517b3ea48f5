/*
 * Shows an indicator instance under a given parent. The first Init instantiates _loadingIndicator
 * there, and later calls reuse that instance and ignore the parent. Each Init applies the scale
 * and stores the target local position, which a coroutine enforces. The SetActive overloads toggle
 * the instance, and one also sets its UISprite depth, caching the sprite after the first lookup.
 */
using System.Collections;
using UnityEngine;

public class DisplayRudder : MonoBehaviour
{
	public UnityEngine.GameObject _loadingIndicator;

	public UnityEngine.GameObject _rudder;

	private UISprite _sprite;

	private Vector3 _relativePosition = Vector3.zero;

	private IEnumerator Display()
	{
		// The position is set and one frame passes, and this repeats while it still differs. The
		// coroutine ends once a frame leaves the position unchanged.
		while (_rudder.transform.localPosition != _relativePosition)
		{
			_rudder.transform.localPosition = _relativePosition;
			yield return null;
		}
	}

	public void Init(UnityEngine.GameObject rudderParent)
	{
		Init(rudderParent, Vector3.zero, Vector3.one);
	}

	public void Init(UnityEngine.GameObject rudderParent, Vector3 relativePosition)
	{
		Init(rudderParent, relativePosition, Vector3.one);
	}

	public void Init(UnityEngine.GameObject rudderParent, Vector3 relativePosition, Vector3 relativeScale)
	{
		if (_rudder == null)
		{
			_rudder = NGUITools.AddChild(rudderParent, _loadingIndicator);
		}
		_relativePosition = relativePosition;
		_rudder.transform.localScale = relativeScale;
		// Each Init starts another coroutine; they all converge on the last stored position.
		StartCoroutine(Display());
	}

	public void SetActive(bool isActive)
	{
		if (!(_rudder == null))
		{
			NGUITools.SetActive(_rudder, isActive);
		}
	}

	public void SetActive(bool isActive, int depth)
	{
		SetActive(isActive);
		if ((bool)_rudder)
		{
			if (!_sprite)
			{
				_sprite = _rudder.GetComponent<UISprite>();
			}
			if ((bool)_sprite)
			{
				_sprite.depth = depth;
			}
		}
	}
}
