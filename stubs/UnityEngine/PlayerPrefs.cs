// Plain stand-in of the Unity engine: PlayerPrefs, an in-memory store.
using System.Collections.Generic;

namespace UnityEngine {
	public static class PlayerPrefs {
		static Dictionary<string, object> m_values = new Dictionary<string, object>();

		public static void SetInt(string key, int value) { m_values[key] = value; }
		public static void SetFloat(string key, float value) { m_values[key] = value; }
		public static void SetString(string key, string value) { m_values[key] = value; }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static float GetFloat(string key) { return GetFloat(key, 0); }
		public static string GetString(string key) { return GetString(key, ""); }

		public static int GetInt(string key, int defaultValue) {
			object v;
			return m_values.TryGetValue(key, out v) && v is int i ? i : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue) {
			object v;
			return m_values.TryGetValue(key, out v) && v is float f ? f : defaultValue;
		}

		public static string GetString(string key, string defaultValue) {
			object v;
			return m_values.TryGetValue(key, out v) && v is string s ? s : defaultValue;
		}

		public static bool HasKey(string key) { return m_values.ContainsKey(key); }
		public static void DeleteKey(string key) { m_values.Remove(key); }
		public static void DeleteAll() { m_values.Clear(); }
		public static void Save() { }
	}
}
