// Part of the plain stand-in for the game engine that these machines lack (stubs/UnityEngine):
// layers, colliders (boxes), Physics.Raycast/OverlapSphere against them, Rigidbody state, NavMeshAgent (walks straight).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly Dictionary<int, string> table = new Dictionary<int, string>();
		static LayerMask() { ResetTable(); }
		internal static void ResetTable()
		{
			table.Clear();
			table[0] = "Default"; table[1] = "TransparentFX"; table[2] = "Ignore Raycast"; table[4] = "Water"; table[5] = "UI";
		}
		internal static void Register(int index, string name) { if (index >= 0 && index < 32) table[index] = name; }

		public static int NameToLayer(string layerName) { foreach (KeyValuePair<int, string> kv in table) if (kv.Value == layerName) return kv.Key; return -1; }
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			if (layerNames != null) foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
			return mask;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get; internal set; }
	}

	public abstract class Collider : Component
	{
		/// <summary>World-space axis-aligned box of the collider.</summary>
		internal abstract void WorldBox(out Vector3 min, out Vector3 max);

		[NonSerialized] Vector3 boxMin, boxMax;
		[NonSerialized] internal int boxAt = -1;
		/// <summary>WorldBox, worked out again only when this collider's box or a transform from here up has changed since.</summary>
		internal void CachedBox(out Vector3 min, out Vector3 max)
		{
			bool fresh = boxAt >= 0;
			for (Transform t = transform; fresh && !ReferenceEquals(t, null); t = t.parentRef) fresh = t.poseChanged <= boxAt;
			if (!fresh) { WorldBox(out boxMin, out boxMax); boxAt = Engine.poseChanges; }
			min = boxMin; max = boxMax;
		}
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] Vector3 m_Size = Vector3.one;
		public Vector3 center { get { return m_Center; } set { m_Center = value; boxAt = -1; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; boxAt = -1; } }
		/// <summary>
		/// Unity raycasts and overlaps against the box as rotated. This stub uses the axis-aligned
		/// box around its eight transformed corners, which is larger for a rotated box, so Raycast
		/// and OverlapSphere can hit where Unity would miss.
		/// </summary>
		internal override void WorldBox(out Vector3 min, out Vector3 max)
		{
			Vector3 h = m_Size * 0.5f;
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue); max = -min;
			for (int i = 0; i < 8; i++)
			{
				Vector3 p = transform.TransformPoint(m_Center + new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z));
				min = Vector3.Min(min, p); max = Vector3.Max(max, p);
			}
		}
	}

	public static class Physics
	{
		const int DefaultRaycastLayers = ~4; // all but "Ignore Raycast"

		static bool Usable(Collider c, int layerMask)
		{
			return !c.destroyed && !ReferenceEquals(c.go, null) && (layerMask & (1 << c.go.layer)) != 0 && !c.go.isAsset && c.go.activeInHierarchy;
		}

		/// <summary>Nearest box that the ray enters within maxDistance (boxes that contain the origin are not hit, as in the engine).</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			if (d.sqrMagnitude < 1e-12f) return false;
			float best = float.PositiveInfinity;
			foreach (Collider c in Engine.colliders)
			{
				if (!Usable(c, layerMask)) continue;
				Vector3 mn, mx;
				c.CachedBox(out mn, out mx);
				float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
				bool miss = false;
				for (int a = 0; a < 3 && !miss; a++)
				{
					float o = origin[a], v = d[a];
					if (Math.Abs(v) < 1e-12f) { if (o < mn[a] || o > mx[a]) miss = true; continue; }
					float t1 = (mn[a] - o) / v, t2 = (mx[a] - o) / v;
					tmin = Math.Max(tmin, Math.Min(t1, t2));
					tmax = Math.Min(tmax, Math.Max(t1, t2));
					if (tmin > tmax) miss = true;
				}
				if (miss || tmin < 0f || tmin > maxDistance || tmin >= best) continue;
				best = tmin;
				hitInfo = new RaycastHit { point = origin + d * tmin, distance = tmin, transform = c.transform };
			}
			return best < float.PositiveInfinity;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { RaycastHit h; return Raycast(origin, direction, out h, maxDistance, layerMask); }

		/// <summary>Colliders whose box touches the sphere.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Engine.colliders)
			{
				if (!Usable(c, layerMask)) continue;
				Vector3 mn, mx;
				c.CachedBox(out mn, out mx);
				if ((Vector3.Min(Vector3.Max(position, mn), mx) - position).sqrMagnitude <= radius * radius) found.Add(c);
			}
			return found.ToArray();
		}
	}

	public enum ForceMode { Acceleration = 5 }

	/// <summary>Body state only: no simulation (torque changes angular velocity, capped at maxAngularVelocity).</summary>
	public class Rigidbody : Component
	{
		[SerializeField] bool m_UseGravity = true;
		[SerializeField] float m_MaxAngularVelocity = 7f;
		Vector3 m_Velocity, m_AngularVelocity;
		public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
		/// <summary>
		/// There is no getter here, unlike Unity's maxAngularVelocity.
		/// </summary>
		public float maxAngularVelocity { set { m_MaxAngularVelocity = value; } }
		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
		public Vector3 angularVelocity { get { return m_AngularVelocity; } }
		/// <summary>The torque in the body's own axes, as an acceleration (the one mode here).</summary>
		public void AddRelativeTorque(Vector3 torque, ForceMode mode)
		{
			// The mode argument is ignored and the change lands at once, whereas Unity applies the
			// torque at the next physics step.
			m_AngularVelocity = Vector3.ClampMagnitude(m_AngularVelocity + transform.rotation * torque * Time.fixedDeltaTime, m_MaxAngularVelocity);
		}
	}
}

namespace UnityEngine.AI
{
	/// <summary>Walks straight towards its destination at speed each frame, facing where it goes.</summary>
	public class NavMeshAgent : Behaviour
	{
		[SerializeField] float m_Speed = 3.5f;
		Vector3 m_Destination, m_Velocity;
		bool m_HasPath;
		public float speed { set { m_Speed = value; } }
		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
		/// <summary>
		/// Always returns true and never checks for a reachable path, unlike Unity, which returns
		/// false when the path request fails.
		/// </summary>
		public bool SetDestination(Vector3 target) { m_Destination = target; m_HasPath = true; return true; }
		public void ResetPath() { m_HasPath = false; m_Velocity = Vector3.zero; }

		internal override bool Ticks { get { return true; } }
		internal override void EngineTick()
		{
			if (!m_HasPath) return;
			Vector3 pos = transform.position, to = m_Destination - pos;
			float dist = to.magnitude, step = m_Speed * Time.deltaTime;
			if (dist <= 1e-4f) { ResetPath(); return; }
			Vector3 dir = to / dist;
			transform.position = dist <= step ? m_Destination : pos + dir * step;
			m_Velocity = dir * m_Speed;
			Vector3 flat = new Vector3(dir.x, 0, dir.z);
			if (flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
			if (dist <= step) ResetPath();
		}
	}
}
