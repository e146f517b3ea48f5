using UnityEngine;

/// <summary>
/// Hit point bar over a unit or building. The owner places it on screen through cachedTransform
/// and feeds it the current hit points.
/// </summary>
public class HealthBar : MonoBehaviour
{
	public UISlider slider;
	public UISprite fill;

	private float _minValue;
	private float _maxValue = 1f;
	private GameObject _cachedGameObject;
	private Transform _cachedTransform;

	public GameObject cachedGameObject
	{
		get
		{
			if (_cachedGameObject == null)
			{
				_cachedGameObject = gameObject;
			}
			return _cachedGameObject;
		}
	}

	public Transform cachedTransform
	{
		get
		{
			if (_cachedTransform == null)
			{
				_cachedTransform = transform;
			}
			return _cachedTransform;
		}
	}

	private void Awake()
	{
		if (slider == null)
		{
			slider = GetComponentInChildren<UISlider>();
		}
	}

	/// <summary>
	/// Sets the fill colour, the range of hit points and the current value.
	/// </summary>
	public void Init(Color color, float minValue, float maxValue, float value)
	{
		_minValue = minValue;
		_maxValue = maxValue;
		if (fill != null)
		{
			fill.color = color;
		}
		UpdateBar(value);
	}

	public void UpdateBar(float value)
	{
		float range = _maxValue - _minValue;
		float fraction = range > 0f ? Mathf.Clamp01((value - _minValue) / range) : 0f;
		if (slider != null)
		{
			slider.value = fraction;
		}
	}
}
