// Replaces NGUI: UIGrid, lays its active children out in cells of a fixed size.
using UnityEngine;
using System.Collections.Generic;

public class UIGrid : MonoBehaviour {
	public float cellWidth = 200.0f;
	public bool repositionNow;

	void Update() {
		if(repositionNow) {
			repositionNow = false;
			Reposition();
		}
	}

	public List<Transform> GetChildList() {
		List<Transform> list = new List<Transform>();
		for(int i = 0; i < transform.childCount; i++) {
			Transform child = transform.GetChild(i);
			if(child.gameObject.activeSelf)
				list.Add(child);
		}
		return list;
	}

	// One row going right, each child keeping its y and z.
	public void Reposition() {
		List<Transform> list = GetChildList();
		for(int i = 0; i < list.Count; i++) {
			Vector3 position = list[i].localPosition;
			list[i].localPosition = new Vector3(i * cellWidth, position.y, position.z);
		}
	}
}
