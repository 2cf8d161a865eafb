// Replaces NGUI: UIGrid, lays its active children out in cells of a fixed size.
using UnityEngine;
using System.Collections.Generic;

public class UIGrid : MonoBehaviour {
	public enum Arrangement {
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	// Cells per row (or column when vertical); 0 puts every child on one line.
	public int maxPerLine;
	public float cellWidth = 200.0f;
	public float cellHeight = 200.0f;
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

	// Rows go down (negative y) and columns go right, each child keeping its z.
	public void Reposition() {
		List<Transform> list = GetChildList();
		for(int i = 0; i < list.Count; i++) {
			int line = maxPerLine > 0 ? i / maxPerLine : 0;
			int cell = maxPerLine > 0 ? i % maxPerLine : i;
			int col = arrangement == Arrangement.Horizontal ? cell : line;
			int row = arrangement == Arrangement.Horizontal ? line : cell;
			float z = list[i].localPosition.z;
			list[i].localPosition = new Vector3(col * cellWidth, -row * cellHeight, z);
		}
	}
}
