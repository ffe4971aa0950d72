// Part of the plain stand-in for the game engine that these machines lack (stubs/UnityEngine):
// the object model - Object, GameObject, Component, Transform, Behaviour, MonoBehaviour, WaitForSeconds, attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum HideFlags { DontSave = 52 }

	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	/// <summary>
	/// The height argument is dropped here; Unity's SpaceAttribute keeps it in a public height
	/// field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }

	/// <summary>Base of everything the engine owns. Destroyed objects compare equal to null (the engine's "fake null").</summary>
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objName = "";
		public HideFlags hideFlags { get; set; }

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return objName; }
		internal virtual void SetName(string value) { objName = value; }

		internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object x, Object y)
		{
			bool xn = !Alive(x), yn = !Alive(y);
			if (xn || yn) return xn && yn;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return Alive(exists); }
		public override bool Equals(object other)
		{
			if (other == null) return !Alive(this);
			Object o = other as Object;
			return !ReferenceEquals(o, null) && this == o;
		}
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return Alive(this) ? name + " (" + GetType().FullName + ")" : "null"; }

		/// <summary>
		/// Only GameObjects can be copied here; Unity's Instantiate takes any Object, such as a
		/// single component.
		/// </summary>
		public static GameObject Instantiate(GameObject original) { return Engine.Instantiate(original, false, default(Vector3), default(Quaternion)); }
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) { return Engine.Instantiate(original, true, position, rotation); }
		public static void Destroy(Object obj) { Engine.QueueDestroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Engine.QueueDestroy(obj, t); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (!Alive(go)) return;
			// The root of whatever object is given gets marked, even when a child is passed; Unity
			// applies DontDestroyOnLoad only to root objects and warns for a child.
			go.transform.root.gameObject.dontDestroy = true;
		}
		/// <summary>Components of type T on active scene objects.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			for (int i = 0; i < Engine.objects.Count; i++)
			{
				GameObject go = Engine.objects[i];
				if (!Alive(go) || !go.activeInHierarchy) continue;
				// Only components are gathered, so FindObjectsOfType<GameObject>() gives an empty
				// array here, whereas Unity returns the active GameObjects.
				foreach (Component c in go.components) if (c is T t && Alive(c)) found.Add(t);
			}
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal Transform transformRef;
		[NonSerialized] internal bool activeFlag = true;
		[NonSerialized] internal bool isAsset;
		[NonSerialized] internal bool dontDestroy;
		[NonSerialized] string tagValue = "Untagged";
		[NonSerialized] int layerValue;

		public GameObject(string name) : this(name, null) { }
		public GameObject(string name, params Type[] components)
		{
			SetName(name);
			isAsset = Engine.assetBuildDepth > 0;
			transformRef = new Transform();
			transformRef.go = this;
			this.components.Add(transformRef);
			Engine.Register(this);
			if (components != null) foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return transformRef; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is taken as a tag here; Unity throws when the tag is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag { get { return tagValue; } set { tagValue = value ?? "Untagged"; } }
		/// <summary>
		/// Any int is stored here; Unity accepts only layers 0 to 31 and logs an error for any
		/// other value.
		/// </summary>
		public int layer { get { return layerValue; } set { layerValue = value; } }
		public bool activeSelf { get { return activeFlag; } }
		public bool activeInHierarchy
		{
			get
			{
				if (destroyed) return false;
				for (Transform t = transformRef; !ReferenceEquals(t, null); t = t.parentRef) if (!t.go.activeFlag) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (value == activeFlag) return;
			List<GameObject> wereActive = !value && activeInHierarchy ? Engine.Subtree(this, true) : null;
			activeFlag = value;
			if (wereActive != null) Engine.Deactivated(wereActive);
			if (value && activeInHierarchy) Engine.Activated(this);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t && !c.destroyed) return t;
			return default(T);
		}
		public T[] GetComponents<T>()
		{
			List<T> l = new List<T>();
			foreach (Component c in components) if (c is T t && !c.destroyed) l.Add(t);
			return l.ToArray();
		}
		public T GetComponentInChildren<T>()
		{
			if (!activeInHierarchy) return default(T);
			T own = GetComponent<T>();
			if (own != null) return own;
			foreach (Transform child in transformRef.children.ToArray())
			{
				T found = child.go.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return default(T);
		}
		public T[] GetComponentsInChildren<T>()
		{
			List<T> l = new List<T>();
			CollectInChildren(l);
			return l.ToArray();
		}
		void CollectInChildren<T>(List<T> l)
		{
			if (!activeInHierarchy) return;
			l.AddRange(GetComponents<T>());
			foreach (Transform child in transformRef.children.ToArray()) child.go.CollectInChildren(l);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = transformRef; t != null; t = t.parentRef)
			{
				if (!t.go.activeInHierarchy) continue;
				T found = t.go.GetComponent<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }

		/// <summary>Active scene object by name, or by path "A/B/C" from an object named A (roots first).</summary>
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			string[] parts = name.Split('/');
			string rest = parts.Length > 1 ? string.Join("/", parts, 1, parts.Length - 1) : null;
			foreach (bool roots in new[] { true, false })
			{
				for (int i = 0; i < Engine.objects.Count; i++)
				{
					GameObject go = Engine.objects[i];
					if (!Alive(go) || go.name != parts[0] || (go.transformRef.parentRef == null) != roots) continue;
					GameObject target = go;
					if (rest != null) { Transform t = go.transformRef.Find(rest); target = t != null ? t.go : null; }
					if (Alive(target) && target.activeInHierarchy) return target;
				}
			}
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that is not defined just finds nothing here and gives null; Unity throws for a
			// tag missing from the tag list.
			for (int i = 0; i < Engine.objects.Count; i++) { GameObject go = Engine.objects[i]; if (Alive(go) && go.tagValue == tag && go.activeInHierarchy) return go; }
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> l = new List<GameObject>();
			for (int i = 0; i < Engine.objects.Count; i++) { GameObject go = Engine.objects[i]; if (Alive(go) && go.tagValue == tag && go.activeInHierarchy) l.Add(go); }
			return l.ToArray();
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		[NonSerialized] internal bool awoken;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go != null ? go.transformRef : null; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		internal override string GetName() { return go != null ? go.name : base.GetName(); }
		internal override void SetName(string value) { if (go != null) go.name = value; else base.SetName(value); }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

		/// <summary>Engine-side work at Awake time (play on awake etc.).</summary>
		internal virtual void EngineAwake() { }
		/// <summary>Engine-side per-frame work (agents, particles, audio); only for types that return true from Ticks.</summary>
		internal virtual bool Ticks { get { return false; } }
		internal virtual void EngineTick() { }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		[NonSerialized] internal bool enableCalled;
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (value == m_Enabled) return;
				m_Enabled = value;
				if (this is MonoBehaviour mb && awoken && go != null && go.activeInHierarchy && !go.isAsset)
				{
					if (value) Engine.CallEnable(mb); else Engine.CallDisable(mb);
				}
			}
		}
		public bool isActiveAndEnabled { get { return m_Enabled && go != null && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool started;

		public static void print(object message) { Debug.Log(message); }

		/// <summary>
		/// Returns nothing, unlike Unity's StartCoroutine, which returns a Coroutine handle.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }
		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentRef;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		[SerializeField] internal Vector3 m_LocalPosition;
		[SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
		[SerializeField] internal Vector3 m_LocalScale = Vector3.one;

		/// <summary>When this transform's own pose or parent last changed (a count of Engine.poseChanges): a collider keeps its world box until it or one above it changes.</summary>
		[NonSerialized] internal int poseChanged;
		internal void PoseChanged() { poseChanged = ++Engine.poseChanges; }

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; PoseChanged(); } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; PoseChanged(); } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; PoseChanged(); } }
		/// <summary>
		/// Read only here; Unity's localEulerAngles can also be set.
		/// </summary>
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } }

		public Vector3 position
		{
			get { return parentRef == null ? m_LocalPosition : parentRef.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = parentRef == null ? value : parentRef.InverseTransformPoint(value); PoseChanged(); }
		}
		public Quaternion rotation
		{
			get { return parentRef == null ? m_LocalRotation : parentRef.rotation * m_LocalRotation; }
			set { m_LocalRotation = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value; PoseChanged(); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
		public Vector3 lossyScale { get { return parentRef == null ? m_LocalScale : Vector3.Scale(parentRef.lossyScale, m_LocalScale); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
			return parentRef == null ? local : parentRef.TransformPoint(local);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = parentRef == null ? p : parentRef.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(m_LocalRotation) * (q - m_LocalPosition);
			return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Transform parent { get { return parentRef; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.parentRef != null) t = t.parentRef; return t; } }
		public int childCount { get { return children.Count; } }
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here; Unity throws a
		/// UnityException saying the child is out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }
		public void SetParent(Transform parent) { SetParent(parent, true); }
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == parentRef) return;
			for (Transform t = parent; t != null; t = t.parentRef) if (t == this) return; // no cycles
			Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
			bool wasActive = go.activeInHierarchy;
			List<GameObject> wereActive = wasActive && parent != null && !parent.go.activeInHierarchy ? Engine.Subtree(go, true) : null;
			Engine.SetParentRaw(this, parent);
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				if (parent != null) { Vector3 ps = parent.lossyScale; localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z)); }
				else localScale = ws;
			}
			bool nowActive = go.activeInHierarchy;
			if (wasActive && !nowActive) Engine.Deactivated(wereActive);
			else if (!wasActive && nowActive) Engine.Activated(go);
		}
		public int GetSiblingIndex() { List<Transform> l = Siblings(); return l == null ? 0 : l.IndexOf(this); }
		public void SetAsLastSibling()
		{
			List<Transform> l = Siblings();
			if (l == null) return;
			l.Remove(this);
			l.Add(this);
		}
		List<Transform> Siblings() { return parentRef != null ? parentRef.children : (go.isAsset ? null : Engine.roots); }

		/// <summary>Child by name or by path "B/C" below this transform (inactive children too).</summary>
		public Transform Find(string n)
		{
			if (n == null) return null;
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t.children) if (c.go.name == part && !c.destroyed) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) { localRotation = m_LocalRotation * Quaternion.Euler(xAngle, yAngle, zAngle); }
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d);
		}

		/// <summary>Enumerates the children by index, as the engine does (live list).</summary>
		public IEnumerator GetEnumerator() { for (int i = 0; i < children.Count; i++) yield return children[i]; }
	}
}
