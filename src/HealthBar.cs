/*
 * Widens a right-edge marker to match the hearts grid whenever Hearts reports a change in max
 * hearts. Registering in Start triggers one tween at once. Each change eases the width over about
 * 0.2 seconds, from its current value to 115 plus one cell width for each heart after the first.
 * For example, 3 hearts with a 40 px cell give 115 + 2 × 40 = 195.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HealthBar : MonoBehaviour {
	private const int initalOffset = 115;
	public UIGrid grid;
	public UIWidget rightMarker;
	private AnimationCurve curve;
  
	void Start()
	{
		curve = AnimationCurve.EaseInOut(0,0,1,1);
		rightMarker.width = initalOffset;
		Hearts healthController = grid.gameObject.GetComponent<Hearts>();
		healthController.AddOnMaxHeartsChanged(OnChanged);
	}
	
	public void OnChanged(Hearts heart)
	{
		StartCoroutine(ChangeWidth());	
	}
	
	IEnumerator ChangeWidth()
	{
		int startWidth = rightMarker.width;
		int offset = (grid.transform.childCount - 1) * (int)grid.cellWidth;
		int endWidth = initalOffset + offset;
		
		float percent = 0; 
		while(percent < 1)
		{
			percent += Time.deltaTime * 5f;
			rightMarker.width = Mathf.RoundToInt(Mathf.Lerp(startWidth, endWidth, curve.Evaluate(percent)));
			yield return null;
		}
		
	}
}
