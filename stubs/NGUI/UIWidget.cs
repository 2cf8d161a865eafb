// Replaces NGUI: UIWidget, the base of every drawn interface element (colour, size, depth, anchors).
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public class AnchorPoint {
		public int absolute;
	}

	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public int depth;
	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();

	public float alpha {
		get { return color.a; }
		set { color.a = value; }
	}

	// Nothing is drawn, so there is no geometry to rebuild.
	public void MarkAsChanged() {
	}

	// Snaps the widget to whole pixels at unit scale.
	public void MakePixelPerfect() {
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), pos.z);
		transform.localScale = Vector3.one;
	}
}
