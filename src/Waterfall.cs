using UnityEngine;

public class Waterfall : MonoBehaviour
{
	Material mat;
	Vector2 delta = new Vector2(0, 0.5f);

	// Use this for initialization
	void Start()
	{
		mat = renderer.material;
	}

	// Update is called once per frame
	void Update()
	{
		Vector2 v = mat.mainTextureOffset;

		// Repeat keeps each offset in 0..1 so the float does not grow and lose precision over a
		// long run; y moves half a tile per second.
		v.x = Mathf.Repeat(v.x + delta.x * Time.deltaTime, 1);
		v.y = Mathf.Repeat(v.y + delta.y * Time.deltaTime, 1);

		mat.mainTextureOffset = v;
	}
}
