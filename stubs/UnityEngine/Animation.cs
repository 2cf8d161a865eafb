// Plain stand-in of the Unity engine: Animator and Animation record what they are told, AnimationCurve evaluates between its keys, ParticleSystem keeps whether it plays. Nothing is animated or emitted.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Animator : Behaviour {
		public float speed = 1f;

		// Parameters by name hash; a trigger is a bool that stays set. Replaced, never changed, as clones
		// share dictionaries.
		Dictionary<int, bool> m_bools = new Dictionary<int, bool>();
		Dictionary<int, float> m_floats = new Dictionary<int, float>();
		Dictionary<int, float> m_layerWeights = new Dictionary<int, float>();
		string m_stateName;
		int m_stateLayer;
		float m_stateTime;

		// FNV-1a of the name.
		public static int StringToHash(string name) {
			uint hash = 2166136261;
			foreach(char c in name)
				hash = (hash ^ c) * 16777619;
			return (int)hash;
		}

		public void SetTrigger(string name) {
			SetTrigger(StringToHash(name));
		}

		public void SetTrigger(int id) {
			m_bools = new Dictionary<int, bool>(m_bools);
			m_bools[id] = true;
		}

		public void SetBool(string name, bool value) {
			m_bools = new Dictionary<int, bool>(m_bools);
			m_bools[StringToHash(name)] = value;
		}

		public bool GetBool(string name) {
			bool value;
			return m_bools.TryGetValue(StringToHash(name), out value) && value;
		}

		public void SetFloat(string name, float value) {
			m_floats = new Dictionary<int, float>(m_floats);
			m_floats[StringToHash(name)] = value;
		}

		public void SetLayerWeight(int layerIndex, float weight) {
			m_layerWeights = new Dictionary<int, float>(m_layerWeights);
			m_layerWeights[layerIndex] = weight;
		}

		// The base layer weighs 1, the others 0, until set.
		public float GetLayerWeight(int layerIndex) {
			float weight;
			return m_layerWeights.TryGetValue(layerIndex, out weight) ? weight : layerIndex == 0 ? 1f : 0f;
		}

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) {
			m_stateName = stateName;
			m_stateLayer = layer;
			m_stateTime = normalizedTime;
		}
	}

	public class AnimationState {
		public string name;
		public float speed = 1f;
	}

	// Its states are made by name when first played or asked for.
	public class Animation : Behaviour, IEnumerable {
		List<AnimationState> m_states = new List<AnimationState>();
		string m_playing;

		public AnimationState this[string name] {
			get {
				AnimationState state = m_states.Find(s => s.name == name);
				if(state == null) {
					state = new AnimationState();
					state.name = name;
					m_states.Add(state);
				}
				return state;
			}
		}

		public bool Play(string animation) {
			m_playing = this[animation].name;
			return true;
		}

		public bool IsPlaying(string name) {
			return m_playing == name;
		}

		public IEnumerator GetEnumerator() {
			return m_states.GetEnumerator();
		}
	}

	// Keys joined by cubic Hermite segments; outside them the curve holds the end values.
	public class AnimationCurve {
		struct Key {
			public float time;
			public float value;
			public float inTangent;
			public float outTangent;
		}

		List<Key> m_keys = new List<Key>();

		// Flat at both ends.
		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) {
			AnimationCurve curve = new AnimationCurve();
			curve.m_keys.Add(new Key { time = timeStart, value = valueStart });
			curve.m_keys.Add(new Key { time = timeEnd, value = valueEnd });
			return curve;
		}

		// The new key's tangent is the slope between its neighbours (flat at an end). Returns its index.
		public int AddKey(float time, float value) {
			int index = 0;
			while(index < m_keys.Count && m_keys[index].time < time)
				index++;
			if(index < m_keys.Count && m_keys[index].time == time)
				return -1;
			float slope = 0f;
			if(index > 0 && index < m_keys.Count)
				slope = (m_keys[index].value - m_keys[index - 1].value) / (m_keys[index].time - m_keys[index - 1].time);
			m_keys.Insert(index, new Key { time = time, value = value, inTangent = slope, outTangent = slope });
			return index;
		}

		public float Evaluate(float time) {
			if(m_keys.Count == 0)
				return 0f;
			if(time <= m_keys[0].time)
				return m_keys[0].value;
			int last = m_keys.Count - 1;
			if(time >= m_keys[last].time)
				return m_keys[last].value;
			int i = 1;
			while(m_keys[i].time < time)
				i++;
			Key a = m_keys[i - 1], b = m_keys[i];
			float dt = b.time - a.time, t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
			return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent
				+ (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
		}
	}

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }

		public void Play() {
			isPlaying = true;
		}

		public void Stop() {
			isPlaying = false;
		}
	}
}
