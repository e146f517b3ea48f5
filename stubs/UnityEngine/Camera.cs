// Stands in for UnityEngine.Camera: a perspective camera's settings and its screen/world conversions (real maths on the screen's size); it renders nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		// The enabled cameras of active objects, in the order they were enabled (kept by OnEnable/OnDisable).
		private static readonly List<Camera> s_Enabled = new List<Camera>();

		private float m_FieldOfView = 60f;
		private float m_NearClipPlane = 0.3f;
		private float m_FarClipPlane = 1000f;
		private Color m_BackgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
		private RenderingPath m_RenderingPath = RenderingPath.UsePlayerSettings;
		private RenderTexture m_TargetTexture;

		/// <summary>The first enabled camera of an active object tagged "MainCamera", or null.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera camera in s_Enabled)
				{
					if (camera != null && camera.isActiveAndEnabled && camera.CompareTag("MainCamera"))
					{
						return camera;
					}
				}
				return null;
			}
		}

		private void OnEnable()
		{
			if (!s_Enabled.Contains(this))
			{
				s_Enabled.Add(this);
			}
		}

		private void OnDisable()
		{
			s_Enabled.Remove(this);
		}

		/// <summary>Vertical field of view in degrees.</summary>
		public float fieldOfView
		{
			get { return m_FieldOfView; }
			set { m_FieldOfView = value; }
		}

		public float nearClipPlane
		{
			get { return m_NearClipPlane; }
			set { m_NearClipPlane = value; }
		}

		public float farClipPlane
		{
			get { return m_FarClipPlane; }
			set { m_FarClipPlane = value; }
		}

		public Color backgroundColor
		{
			get { return m_BackgroundColor; }
			set { m_BackgroundColor = value; }
		}

		public RenderingPath renderingPath
		{
			get { return m_RenderingPath; }
			set { m_RenderingPath = value; }
		}

		public RenderTexture targetTexture
		{
			get { return m_TargetTexture; }
			set { m_TargetTexture = value; }
		}

		/// <summary>Width in pixels of what the camera draws into: its target texture, else the screen.</summary>
		public int pixelWidth
		{
			get { return m_TargetTexture != null ? m_TargetTexture.width : Screen.width; }
		}

		public int pixelHeight
		{
			get { return m_TargetTexture != null ? m_TargetTexture.height : Screen.height; }
		}

		/// <summary>Width over height of the camera's pixels.</summary>
		public float aspect
		{
			get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; }
		}

		private float TanHalfFov
		{
			get { return (float)Math.Tan(m_FieldOfView * 0.5f * Math.PI / 180.0); }
		}

		/// <summary>Screen pixels (origin bottom-left) of a world point; z is its distance in front of the camera along its view direction.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
			float depth = local.z;
			float scale = depth != 0f ? 1f / (depth * TanHalfFov) : 0f;
			float nx = local.x * scale / aspect;
			float ny = local.y * scale;
			return new Vector3((nx + 1f) * 0.5f * pixelWidth, (ny + 1f) * 0.5f * pixelHeight, depth);
		}

		/// <summary>The world point at screen pixel (x, y) and at distance z in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Transform t = transform;
			float nx = pixelWidth > 0 ? position.x / pixelWidth * 2f - 1f : 0f;
			float ny = pixelHeight > 0 ? position.y / pixelHeight * 2f - 1f : 0f;
			float depth = position.z;
			Vector3 local = new Vector3(nx * depth * TanHalfFov * aspect, ny * depth * TanHalfFov, depth);
			return t.position + t.rotation * local;
		}

		/// <summary>The ray from the camera's near plane through screen pixel (x, y).</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 onNearPlane = ScreenToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
			return new Ray(onNearPlane, onNearPlane - transform.position);
		}
	}
}
