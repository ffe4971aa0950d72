// Part of the plain stand-in for the game engine that these machines lack (stubs/UnityEngine):
// EngineHost (the one extra class, for the start and the tests) and the engine's inner workings - object registry,
// life-cycle messages, frame loop, coroutines, Invoke timers, Instantiate, Destroy, scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class EngineHost
	{
		public const float FrameTime = 0.02f;

		/// <summary>Raised at the end of Reset so other parts of the engine (networking) clear their static state.</summary>
		internal static event Action onReset;

		public static void RegisterScene(int buildIndex, string name, Action build) { Engine.scenes[buildIndex] = new KeyValuePair<string, Action>(name, build); }
		public static void RegisterLayer(int index, string name) { LayerMask.Register(index, name); }

		/// <summary>Creates an asset GameObject (not in the scene, never updated); everything created while build runs belongs to it.</summary>
		public static GameObject BuildPrefab(string resourcePath, Action<GameObject> build)
		{
			string[] parts = resourcePath.Split('/');
			Engine.assetBuildDepth++;
			try
			{
				GameObject root = new GameObject(parts[parts.Length - 1]);
				if (build != null) build(root);
				Engine.assets[resourcePath] = root;
				return root;
			}
			finally { Engine.assetBuildDepth--; }
		}
		public static void RegisterAsset(string resourcePath, Object asset) { Engine.assets[resourcePath] = asset; }

		public static void LoadFirstScene() { SceneManagement.SceneManager.LoadScene(0); }
		public static void RunFrame() { Engine.RunFrame(); }
		public static void RunFrames(int n) { for (int i = 0; i < n && !quitRequested; i++) Engine.RunFrame(); }
		public static void RunSeconds(float seconds) { RunFrames((int)Math.Ceiling(seconds / FrameTime - 1e-4)); }

		public static bool quitRequested { get; internal set; }
		public static string streamingAssetsPath { get; set; }

		public static void Press(string name) { Input.Queue(Input.Act.Press, name); }
		public static void Hold(string name) { Input.Queue(Input.Act.Hold, name); }
		public static void Release(string name) { Input.Queue(Input.Act.Release, name); }
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }
		public static void SetMousePosition(Vector3 position) { Input.mousePos = position; }

		/// <summary>Destroys every object (OnDestroy runs), clears scenes, assets, layers, input, time and quit state.</summary>
		public static void Reset()
		{
			Engine.inFrame = false;
			Engine.loadingScene = false;
			Engine.pendingScene = null;
			Engine.deferDepth = 0;
			foreach (Transform root in Engine.roots.ToArray()) Engine.DestroyNow(root.go);
			foreach (GameObject go in Engine.objects.ToArray()) Engine.DestroyNow(go);
			foreach (Object asset in Engine.assets.Values) { if (asset is GameObject ag) Engine.DestroyNow(ag); else if (!ReferenceEquals(asset, null)) asset.destroyed = true; }
			Engine.Clear();
			LayerMask.ResetTable();
			Input.ResetState();
			quitRequested = false;
			streamingAssetsPath = null;
			Cursor.lockState = CursorLockMode.None; Cursor.visible = true;
			QualitySettings.ResetState();
			SceneManagement.SceneManager.ResetState();
			if (onReset != null) onReset();
		}
	}

	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Transform> roots = new List<Transform>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Component> tickers = new List<Component>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		internal static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		internal static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly List<GameObject> pendingActivation = new List<GameObject>();
		static readonly HashSet<GameObject> pendingSet = new HashSet<GameObject>();

		internal static int assetBuildDepth, deferDepth, frameCount, poseChanges;
		internal static double time;
		internal static bool inFrame, loadingScene, dirty;
		internal static int? pendingScene;
		internal static int activeScene = -1;

		internal sealed class InvokeEntry { internal MonoBehaviour owner; internal MethodInfo method; internal double due; internal float repeat; internal bool cancelled; }
		internal sealed class Coroutine { internal MonoBehaviour owner; internal IEnumerator routine; internal int resumeFrame; internal double resumeTime; internal bool done; }

		internal static void Clear()
		{
			objects.Clear(); roots.Clear(); behaviours.Clear(); tickers.Clear(); colliders.Clear(); coroutines.Clear(); invokes.Clear();
			destroyQueue.Clear(); scenes.Clear(); assets.Clear(); pendingActivation.Clear(); pendingSet.Clear();
			assetBuildDepth = deferDepth = frameCount = 0; time = 0; inFrame = loadingScene = dirty = false; pendingScene = null; activeScene = -1;
		}

		// ---------------------------------------------------------------- registry and hierarchy
		internal static void Register(GameObject go)
		{
			if (go.isAsset) return;
			objects.Add(go);
			roots.Add(go.transformRef);
		}
		internal static void Detach(Transform t)
		{
			if (t.parentRef != null) t.parentRef.children.Remove(t);
			else roots.Remove(t);
			t.parentRef = null;
		}
		internal static void SetParentRaw(Transform t, Transform parent)
		{
			Detach(t);
			t.parentRef = parent;
			t.PoseChanged();
			if (parent != null) parent.children.Add(t); else if (!t.go.isAsset && !t.go.destroyed) roots.Add(t);
		}
		/// <summary>go and the objects below it, parents first (only the active ones when activeOnly).</summary>
		internal static List<GameObject> Subtree(GameObject go, bool activeOnly)
		{
			List<GameObject> l = new List<GameObject>();
			if (activeOnly && !go.activeInHierarchy) return l;
			Stack<Transform> st = new Stack<Transform>();
			st.Push(go.transformRef);
			while (st.Count > 0)
			{
				Transform t = st.Pop();
				l.Add(t.go);
				for (int i = t.children.Count - 1; i >= 0; i--) if (!activeOnly || t.children[i].go.activeFlag) st.Push(t.children[i]);
			}
			return l;
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (!Object.Alive(go)) throw new ArgumentException("AddComponent on a destroyed GameObject");
			if (type == typeof(Transform)) return go.transformRef;
			if (type == typeof(RectTransform)) { MakeRect(go); return go.transformRef; }
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) throw new ArgumentException("AddComponent: " + type + " is not a component type");
			if (typeof(UI.Graphic).IsAssignableFrom(type) || typeof(UI.Selectable).IsAssignableFrom(type) || typeof(Canvas).IsAssignableFrom(type)) MakeRect(go);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = go;
			go.components.Add(c);
			if (go.isAsset) return c;
			if (c is MonoBehaviour mb) behaviours.Add(mb);
			if (c.Ticks) tickers.Add(c);
			if (c is Collider col) colliders.Add(col);
			if (go.activeInHierarchy)
			{
				if (deferDepth > 0) Queue(go); else AwakeComponent(c);
			}
			return c;
		}

		/// <summary>Gives a GameObject a RectTransform in place of its Transform (as UI components require).</summary>
		internal static void MakeRect(GameObject go)
		{
			Transform old = go.transformRef;
			if (old is RectTransform) return;
			RectTransform rt = new RectTransform();
			rt.go = go;
			rt.m_LocalPosition = old.m_LocalPosition; rt.m_LocalRotation = old.m_LocalRotation; rt.m_LocalScale = old.m_LocalScale;
			rt.parentRef = old.parentRef;
			List<Transform> sib = old.parentRef != null ? old.parentRef.children : roots;
			int i = sib.IndexOf(old);
			if (i >= 0) sib[i] = rt;
			rt.children.AddRange(old.children);
			foreach (Transform c in rt.children) c.parentRef = rt;
			old.children.Clear(); old.parentRef = null;
			go.components[0] = rt;
			go.transformRef = rt;
			old.destroyed = true;
		}

		// ---------------------------------------------------------------- life-cycle messages
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> messageCache = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
		const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>The most derived parameterless method of that name, any visibility, as the engine finds its messages.</summary>
		internal static MethodInfo FindMethod(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			MethodInfo m;
			lock (messageCache)
			{
				if (messageCache.TryGetValue(key, out m)) return m;
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				{
					m = t.GetMethod(name, AnyInstance, null, Type.EmptyTypes, null);
					if (m != null) break;
				}
				messageCache[key] = m;
				return m;
			}
		}
		internal static void Call(MonoBehaviour mb, string message)
		{
			MethodInfo m = FindMethod(mb.GetType(), message);
			if (m == null) return;
			try
			{
				object r = m.Invoke(mb, null);
				if (r is IEnumerator e) StartCoroutine(mb, e);
			}
			catch (TargetInvocationException ex) { LogException(ex.InnerException ?? ex, mb, message); }
		}
		internal static void LogException(Exception ex, object where, string what)
		{
			// Exceptions from messages, ticks, coroutines and Invoke calls are written to standard
			// error here, whereas Unity reports them through its own log as Debug.LogException
			// does.
			Console.Error.WriteLine("Exception in " + (where != null ? where.GetType().Name + "." : "") + what + ": " + ex);
		}

		internal static void AwakeComponent(Component c)
		{
			if (c.awoken || c.destroyed) return;
			c.awoken = true;
			c.EngineAwake();
			if (c is MonoBehaviour mb)
			{
				Call(mb, "Awake");
				if (!mb.destroyed && mb.enabled && mb.go.activeInHierarchy && !mb.enableCalled) CallEnable(mb);
			}
		}
		internal static void CallEnable(MonoBehaviour mb) { mb.enableCalled = true; Call(mb, "OnEnable"); }
		internal static void CallDisable(MonoBehaviour mb) { if (!mb.enableCalled) return; mb.enableCalled = false; Call(mb, "OnDisable"); }

		static void Queue(GameObject go) { if (pendingSet.Add(go)) pendingActivation.Add(go); }
		internal static void EndDefer()
		{
			if (--deferDepth > 0) return;
			deferDepth = 0;
			while (pendingActivation.Count > 0)
			{
				GameObject[] list = pendingActivation.ToArray();
				pendingActivation.Clear(); pendingSet.Clear();
				foreach (GameObject go in list) ActivateObject(go);
			}
		}
		static void ActivateObject(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!Object.Alive(go) || !go.activeInHierarchy || go.isAsset) return;
				if (!c.awoken) AwakeComponent(c);
				else if (c is MonoBehaviour mb && mb.enabled && !mb.enableCalled && !mb.destroyed) CallEnable(mb);
			}
		}
		/// <summary>go has just become active in the hierarchy.</summary>
		internal static void Activated(GameObject go)
		{
			if (go.isAsset) return;
			foreach (GameObject n in Subtree(go, true))
			{
				if (deferDepth > 0) Queue(n); else ActivateObject(n);
			}
		}
		/// <summary>These objects (active before) have just become inactive.</summary>
		internal static void Deactivated(List<GameObject> wereActive)
		{
			foreach (GameObject n in wereActive)
			{
				if (n.isAsset) continue;
				foreach (Component c in n.components.ToArray())
				{
					if (c is MonoBehaviour mb)
					{
						CallDisable(mb);
						StopCoroutines(mb);
					}
				}
			}
		}

		// ---------------------------------------------------------------- frame loop
		static bool Ready(MonoBehaviour mb) { return !mb.destroyed && mb.awoken && mb.enabled && mb.go != null && mb.go.activeInHierarchy; }
		static void EnsureStarted(MonoBehaviour mb) { if (!mb.started) { mb.started = true; Call(mb, "Start"); } }

		internal static void RunFrame()
		{
			if (inFrame) return;
			inFrame = true;
			try
			{
				frameCount++;
				time = frameCount * (double)EngineHost.FrameTime;
				Input.BeginFrame(frameCount);
				ProcessDestroys();
				RunPendingScene();
				MonoBehaviour[] snap = behaviours.ToArray();
				foreach (MonoBehaviour mb in snap) if (Ready(mb)) EnsureStarted(mb);
				// FixedUpdate runs exactly once per frame here, and time advances by the fixed
				// FrameTime (0.02 s) each frame. Unity instead runs FixedUpdate zero or more times
				// per frame, depending on how much real time has passed.
				foreach (MonoBehaviour mb in snap) if (Ready(mb)) Call(mb, "FixedUpdate");
				snap = behaviours.ToArray();
				foreach (MonoBehaviour mb in snap) if (Ready(mb)) { EnsureStarted(mb); if (Ready(mb)) Call(mb, "Update"); }
				foreach (Component c in tickers.ToArray())
				{
					if (c.destroyed || c.go == null || !c.go.activeInHierarchy) continue;
					if (c is Behaviour b && !b.enabled) continue;
					try { c.EngineTick(); } catch (Exception ex) { LogException(ex, c, "tick"); }
				}
				RunCoroutines();
				RunInvokes();
				foreach (MonoBehaviour mb in snap) if (Ready(mb) && mb.started) Call(mb, "LateUpdate");
				ProcessDestroys();
				RunPendingScene();
			}
			finally { inFrame = false; }
		}

		// ---------------------------------------------------------------- coroutines and Invoke
		/// <summary>Runs the routine to its first yield; it resumes in the next frame, or once a WaitForSeconds has passed.</summary>
		internal static void StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null) return;
			if (!Object.Alive(mb) || !mb.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (mb.go != null ? mb.go.name : "") + "' is inactive!");
				return;
			}
			Coroutine c = new Coroutine { owner = mb, routine = routine };
			coroutines.Add(c);
			Step(c);
		}
		static void Step(Coroutine c)
		{
			bool moved;
			try { moved = c.routine.MoveNext(); }
			catch (Exception ex) { LogException(ex, c.owner, "coroutine"); c.done = true; return; }
			if (c.done) return;
			if (!moved) { c.done = true; return; }
			// WaitForSeconds is the only yield value recognised here. Any other value, including a
			// nested IEnumerator, a Coroutine or another YieldInstruction, just resumes the
			// routine in the next frame. Unity instead waits for a nested coroutine to finish, and
			// for WaitForEndOfFrame or WaitForFixedUpdate to reach their points in the frame.
			WaitForSeconds w = c.routine.Current as WaitForSeconds;
			c.resumeFrame = frameCount + 1;
			c.resumeTime = w != null ? time + w.seconds : 0;
		}
		static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (!Object.Alive(c.owner) || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
				if (frameCount < c.resumeFrame || time + 1e-6 < c.resumeTime) continue;
				Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}
		internal static void StopCoroutines(MonoBehaviour mb) { foreach (Coroutine c in coroutines) if (c.owner == (object)mb) c.done = true; }

		internal static void AddInvoke(MonoBehaviour mb, string name, float delay, float repeat)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null) { Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called."); return; }
			invokes.Add(new InvokeEntry { owner = mb, method = m, due = time + delay, repeat = repeat });
		}
		static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				while (!e.cancelled && time + 1e-6 >= e.due)
				{
					if (!Object.Alive(e.owner)) { e.cancelled = true; break; }
					if (e.repeat > 0) e.due += e.repeat; else e.cancelled = true;
					try { e.method.Invoke(e.owner, null); }
					catch (TargetInvocationException ex) { LogException(ex.InnerException ?? ex, e.owner, e.method.Name); }
				}
			}
			invokes.RemoveAll(e => e.cancelled);
		}

		// ---------------------------------------------------------------- Destroy
		internal static void QueueDestroy(Object obj, float delay)
		{
			if (!Object.Alive(obj)) return;
			destroyQueue.Add(new KeyValuePair<Object, double>(obj, time + delay));
		}
		internal static void ProcessDestroys()
		{
			while (true)
			{
				int i = destroyQueue.FindIndex(e => e.Value <= time + 1e-6);
				if (i < 0) break;
				Object o = destroyQueue[i].Key;
				destroyQueue.RemoveAt(i);
				DestroyNow(o);
			}
			Compact();
		}
		internal static void Compact()
		{
			if (!dirty) return;
			dirty = false;
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			tickers.RemoveAll(c => c.destroyed);
			colliders.RemoveAll(c => c.destroyed);
			destroyQueue.RemoveAll(e => e.Key.destroyed);
		}
		internal static void DestroyNow(Object obj)
		{
			if (!Object.Alive(obj)) return;
			if (obj is GameObject go) DestroyGameObject(go);
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (obj is Component c) DestroyComponent(c);
			else obj.destroyed = true;
		}
		static void DestroyGameObject(GameObject go)
		{
			List<GameObject> nodes = Subtree(go, false);
			foreach (GameObject n in nodes)
				if (!n.isAsset && n.activeInHierarchy)
					foreach (Component c in n.components.ToArray()) if (c is MonoBehaviour mb) CallDisable(mb);
			foreach (GameObject n in nodes)
				foreach (Component c in n.components.ToArray()) if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
			if (go.destroyed) return;
			Detach(go.transformRef);
			foreach (GameObject n in nodes)
			{
				n.destroyed = true;
				foreach (Component c in n.components) c.destroyed = true;
			}
			dirty = true;
		}
		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				CallDisable(mb);
				if (mb.awoken) Call(mb, "OnDestroy");
			}
			if (c.go != null) c.go.components.Remove(c);
			c.destroyed = true;
			dirty = true;
		}

		// ---------------------------------------------------------------- scenes
		internal static void LoadScene(int index)
		{
			if (!scenes.ContainsKey(index)) { Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings."); return; }
			pendingScene = index;
			// Outside a frame, this stub loads the scene at once, before LoadScene returns. During
			// a frame, it loads the scene at the end of that same frame. Unity's
			// SceneManager.LoadScene never loads immediately; the load takes effect in the next
			// frame.
			if (!inFrame && !loadingScene) RunPendingScene();
		}
		internal static void RunPendingScene()
		{
			while (pendingScene.HasValue && !loadingScene)
			{
				int index = pendingScene.Value;
				pendingScene = null;
				DoLoadScene(index);
			}
		}
		static void DoLoadScene(int index)
		{
			loadingScene = true;
			try
			{
				foreach (Transform root in roots.ToArray()) if (Object.Alive(root) && !root.go.dontDestroy) DestroyNow(root.go);
				Compact();
				activeScene = index;
				deferDepth++;
				try { if (scenes[index].Value != null) scenes[index].Value(); }
				catch (Exception ex) { LogException(ex, null, "building scene " + scenes[index].Key); }
				finally { EndDefer(); }
				SceneManagement.SceneManager.FireLoaded(SceneManagement.SceneManager.GetActiveScene());
			}
			finally { loadingScene = false; }
		}

		// ---------------------------------------------------------------- Instantiate
		internal static GameObject Instantiate(GameObject srcGo, bool setPose, Vector3 pos, Quaternion rot)
		{
			if (!Object.Alive(srcGo)) throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			deferDepth++;
			GameObject root;
			try
			{
				root = CloneTree(srcGo, null, map);
				root.SetName(srcGo.name + "(Clone)");
				List<KeyValuePair<object, object>> pairs = new List<KeyValuePair<object, object>>(map);
				foreach (KeyValuePair<object, object> kv in pairs) if (kv.Key is Component sc) CopySerialized(sc, kv.Value, map);
				Transform rt = root.transformRef, st = srcGo.transformRef;
				if (setPose) { rt.m_LocalPosition = pos; rt.m_LocalRotation = rot; }
				else { rt.m_LocalPosition = st.position; rt.m_LocalRotation = st.rotation; rt.m_LocalScale = st.lossyScale; }
				rt.PoseChanged();
			}
			finally { EndDefer(); }
			return root;
		}
		static GameObject CloneTree(GameObject src, Transform parentClone, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name);
			go.activeFlag = src.activeFlag;
			go.tag = src.tag;
			go.layer = src.layer;
			if (src.transformRef is RectTransform) MakeRect(go);
			map[src] = go;
			map[src.transformRef] = go.transformRef;
			if (parentClone != null) SetParentRaw(go.transformRef, parentClone);
			foreach (Component c in src.components.ToArray())
			{
				if (c is Transform || c.destroyed) continue;
				map[c] = AddComponent(go, c.GetType());
			}
			foreach (Transform child in src.transformRef.children.ToArray()) CloneTree(child.go, go.transformRef, map);
			return go;
		}

		// Copies what the engine serialises: public or [SerializeField] instance fields (not [NonSerialized], not readonly),
		// of serialisable types; references to objects inside the original are pointed at their copies.
		static void CopySerialized(object src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(AnyInstance))
				{
#pragma warning disable SYSLIB0050 // [NonSerialized] is the engine's own marker here, not formatter serialisation
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || f.IsLiteral) continue;
#pragma warning restore SYSLIB0050
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					if (!Serializable(f.FieldType)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
			}
		}
		static bool Serializable(Type t)
		{
			// Every value type counts as serialisable here, so fields such as nullable values or
			// DateTime are copied by Instantiate. Unity serialises only primitives, enums, its
			// built-in structs and structs marked [Serializable].
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
			// Plain delegate fields are treated as serialisable here and copied, with their
			// targets remapped to the clones. Unity does not serialise plain C# delegate fields,
			// so an instantiated copy would not get them.
			if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false);
		}
		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (v is Object o) { object m; return map.TryGetValue(o, out m) ? m : o; }
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is Delegate d) return Remap(d, map);
			object done;
			// Because copies are remembered by reference, two fields that share one plain
			// [Serializable] object still share a single copy in the clone. Unity's ordinary
			// serialisation (without SerializeReference) gives each field its own separate copy.
			if (map.TryGetValue(v, out done)) return done;
			if (v is Array a)
			{
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList nl = (IList)Activator.CreateInstance(t);
				map[v] = nl;
				foreach (object e in (IList)v) nl.Add(CopyValue(e, map));
				return nl;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false))
			{
				object nc = RuntimeHelpers.GetUninitializedObject(t);
				map[v] = nc;
				CopySerialized(v, nc, map);
				return nc;
			}
			return v;
		}
		static Delegate Remap(Delegate d, Dictionary<object, object> map)
		{
			List<Delegate> parts = new List<Delegate>();
			foreach (Delegate x in d.GetInvocationList())
			{
				object target = x.Target, nt = null;
				if (target is Object ot) { object m; if (map.TryGetValue(ot, out m)) nt = m; }
				else if (target != null && target.GetType().IsDefined(typeof(CompilerGeneratedAttribute), false))
				{
					if (!map.TryGetValue(target, out nt))
					{
						nt = RuntimeHelpers.GetUninitializedObject(target.GetType());
						map[target] = nt;
						foreach (FieldInfo f in target.GetType().GetFields(AnyInstance)) f.SetValue(nt, CopyValue(f.GetValue(target), map));
					}
				}
				parts.Add(nt != null ? Delegate.CreateDelegate(x.GetType(), nt, x.Method) : x);
			}
			return Delegate.Combine(parts.ToArray());
		}
	}
}
