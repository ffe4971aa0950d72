// Part of the plain stand-in for the game engine that these machines lack (stubs/UnityEngine):
// audio, animation, particles, lights, renderers, materials, shaders, camera, text mesh, sprites - plain state that the
// code sets and reads back (a ParticleSystem stops playing after its duration, an AudioSource after its clip).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Sprite : Object { }

	public class Shader : Object
	{
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
		public static Shader Find(string name) { Shader s = new Shader(); s.name = name; return s; }
		public static int PropertyToID(string name) { lock (ids) { int id; if (!ids.TryGetValue(name, out id)) ids[name] = id = ids.Count + 1; return id; } }
	}

	public class Material : Object
	{
		[NonSerialized] Dictionary<int, float> floats = new Dictionary<int, float>();
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; color = source.color; floats = new Dictionary<int, float>(source.floats); name = source.name; }
		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public void SetFloat(int nameID, float value) { floats[nameID] = value; }
		public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
		public float GetFloat(int nameID) { float v; return floats.TryGetValue(nameID, out v) ? v : 0f; }
		public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
		internal override Object CloneAsset() { Material m = (Material)base.CloneAsset(); m.floats = new Dictionary<int, float>(floats); return m; }
	}

	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material m_SharedMaterial;
		[NonSerialized] Material m_Instance;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isVisible { get { return m_Enabled && go != null && go.activeInHierarchy; } }
		public Material sharedMaterial { get { return m_SharedMaterial; } set { m_SharedMaterial = value; m_Instance = null; } }
		/// <summary>This renderer's own material (a copy of the shared one, made on first use).</summary>
		public Material material
		{
			get
			{
				if (m_Instance == null) { m_Instance = m_SharedMaterial != null ? new Material(m_SharedMaterial) : new Material((Shader)null); m_Instance.name = (m_SharedMaterial != null ? m_SharedMaterial.name : "Default-Material") + " (Instance)"; }
				return m_Instance;
			}
			set { m_Instance = value; }
		}
	}
	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		[SerializeField] List<Vector3> m_Positions = new List<Vector3> { Vector3.zero, Vector3.zero };
		public int positionCount { get { return m_Positions.Count; } set { while (m_Positions.Count < value) m_Positions.Add(Vector3.zero); if (m_Positions.Count > value) m_Positions.RemoveRange(value, m_Positions.Count - value); } }
		public void SetPosition(int index, Vector3 position) { if (index >= 0 && index < m_Positions.Count) m_Positions[index] = position; }
		public Vector3 GetPosition(int index) { return m_Positions[index]; }
	}

	public class TextMesh : Component
	{
		[SerializeField] string m_Text = "";
		[SerializeField] Color m_Color = Color.white;
		public string text { get { return m_Text; } set { m_Text = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public class Light : Behaviour
	{
		[SerializeField] float m_Intensity = 1f, m_Range = 10f;
		[SerializeField] Color m_Color = Color.white;
		public float intensity { get { return m_Intensity; } set { m_Intensity = value; } }
		public float range { get { return m_Range; } set { m_Range = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public class Camera : Behaviour
	{
		[SerializeField] float m_FieldOfView = 60f, m_NearClipPlane = 0.3f, m_FarClipPlane = 1000f;
		[SerializeField] int m_CullingMask = -1;
		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
		public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
		/// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}
	}

	public class AudioClip : Object
	{
		[NonSerialized] float m_Length = 1f;
		/// <summary>A placeholder clip (missing sound); its length is one second unless given.</summary>
		public AudioClip() { }
		public AudioClip(float length) { m_Length = length; }
		public float length { get { return m_Length; } }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		[SerializeField] float m_Volume = 1f, m_Pitch = 1f, m_SpatialBlend;
		[SerializeField] bool m_Loop, m_PlayOnAwake = true;
		[NonSerialized] bool m_Playing;
		[NonSerialized] float m_Time;
		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
		public float spatialBlend { get { return m_SpatialBlend; } set { m_SpatialBlend = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
		public bool isPlaying { get { return m_Playing; } }
		public float time { get { return m_Time; } set { m_Time = value; } }
		public void Play() { if (m_Clip == null || !isActiveAndEnabled) return; m_Playing = true; m_Time = 0f; }
		public void Stop() { m_Playing = false; m_Time = 0f; }
		public void Pause() { m_Playing = false; }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		/// <summary>Plays the clip at a place on a temporary "One shot audio" object that is destroyed when the clip ends.</summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			if (clip == null) return;
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource s = go.AddComponent<AudioSource>();
			s.clip = clip; s.volume = volume; s.spatialBlend = 1f;
			s.Play();
			Object.Destroy(go, clip.length);
		}
		internal override void EngineAwake() { if (m_PlayOnAwake && m_Clip != null && enabled) { m_Playing = true; m_Time = 0f; } }
		internal override bool Ticks { get { return true; } }
		internal override void EngineTick()
		{
			if (!m_Playing || m_Clip == null) return;
			m_Time += Time.deltaTime * Math.Abs(m_Pitch);
			if (m_Time >= m_Clip.length - 1e-5f)
			{
				if (m_Loop) m_Time -= m_Clip.length; else { m_Playing = false; m_Time = 0f; }
			}
		}
	}

	public class ParticleSystem : Component
	{
		[SerializeField] float m_Duration = 1f;
		[SerializeField] bool m_Loop, m_PlayOnAwake = true;
		[NonSerialized] bool m_Playing;
		[NonSerialized] float m_Time;
		/// <summary>Seconds that one run lasts; it stops playing after that unless it loops.</summary>
		public float duration { get { return m_Duration; } set { m_Duration = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
		public bool isPlaying { get { return m_Playing; } }
		public bool isStopped { get { return !m_Playing; } }
		public float time { get { return m_Time; } }
		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			m_Playing = true; m_Time = 0f;
			if (withChildren && go != null) foreach (ParticleSystem ps in go.GetComponentsInChildren<ParticleSystem>(true)) if (ps != this) { ps.m_Playing = true; ps.m_Time = 0f; }
		}
		public void Stop() { m_Playing = false; }
		public void Clear() { }
		internal override void EngineAwake() { if (m_PlayOnAwake) { m_Playing = true; m_Time = 0f; } }
		internal override bool Ticks { get { return true; } }
		internal override void EngineTick()
		{
			if (!m_Playing) return;
			m_Time += Time.deltaTime;
			if (m_Time >= m_Duration - 1e-5f) { if (m_Loop) m_Time -= m_Duration; else m_Playing = false; }
		}
	}

	public class Animator : Behaviour
	{
		[NonSerialized] Dictionary<string, object> parameters = new Dictionary<string, object>();
		[NonSerialized] string m_State = "";
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && v is bool b && b; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) && v is float f ? f : 0f; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public int GetInteger(string name) { object v; return parameters.TryGetValue(name, out v) && v is int i ? i : 0; }
		public void SetTrigger(string name) { parameters[name] = true; }
		public void ResetTrigger(string name) { parameters.Remove(name); }
		public void Play(string stateName) { m_State = stateName; }
		public void Play(string stateName, int layer) { m_State = stateName; }
		public void Play(string stateName, int layer, float normalizedTime) { m_State = stateName; }
	}

	public class Animation : Behaviour
	{
		[NonSerialized] string m_Playing;
		public bool Play(string animation) { m_Playing = animation; return true; }
		public bool Play() { return true; }
		public bool IsPlaying(string name) { return m_Playing == name; }
		public bool isPlaying { get { return m_Playing != null; } }
		public void Stop() { m_Playing = null; }
	}
}
