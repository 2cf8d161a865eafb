// Plain stand-in of the Unity engine: Application's level loading; scenes are the host's build actions (Host.AddScene).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static partial class Application {
		class LevelLoad {
			public string m_name;
			public bool m_bAdditive;
			public AsyncOperation m_operation;
		}

		internal static Dictionary<string, Action> m_scenes = new Dictionary<string, Action>();
		static List<LevelLoad> m_loads = new List<LevelLoad>();
		static string m_loadedLevelName = "";

		public static string loadedLevelName {
			get { return m_loadedLevelName; }
		}

		public static void LoadLevel(string name) {
			QueueLoad(name, false);
		}

		public static void LoadLevelAdditive(string name) {
			QueueLoad(name, true);
		}

		public static AsyncOperation LoadLevelAsync(string levelName) {
			return QueueLoad(levelName, false);
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) {
			return QueueLoad(levelName, true);
		}

		// Every load takes effect at the start of the next frame. Scene names match without regard to case, as in Unity;
		// the load keeps the scene's own name.
		static AsyncOperation QueueLoad(string name, bool additive) {
			string scene = null;
			foreach (string key in m_scenes.Keys)
				if (string.Equals(key, name, StringComparison.OrdinalIgnoreCase))
					scene = key;
			if (scene is null) {
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			LevelLoad load = new LevelLoad { m_name = scene, m_bAdditive = additive, m_operation = new AsyncOperation() };
			m_loads.Add(load);
			return load.m_operation;
		}

		// A level replaces every root object not kept by DontDestroyOnLoad; an additive one only adds.
		internal static void RunPendingLoads() {
			LevelLoad[] loads = m_loads.ToArray();
			m_loads.Clear();
			foreach (LevelLoad load in loads) {
				if (!load.m_bAdditive) {
					foreach (GameObject go in GameObject.m_all.ToArray())
						if (!go.m_bDestroyed && go.m_transform.m_parent is null && !go.m_bKeep && !go.m_bPrefab)
							go.DestroyNow();
					m_loadedLevelName = load.m_name;
				}
				m_scenes[load.m_name]();
				load.m_operation.m_bDone = true;
			}
		}

		internal static void ResetLevels() {
			m_scenes.Clear();
			m_loads.Clear();
			m_loadedLevelName = "";
		}
	}
}
