// Part of the plain stand-in for the game engine that these machines lack (stubs/UnityEngine):
// scenes (built by the builders that the start registers, with build indexes) and Resources (the asset table).
using System;
using UnityEngine.Events;

namespace UnityEngine
{
	public static class Resources
	{
		/// <summary>The asset registered under that path (EngineHost.BuildPrefab / RegisterAsset), else null.</summary>
		public static Object Load(string path)
		{
			Object o;
			return path != null && Engine.assets.TryGetValue(path, out o) && o != null ? o : null;
		}
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0 }

	public struct Scene
	{
		readonly int m_Index;
		readonly string m_Name;
		internal Scene(int index, string name) { m_Index = index; m_Name = name; }
		public int buildIndex { get { return m_Name == null ? -1 : m_Index; } }
		public string name { get { return m_Name ?? ""; } }
		public static bool operator ==(Scene a, Scene b) { return a.m_Index == b.m_Index && a.m_Name == b.m_Name; }
		public static bool operator !=(Scene a, Scene b) { return !(a == b); }
		public override bool Equals(object o) { return o is Scene s && s == this; }
		public override int GetHashCode() { return m_Index; }
	}

	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		internal static void FireLoaded(Scene s) { if (sceneLoaded != null) sceneLoaded(s, LoadSceneMode.Single); }
		internal static void ResetState() { sceneLoaded = null; }

		public static Scene GetActiveScene()
		{
			if (Engine.activeScene < 0 || !Engine.scenes.ContainsKey(Engine.activeScene)) return new Scene(-1, null);
			return new Scene(Engine.activeScene, Engine.scenes[Engine.activeScene].Key);
		}
		/// <summary>During a frame the load happens at the end of the frame; outside a frame at once.</summary>
		public static void LoadScene(int sceneBuildIndex) { Engine.LoadScene(sceneBuildIndex); }
		public static void LoadScene(string sceneName)
		{
			foreach (var kv in Engine.scenes) if (kv.Value.Key == sceneName) { Engine.LoadScene(kv.Key); return; }
			Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
		}
	}
}
