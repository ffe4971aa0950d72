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

		int m_Mask;
		public int value { get { return m_Mask; } set { m_Mask = value; } }
		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }
		public static int NameToLayer(string layerName) { foreach (KeyValuePair<int, string> kv in table) if (kv.Value == layerName) return kv.Key; return -1; }
		public static string LayerToName(int layer) { string n; return table.TryGetValue(layer, out n) ? n : ""; }
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			if (layerNames != null) foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
			return mask;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] bool m_IsTrigger;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
		public Rigidbody attachedRigidbody { get { return go != null ? go.GetComponentInParent<Rigidbody>() : null; } }
		/// <summary>World-space axis-aligned box of the collider.</summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] Vector3 m_Size = Vector3.one;
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }
		public override Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 h = m_Size * 0.5f, mn = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), mx = -mn;
				for (int i = 0; i < 8; i++)
				{
					Vector3 p = t.TransformPoint(m_Center + new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z));
					mn = Vector3.Min(mn, p); mx = Vector3.Max(mx, p);
				}
				Bounds b = new Bounds();
				b.center = (mn + mx) * 0.5f; b.extents = (mx - mn) * 0.5f;
				return b;
			}
		}
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		static bool Usable(Collider c, int layerMask)
		{
			return !c.destroyed && c.enabled && c.go != null && !c.go.isAsset && c.go.activeInHierarchy && (layerMask & (1 << c.go.layer)) != 0;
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
				Bounds b = c.bounds;
				Vector3 mn = b.min, mx = b.max;
				float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
				int axis = -1; bool miss = false;
				for (int a = 0; a < 3 && !miss; a++)
				{
					float o = origin[a], v = d[a];
					if (Math.Abs(v) < 1e-12f) { if (o < mn[a] || o > mx[a]) miss = true; continue; }
					float t1 = (mn[a] - o) / v, t2 = (mx[a] - o) / v;
					if (t1 > t2) { float tt = t1; t1 = t2; t2 = tt; }
					if (t1 > tmin) { tmin = t1; axis = a; }
					if (t2 < tmax) tmax = t2;
					if (tmin > tmax) miss = true;
				}
				if (miss || tmin < 0f || tmin > maxDistance || tmin >= best) continue;
				best = tmin;
				Vector3 n = Vector3.zero;
				if (axis >= 0) n[axis] = d[axis] > 0 ? -1f : 1f;
				hitInfo = new RaycastHit { point = origin + d * tmin, normal = n, distance = tmin, collider = c };
			}
			return best < float.PositiveInfinity;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { RaycastHit h; return Raycast(origin, direction, out h, maxDistance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { RaycastHit h; return Raycast(origin, direction, out h, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction) { RaycastHit h; return Raycast(origin, direction, out h, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }

		/// <summary>Colliders whose box touches the sphere.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Engine.colliders)
			{
				if (!Usable(c, layerMask)) continue;
				if ((c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius) found.Add(c);
			}
			return found.ToArray();
		}
		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, AllLayers); }
	}

	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	/// <summary>Body state only: no simulation (torque changes angular velocity, capped at maxAngularVelocity).</summary>
	public class Rigidbody : Component
	{
		[SerializeField] bool m_UseGravity = true;
		[SerializeField] bool m_IsKinematic;
		[SerializeField] float m_Mass = 1f;
		[SerializeField] float m_MaxAngularVelocity = 7f;
		Vector3 m_Velocity, m_AngularVelocity;
		public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
		public float mass { get { return m_Mass; } set { m_Mass = value; } }
		public float maxAngularVelocity { get { return m_MaxAngularVelocity; } set { m_MaxAngularVelocity = value; } }
		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
		public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = Vector3.ClampMagnitude(value, m_MaxAngularVelocity); } }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		static Vector3 Change(Vector3 v, ForceMode mode, float mass)
		{
			switch (mode)
			{
				case ForceMode.Force: return v * (Time.fixedDeltaTime / mass);
				case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
				case ForceMode.Impulse: return v / mass;
				default: return v;
			}
		}
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { if (!m_IsKinematic) m_Velocity += Change(force, mode, m_Mass); }
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { if (!m_IsKinematic) angularVelocity = m_AngularVelocity + Change(torque, mode, m_Mass); }
		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.rotation * torque, mode); }
	}
}

namespace UnityEngine.AI
{
	/// <summary>Walks straight towards its destination at speed each frame, facing where it goes.</summary>
	public class NavMeshAgent : Behaviour
	{
		[SerializeField] float m_Speed = 3.5f;
		[SerializeField] float m_StoppingDistance;
		[SerializeField] bool m_UpdateRotation = true;
		Vector3 m_Destination, m_Velocity;
		bool m_HasPath, m_Stopped;
		public float speed { get { return m_Speed; } set { m_Speed = value; } }
		public float stoppingDistance { get { return m_StoppingDistance; } set { m_StoppingDistance = value; } }
		public bool updateRotation { get { return m_UpdateRotation; } set { m_UpdateRotation = value; } }
		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
		public Vector3 destination { get { return m_Destination; } set { SetDestination(value); } }
		public bool hasPath { get { return m_HasPath; } }
		public bool isStopped { get { return m_Stopped; } set { m_Stopped = value; } }
		public float remainingDistance { get { return m_HasPath ? Vector3.Distance(transform.position, m_Destination) : 0f; } }
		public bool SetDestination(Vector3 target) { m_Destination = target; m_HasPath = true; return true; }
		public void ResetPath() { m_HasPath = false; m_Velocity = Vector3.zero; }
		public bool Warp(Vector3 newPosition) { transform.position = newPosition; ResetPath(); return true; }

		internal override bool Ticks { get { return true; } }
		internal override void EngineTick()
		{
			if (!m_HasPath || m_Stopped) return;
			Vector3 pos = transform.position, to = m_Destination - pos;
			float dist = to.magnitude, step = m_Speed * Time.deltaTime;
			if (dist <= Math.Max(m_StoppingDistance, 1e-4f)) { m_Velocity = Vector3.zero; m_HasPath = false; return; }
			Vector3 dir = to / dist;
			transform.position = dist <= step ? m_Destination : pos + dir * step;
			m_Velocity = dir * m_Speed;
			Vector3 flat = new Vector3(dir.x, 0, dir.z);
			if (m_UpdateRotation && flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
			if (dist <= step) { m_HasPath = false; m_Velocity = Vector3.zero; }
		}
	}
}
