// Plain stand-in of the Unity engine: renderers, materials, textures, sprites, lights and ambient light, kept as state; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine {
	public class Renderer : Component {
		public bool enabled = true;
		public string sortingLayerName = "Default";

		Material[] m_materials = new Material[1];

		// This renderer's own copy of its first material, made on first use as in Unity.
		public Material material {
			get { return Own(0); }
			set {
				m_materials[0] = value;
				if(value != null)
					value.m_owner = this;
			}
		}

		// The first material as given, with no copy made.
		public Material sharedMaterial {
			get { return m_materials[0]; }
		}

		public Material[] materials {
			get {
				for(int i = 0; i < m_materials.Length; i++)
					Own(i);
				return (Material[])m_materials.Clone();
			}
		}

		// A missing material becomes a blank one.
		Material Own(int index) {
			Material mat = m_materials[index];
			if(mat == null || mat.m_owner != this) {
				mat = mat == null ? new Material() : new Material(mat);
				mat.m_owner = this;
				m_materials[index] = mat;
			}
			return mat;
		}
	}

	public class MeshRenderer : Renderer {
	}

	public class SkinnedMeshRenderer : Renderer {
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
	}

	public class LineRenderer : Renderer {
		Vector3[] m_positions = new Vector3[2];

		/// <summary>
		/// Only indices 0 and 1 exist, so any other index throws IndexOutOfRangeException here,
		/// while Unity logs an out-of-bounds error.
		/// </summary>
		public void SetPosition(int index, Vector3 position) {
			m_positions[index] = position;
		}
	}

	public class TrailRenderer : Renderer {
		// Seconds a trail point lasts.
		public float time = 5f;
	}

	public class Material : Object {
		public Shader shader;
		public Vector2 mainTextureOffset = Vector2.zero;
		public Vector2 mainTextureScale = new Vector2(1f, 1f);

		// The renderer this material was copied for or given to.
		internal Renderer m_owner;

		Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
		Dictionary<string, float> m_floats = new Dictionary<string, float>();
		Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();

		internal Material() {
		}

		public Material(Shader shader) {
			this.shader = shader;
		}

		public Material(Material source) {
			name = source.name;
			shader = source.shader;
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
			m_colors = new Dictionary<string, Color>(source.m_colors);
			m_floats = new Dictionary<string, float>(source.m_floats);
			m_textures = new Dictionary<string, Texture>(source.m_textures);
		}

		public Color color {
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public void SetColor(string propertyName, Color color) {
			m_colors[propertyName] = color;
		}

		// White until set.
		public Color GetColor(string propertyName) {
			Color color;
			return m_colors.TryGetValue(propertyName, out color) ? color : Color.white;
		}

		public void SetFloat(string propertyName, float value) {
			m_floats[propertyName] = value;
		}

		public void SetTexture(string propertyName, Texture texture) {
			m_textures[propertyName] = texture;
		}

		public Texture GetTexture(string propertyName) {
			Texture texture;
			return m_textures.TryGetValue(propertyName, out texture) ? texture : null;
		}
	}

	// Every shader asked for exists, one per name.
	public class Shader : Object {
		static Dictionary<string, Shader> m_shaders = new Dictionary<string, Shader>();

		/// <summary>
		/// An unknown name still gives a new shader here, while Unity's Shader.Find gives null for
		/// a name it cannot find.
		/// </summary>
		public static Shader Find(string name) {
			Shader shader;
			if(!m_shaders.TryGetValue(name, out shader)) {
				shader = new Shader();
				shader.name = name;
				m_shaders[name] = shader;
			}
			return shader;
		}

		internal static void Reset() {
			m_shaders.Clear();
		}
	}

	public class Texture : Object {
		protected int m_width;
		protected int m_height;

		public int width {
			get { return m_width; }
		}

		public int height {
			get { return m_height; }
		}
	}

	public class Texture2D : Texture {
		Texture2D() {
		}

		public Texture2D(int width, int height) {
			m_width = width;
			m_height = height;
		}
	}

	public class RenderTexture : Texture {
		public bool useMipMap;

		/// <summary>
		/// The depth argument is ignored here, while Unity uses it for the depth buffer's bits.
		/// </summary>
		public RenderTexture(int width, int height, int depth) {
			m_width = width;
			m_height = height;
		}

		// Nothing to allocate.
		public bool Create() {
			return true;
		}
	}

	public class Sprite : Object {
		Texture2D m_texture;

		public Texture2D texture {
			get { return m_texture; }
		}

		/// <summary>
		/// The rect and pivot arguments are ignored here, while Unity uses them for the sprite's
		/// area of the texture and its pivot point.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
			Sprite sprite = new Sprite();
			sprite.m_texture = texture;
			return sprite;
		}
	}

	public class Light : Behaviour {
		public float intensity = 1f;
		public float spotAngle = 30f;
	}

	public class Projector : Behaviour {
	}

	public static class RenderSettings {
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
	}
}
