// Part of the plain stand-in for the game engine that these machines lack (stubs/UnityEngine):
// audio, animation, particles, lights, renderers, materials, shaders, camera, text mesh - plain state that the
// code sets and reads back (a ParticleSystem stops playing after its duration, an AudioSource after its clip).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
		public static Shader Find(string name) { Shader s = new Shader(); s.name = name; return s; }
		public static int PropertyToID(string name) { lock (ids) { int id; if (!ids.TryGetValue(name, out id)) ids[name] = id = ids.Count + 1; return id; } }
	}

	/// <summary>Nothing here reads a material's values back: it keeps only its name.</summary>
	public class Material : Object
	{
		public Material(Shader shader) { }
		public void SetFloat(int nameID, float value) { }
	}

	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[NonSerialized] Material m_Instance;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		/// <summary>This renderer's own material (no art here: a default one, made on first use).</summary>
		public Material material { get { return m_Instance ?? (m_Instance = new Material(null) { name = "Default-Material (Instance)" }); } }
	}
	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		public void SetPosition(int index, Vector3 position) { } // nothing here reads the points back
	}

	public class TextMesh : Component
	{
		[SerializeField] string m_Text = "";
		public string text { get { return m_Text; } set { m_Text = value; } }
	}

	public class Light : Behaviour { }

	public class Camera : Behaviour
	{
		[SerializeField] float m_FieldOfView = 60f;
		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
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

	/// <summary>A placeholder clip (missing sound), one second long.</summary>
	public class AudioClip : Object
	{
		public float length { get { return 1f; } }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	/// <summary>Plays its clip on awake (when it has one) and on Play, until the clip ends.</summary>
	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		[SerializeField] float m_Pitch = 1f;
		[NonSerialized] bool m_Playing;
		[NonSerialized] float m_Time;
		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get; set; } = 1f;
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
		public bool isPlaying { get { return m_Playing; } }
		public void Play() { if (m_Clip == null || !isActiveAndEnabled) return; m_Playing = true; m_Time = 0f; }
		/// <summary>Plays the clip at a place on a temporary "One shot audio" object that is destroyed when the clip ends.</summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			if (clip == null) return;
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource s = go.AddComponent<AudioSource>();
			s.clip = clip;
			s.Play();
			Object.Destroy(go, clip.length);
		}
		internal override void EngineAwake() { if (m_Clip != null && enabled) { m_Playing = true; m_Time = 0f; } }
		internal override bool Ticks { get { return true; } }
		internal override void EngineTick()
		{
			if (!m_Playing || m_Clip == null) return;
			m_Time += Time.deltaTime * Math.Abs(m_Pitch);
			if (m_Time >= m_Clip.length - 1e-5f) { m_Playing = false; m_Time = 0f; }
		}
	}

	/// <summary>Plays for one second on awake and on Play.</summary>
	public class ParticleSystem : Component
	{
		const float Duration = 1f;
		[NonSerialized] bool m_Playing;
		[NonSerialized] float m_Time;
		public bool isPlaying { get { return m_Playing; } }
		public void Play() { m_Playing = true; m_Time = 0f; }
		internal override void EngineAwake() { Play(); }
		internal override bool Ticks { get { return true; } }
		internal override void EngineTick()
		{
			if (!m_Playing) return;
			m_Time += Time.deltaTime;
			if (m_Time >= Duration - 1e-5f) m_Playing = false;
		}
	}

	public class Animator : Behaviour
	{
		[NonSerialized] Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { bool b; return bools.TryGetValue(name, out b) && b; }
		// Nothing here reads the state back.
		public void Play(string stateName) { }
		public void Play(string stateName, int layer) { }
	}

	public class Animation : Behaviour
	{
		public bool Play(string animation) { return true; } // nothing here reads the state back
	}
}
