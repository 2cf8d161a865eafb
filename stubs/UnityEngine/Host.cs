// Plain stand-in of the Unity engine: Host does Unity's own part for the game (scenes, assets, the frame loop, a clean world).
using System;

namespace UnityEngine {
	public static partial class Host {
		// build creates the scene's objects when Application.LoadLevel(name) takes effect.
		public static void AddScene(string name, Action build) {
			Application.m_scenes[name] = build;
		}

		// What Resources.Load(path) returns. A GameObject (or a component's) becomes a prefab, out of the world:
		// register it before adding its components so they don't wake in the world.
		public static void AddAsset(string path, Object obj) {
			GameObject go = obj as GameObject;
			if (obj is Component c)
				go = c.m_gameObject;
			if (!(go is null)) {
				bool was = go.activeInHierarchy;
				go.m_bPrefab = true;
				go.ActiveChanged(was);
			}
			Resources.m_assets[path] = obj;
		}

		// An untyped Resources.Load of unregistered art under folder gives a blank of type, as Unity knows each file's type.
		public static void AddArtFolder(string folder, Type type) {
			Resources.m_artFolders[folder] = type;
		}

		public static void Frame(float dt) {
			Time.Advance(dt);
			Application.RunPendingLoads();
			MonoBehaviour.StartPass();
			OnBeforeUpdate(Time.deltaTime);
			MonoBehaviour.UpdatePass("Update");
			Coroutine.ResumePass();
			MonoBehaviour.InvokePass();
			MonoBehaviour.UpdatePass("LateUpdate");
			Coroutine.EndOfFramePass();
			Object.DestroyPass();
			OnAfterFrame();
		}

		public static void RunFrames(int n, float dt = 1 / 30f) {
			for (int i = 0; i < n; i++)
				Frame(dt);
		}

		// The app goes to the background (true) or comes back (false): OnApplicationPause and OnApplicationFocus.
		public static void Pause(bool paused) {
			MonoBehaviour.SendToAll("OnApplicationPause", paused);
			MonoBehaviour.SendToAll("OnApplicationFocus", !paused);
		}

		// Empties the world (kept objects too, without messages), prefs, time, levels, scenes and assets.
		public static void Reset() {
			foreach (GameObject go in GameObject.m_all) {
				foreach (Component c in go.m_components)
					c.m_bDestroyed = true;
				go.m_bDestroyed = true;
			}
			GameObject.m_all.Clear();
			Coroutine.m_running.Clear();
			MonoBehaviour.m_invokes.Clear();
			Object.m_destroyQueue.Clear();
			PlayerPrefs.DeleteAll();
			Time.Reset();
			Random.seed = Random.m_iResetSeed;
			Application.ResetLevels();
			Resources.m_assets.Clear();
			Resources.m_placeholders.Clear();
			Resources.m_artFolders.Clear();
			OnReset();
		}

		static partial void OnBeforeUpdate(float dt);
		static partial void OnAfterFrame();
		static partial void OnReset();
	}
}
