using UnityEngine;

/// <summary>
/// Ring on screen that shows a consumable's range around a ground point, or around a moving
/// object. It follows the point each frame and sizes itself to the range as the camera sees it.
/// </summary>
public class ConsumableBar : MonoBehaviour
{
	public UISprite ring;

	private Vector3 _position;
	private Transform _target;
	private Vector3 _normal = Vector3.up;
	private float _radius;
	private bool _placed;

	public void SetWorldPositionAndRange(Vector3 position, Vector3 normal, float radius, Color color)
	{
		_target = null;
		_position = position;
		Set(normal, radius, color);
	}

	public void SetWorldPositionAndRange(Transform target, Vector3 normal, float radius, Color color)
	{
		_target = target;
		_position = target != null ? target.position : Vector3.zero;
		Set(normal, radius, color);
	}

	private void Set(Vector3 normal, float radius, Color color)
	{
		_normal = normal.sqrMagnitude > 0f ? normal.normalized : Vector3.up;
		_radius = radius;
		_placed = true;
		if (ring == null)
		{
			ring = GetComponentInChildren<UISprite>();
		}
		if (ring != null)
		{
			ring.color = color;
		}
		Place();
	}

	private void LateUpdate()
	{
		if (_placed)
		{
			Place();
		}
	}

	private void Place()
	{
		if (_target != null)
		{
			_position = _target.position;
		}
		Vector3 center = ToolKit.GetPositionOnScreen(_position);
		transform.localPosition = new Vector3(center.x, center.y, 0f);
		// A point on the range's edge, in the plane the normal gives, sets the ring's screen size.
		Vector3 side = Vector3.Cross(_normal, Vector3.forward);
		if (side.sqrMagnitude < 0.0001f)
		{
			side = Vector3.Cross(_normal, Vector3.right);
		}
		Vector3 edge = ToolKit.GetPositionOnScreen(_position + side.normalized * _radius);
		float size = Vector2.Distance(new Vector2(center.x, center.y), new Vector2(edge.x, edge.y)) * 2f;
		if (ring != null)
		{
			ring.width = Mathf.Max(1, Mathf.RoundToInt(size));
			ring.height = ring.width;
		}
	}
}
