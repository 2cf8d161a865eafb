// Plain stand-in of the Unity engine: Resources, the assets the host registered by path (Host.AddAsset), blank art for the rest.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Resources {
		internal static Dictionary<string, Object> m_assets = new Dictionary<string, Object>();
		internal static Dictionary<string, Object> m_placeholders = new Dictionary<string, Object>();

		internal static Dictionary<string, Type> m_artFolders = new Dictionary<string, Type>();

		// Unregistered art under a folder the host named (Host.AddArtFolder) is a blank of that folder's type.
		public static Object Load(string path) {
			Object asset;
			if (m_assets.TryGetValue(path, out asset))
				return asset;
			foreach (KeyValuePair<string, Type> folder in m_artFolders)
				if (path.StartsWith(folder.Key))
					return Load(path, folder.Value);
			return null;
		}

		public static T Load<T>(string path) where T : Object {
			return (T)Load(path, typeof(T));
		}

		// A component type gives the prefab's component. Missing art (not a GameObject or component) is a blank
		// object of the asked type, named after the path's last part, the same one each time.
		public static Object Load(string path, Type systemTypeInstance) {
			Object asset;
			if (m_assets.TryGetValue(path, out asset)) {
				if (systemTypeInstance.IsInstanceOfType(asset))
					return asset;
				if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance))
					return go.GetComponent(systemTypeInstance);
				return null;
			}
			if (typeof(GameObject).IsAssignableFrom(systemTypeInstance) || typeof(Component).IsAssignableFrom(systemTypeInstance))
				return null;
			string key = path + "|" + systemTypeInstance.FullName;
			if (!m_placeholders.TryGetValue(key, out asset)) {
				asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
				asset.m_name = path.Substring(path.LastIndexOf('/') + 1);
				m_placeholders[key] = asset;
			}
			return asset;
		}
	}
}
