// Plain stand-in of the Unity engine: Unity 4's shortcut properties the game uses on GameObject and Component.
namespace UnityEngine {
	public partial class GameObject {
		public Renderer renderer {
			get { return GetComponent<Renderer>(); }
		}

		public Collider collider {
			get { return GetComponent<Collider>(); }
		}
	}

	public partial class Component {
		public Renderer renderer {
			get { return GetComponent<Renderer>(); }
		}

		public Collider collider {
			get { return GetComponent<Collider>(); }
		}
	}
}
