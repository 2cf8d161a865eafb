/*
 * Scrolls the material's texture along y at 10 units per second, wrapping the offset back below 1.
 */
using UnityEngine;

public class VectorSegment : FadeObjBase
{
	Vector2 offset = Vector2.zero;
	Vector2 offsetSpeed = new Vector2(0.0f, 10.0f);

	void Update()
	{
		offset = offset + (Time.deltaTime * offsetSpeed);

		renderer.material.mainTextureOffset = offset;

		if(offset.y > 1.0f)
		{
			offset = new Vector2(0.0f, offset.y - 1.0f);
		}
	}
}
