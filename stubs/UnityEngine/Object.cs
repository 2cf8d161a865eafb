// Plain stand-in of the Unity engine: Object, the base of all engine objects, with Destroy, Instantiate and the object finders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal static List<KeyValuePair<Object, double>> m_destroyQueue = new List<KeyValuePair<Object, double>>();

		internal string m_name = "";
		internal bool m_bDestroyed;

		public virtual string name {
			get { return m_name; }
			set { m_name = value; }
		}

		public override string ToString() {
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other) {
			// This is plain reference equality, while Unity's Equals follows the same rules as ==,
			// so a destroyed object equals null there.
			return base.Equals(other);
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		// A destroyed object equals null and is false.
		public static bool operator ==(Object a, Object b) {
			bool aNull = a is null || a.m_bDestroyed;
			bool bNull = b is null || b.m_bDestroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public static implicit operator bool(Object o) {
			return !(o is null) && !o.m_bDestroyed;
		}

		public static void Destroy(Object obj) {
			Destroy(obj, 0);
		}

		// Takes effect at the end of the frame once the delay (scaled time) is over.
		public static void Destroy(Object obj, float t) {
			if (obj is null || obj.m_bDestroyed)
				return;
			m_destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.m_dTime + t));
		}

		public static void DestroyImmediate(Object obj) {
			if (!(obj is null))
				DestroyNow(obj);
		}

		internal static void DestroyNow(Object obj) {
			if (obj.m_bDestroyed)
				return;
			if (obj is GameObject go)
				go.DestroyNow();
			else if (obj is Component c)
				c.DestroyNow();
			else
				obj.m_bDestroyed = true;
		}

		internal static void DestroyPass() {
			for (int i = 0; i < m_destroyQueue.Count; ) {
				if (m_destroyQueue[i].Value <= Time.m_dTime) {
					Object obj = m_destroyQueue[i].Key;
					m_destroyQueue.RemoveAt(i);
					DestroyNow(obj);
					i = 0;
				}
				else
					i++;
			}
		}

		public static void DontDestroyOnLoad(Object target) {
			// Any object gets the keep flag here, even a child, while Unity only honours root
			// GameObjects and components on them and warns about others.
			if (target is GameObject go)
				go.m_bKeep = true;
			else if (target is Component c)
				c.m_gameObject.m_bKeep = true;
		}

		public static Object FindObjectOfType(Type type) {
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object {
			return (T)FindObjectOfType(typeof(T));
		}

		// Active objects only; their components whether enabled or not.
		public static Object[] FindObjectsOfType(Type type) {
			List<Object> found = new List<Object>();
			foreach (GameObject go in GameObject.m_all) {
				if (!go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.m_components)
					if (type.IsInstanceOfType(c))
						found.Add(c);
			}
			return found.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			Object[] found = FindObjectsOfType(typeof(T));
			T[] result = new T[found.Length];
			Array.Copy(found, result, found.Length);
			return result;
		}

		public static Object Instantiate(Object original) {
			return Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Clone(original, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object {
			return (T)Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		// A GameObject (or a component's GameObject) is cloned with its whole hierarchy; other objects are copied as they are.
		static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation) {
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if (original is Component comp)
				source = comp.m_gameObject;
			if (source is null) {
				// This copy is shallow, so reference fields stay shared with the original. A
				// Material copied this way shares its color, float and texture dictionaries, and
				// SetColor on the copy changes the original too. Unity's Instantiate gives an
				// independent copy.
				Object copy = (Object)original.MemberwiseClone();
				copy.m_name = original.m_name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component c && !(c is Transform)) {
					CopyFields(c, pair.Value, c.GetType(), map, 0);
					if (c is Behaviour b)
						((Behaviour)pair.Value).m_bEnabled = b.m_bEnabled;
				}
			}
			root.m_name = source.m_name + "(Clone)";
			root.m_transform.m_localPosition = place ? position : source.m_transform.position;
			root.m_transform.m_localRotation = place ? rotation : source.m_transform.rotation;
			root.m_bPrefab = false;
			if (root.activeInHierarchy)
				root.WakeTree();
			return map[original];
		}

		// Built out of the world (the root is held as a prefab) so nothing wakes before the fields are copied.
		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map) {
			GameObject go = new GameObject(source.m_name);
			go.m_bPrefab = parent is null;
			go.m_bActive = source.m_bActive;
			go.m_tag = source.m_tag;
			go.m_iLayer = source.m_iLayer;
			map[source] = go;
			Transform t = go.m_transform, st = source.m_transform;
			map[st] = t;
			t.m_localPosition = st.m_localPosition;
			t.m_localRotation = st.m_localRotation;
			t.m_localScale = st.m_localScale;
			if (!(parent is null)) {
				t.m_parent = parent;
				parent.m_children.Add(t);
			}
			foreach (Component c in source.m_components) {
				if (c is Transform)
					continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_gameObject = go;
				go.m_components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in st.m_children)
				CloneTree(child.m_gameObject, t, map);
			return go;
		}

		// Copies what Unity serializes: public or [SerializeField] fields of serializable types for scripts,
		// every field for the engine's own types (namespace UnityEngine). References into the clone are remapped.
		static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map, int depth) {
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				bool engine = t.Namespace == "UnityEngine";
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!engine && (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serializable(f.FieldType)))
						continue;
					f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
				}
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth) {
			if (value == null)
				return null;
			if (value is Object o) {
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type type = value.GetType();
			if (type.IsValueType || value is string || value is Delegate)
				return value;
			if (value is Array array) {
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
					copy.Add(CopyValue(item, map, depth));
				return copy;
			}
			if (!Serializable(type))
				return value;
			// Serializable objects nested seven levels deep come out as null here, while Unity's
			// serializer goes down ten levels before it stops.
			if (depth >= 7)
				return null;
			object clone = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true)
				: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			CopyFields(value, clone, type, map, depth + 1);
			return clone;
		}

		static bool Serializable(Type type) {
			if (type.IsArray)
				return type.GetArrayRank() == 1 && Serializable(type.GetElementType());
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				return Serializable(type.GetGenericArguments()[0]);
			if (type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
				return true;
			if (typeof(Delegate).IsAssignableFrom(type) || type.IsAbstract || type.IsGenericType)
				return false;
			return type.IsDefined(typeof(SerializableAttribute), false) || type.Namespace == "UnityEngine";
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute {
	}
}
