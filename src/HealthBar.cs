using UnityEngine;

/// <summary>
/// Hitpoint bar shown over a unit or building in the HUD. It holds the range of values and the
/// current one; UpdateBar sets the current value and fills the bar sprite (the "Bar" child when
/// none is set) by the share of the range it reaches. The GUI manager places one per owner
/// through Init; the owners move it to their screen position.
/// </summary>
public class HealthBar : MonoBehaviour
{
	public UISprite bar;
	public float minValue = 0f;
	public float maxValue = 100f;
	public float currentValue = 100f;

	private Transform _transform;
	private GameObject _gameObject;

	public Transform cachedTransform
	{
		get
		{
			if (!_transform)
			{
				_transform = transform;
			}
			return _transform;
		}
	}

	public GameObject cachedGameObject
	{
		get
		{
			if (!_gameObject)
			{
				_gameObject = gameObject;
			}
			return _gameObject;
		}
	}

	/// <summary>
	/// Share of the range that the current value reaches, from 0 to 1.
	/// </summary>
	public float Fill
	{
		get
		{
			float range = maxValue - minValue;
			if (range <= 0f)
			{
				return currentValue > minValue ? 1f : 0f;
			}
			return Mathf.Clamp01((currentValue - minValue) / range);
		}
	}

	/// <summary>
	/// Sets the bar's colour, range and value.
	/// </summary>
	public void Init(Color color, float min, float max, float current)
	{
		minValue = min;
		maxValue = max;
		UISprite sprite = GetBarSprite();
		if (sprite != null)
		{
			sprite.color = color;
		}
		UpdateBar(current);
	}

	public void UpdateBar(float value)
	{
		currentValue = Mathf.Clamp(value, minValue, Mathf.Max(minValue, maxValue));
		UISprite sprite = GetBarSprite();
		if (sprite != null)
		{
			sprite.fillAmount = Fill;
		}
	}

	private UISprite GetBarSprite()
	{
		if (bar == null)
		{
			Transform child = cachedTransform.FindChild("Bar");
			if (child != null)
			{
				bar = child.GetComponent<UISprite>();
			}
		}
		return bar;
	}
}
