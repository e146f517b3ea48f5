// Stands in for UnityEngine.NavMeshAgent: a walker on the navigation mesh. On the stand-in's open ground it walks straight toward its destination at its speed, frame by frame, turning toward where it goes.
namespace UnityEngine
{
	public class NavMeshAgent : Behaviour
	{
		private float m_Speed = 3.5f;
		private float m_AngularSpeed = 120f;
		private float m_Acceleration = 8f;
		private float m_StoppingDistance;
		private bool m_AutoBraking = true;
		private bool m_AutoRepath = true;
		private bool m_AutoTraverseOffMeshLink = true;
		private int m_AreaMask = -1;
		private ObstacleAvoidanceType m_ObstacleAvoidanceType = ObstacleAvoidanceType.GoodQualityObstacleAvoidance;
		private bool m_HasPath;
		private bool m_Stopped;
		private Vector3 m_Destination;
		private Vector3 m_Velocity = Vector3.zero;

		public float speed
		{
			get { return m_Speed; }
			set { m_Speed = value; }
		}

		/// <summary>Turning speed in degrees per second.</summary>
		public float angularSpeed
		{
			get { return m_AngularSpeed; }
			set { m_AngularSpeed = value; }
		}

		/// <summary>Kept; the stand-in's agent reaches its speed at once.</summary>
		public float acceleration
		{
			get { return m_Acceleration; }
			set { m_Acceleration = value; }
		}

		public float stoppingDistance
		{
			get { return m_StoppingDistance; }
			set { m_StoppingDistance = value; }
		}

		public bool autoBraking
		{
			get { return m_AutoBraking; }
			set { m_AutoBraking = value; }
		}

		public bool autoRepath
		{
			get { return m_AutoRepath; }
			set { m_AutoRepath = value; }
		}

		public bool autoTraverseOffMeshLink
		{
			get { return m_AutoTraverseOffMeshLink; }
			set { m_AutoTraverseOffMeshLink = value; }
		}

		public int areaMask
		{
			get { return m_AreaMask; }
			set { m_AreaMask = value; }
		}

		public ObstacleAvoidanceType obstacleAvoidanceType
		{
			get { return m_ObstacleAvoidanceType; }
			set { m_ObstacleAvoidanceType = value; }
		}

		/// <summary>The point the agent walks to; its own position when it has no path.</summary>
		public Vector3 destination
		{
			get { return m_HasPath ? m_Destination : transform.position; }
		}

		public bool hasPath
		{
			get { return m_HasPath; }
		}

		/// <summary>Paths are found at once on open ground, so none is ever pending.</summary>
		public bool pathPending
		{
			get { return false; }
		}

		public NavMeshPathStatus pathStatus
		{
			get { return m_HasPath ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathInvalid; }
		}

		/// <summary>An enabled agent of an active object stands on the mesh (all ground is walkable).</summary>
		public bool isOnNavMesh
		{
			get { return isActiveAndEnabled; }
		}

		/// <summary>The straight path's next corner: the destination.</summary>
		public Vector3 steeringTarget
		{
			get { return destination; }
		}

		public Vector3 velocity
		{
			get { return m_Velocity; }
		}

		/// <summary>A straight path crosses no off-mesh link.</summary>
		public OffMeshLinkData currentOffMeshLinkData
		{
			get { return default(OffMeshLinkData); }
		}

		public OffMeshLinkData nextOffMeshLinkData
		{
			get { return default(OffMeshLinkData); }
		}

		/// <summary>Sets the destination and its straight path; false when the agent is off the mesh or may walk no area.</summary>
		public bool SetDestination(Vector3 target)
		{
			if (!isOnNavMesh || m_AreaMask == 0)
			{
				return false;
			}
			m_Destination = target;
			m_HasPath = true;
			return true;
		}

		public void ResetPath()
		{
			m_HasPath = false;
			m_Velocity = Vector3.zero;
		}

		/// <summary>Halts the agent on its path; Resume walks on.</summary>
		public void Stop()
		{
			m_Stopped = true;
			m_Velocity = Vector3.zero;
		}

		public void Resume()
		{
			m_Stopped = false;
		}

		/// <summary>Moves the agent to a point at once, dropping its path.</summary>
		public bool Warp(Vector3 newPosition)
		{
			transform.position = newPosition;
			ResetPath();
			return true;
		}

		/// <summary>One frame of walking: speed times the frame's time along the line to the destination, ending at the stopping distance; the path ends on arrival.</summary>
		private void Update()
		{
			if (!m_HasPath || m_Stopped)
			{
				m_Velocity = Vector3.zero;
				return;
			}
			Transform t = transform;
			Vector3 toTarget = m_Destination - t.position;
			float remaining = toTarget.magnitude;
			if (remaining <= m_StoppingDistance || remaining < 0.0001f)
			{
				m_Velocity = Vector3.zero;
				if (remaining < 0.0001f)
				{
					m_HasPath = false;
				}
				return;
			}
			float step = m_Speed * Time.deltaTime;
			float travel = remaining - m_StoppingDistance;
			Vector3 direction = toTarget / remaining;
			if (step >= travel)
			{
				t.position = m_StoppingDistance > 0f ? m_Destination - direction * m_StoppingDistance : m_Destination;
				if (m_StoppingDistance <= 0f)
				{
					m_HasPath = false;
				}
			}
			else
			{
				t.position = t.position + direction * step;
			}
			m_Velocity = Time.deltaTime > 0f ? direction * System.Math.Min(m_Speed, travel / Time.deltaTime) : Vector3.zero;
			Vector3 flat = new Vector3(direction.x, 0f, direction.z);
			if (flat.sqrMagnitude > 0.000001f)
			{
				t.rotation = Quaternion.RotateTowards(t.rotation, Quaternion.LookRotation(flat), m_AngularSpeed * Time.deltaTime);
			}
		}
	}
}
