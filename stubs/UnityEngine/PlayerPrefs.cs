// Plain stand-in of the Unity engine: PlayerPrefs, an in-memory store.
using System.Collections.Generic;

namespace UnityEngine {
	public static class PlayerPrefs {
		/// <summary>
		/// Kept in memory only, unlike Unity, which writes prefs to disk.
		/// </summary>
		static Dictionary<string, int> m_values = new Dictionary<string, int>();

		public static void SetInt(string key, int value) { m_values[key] = value; }

		public static int GetInt(string key) {
			int v;
			return m_values.TryGetValue(key, out v) ? v : 0;
		}

		public static bool HasKey(string key) { return m_values.ContainsKey(key); }
		public static void DeleteKey(string key) { m_values.Remove(key); }
		public static void DeleteAll() { m_values.Clear(); }
	}
}
