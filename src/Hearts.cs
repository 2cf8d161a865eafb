/*
 * Draws the player's health as a row of heart sprites, one heart per point of max health, each
 * split into pieces by the sprite list. Setting maxHealth creates or destroys hearts, repositions
 * the grid and notifies listeners. Setting health animates sprites one piece at a time through
 * FillHearts; a change that arrives mid-animation cancels it and repaints at once. Pulse sends a
 * swell along the row.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Signature for listeners of the heart count; they read what they need from the Hearts given.
/// </summary>
public delegate void OnMaxHeartsChanged(Hearts hearts);

/// <summary>
/// Represents hearts for the players max health. 
/// </summary>
public class Hearts : MonoBehaviour {
	public string[] heartSprites; //0 being empty, any mid value hear is partial and the last is whole
	public GameObject heartPrefab;
	public UILabel debugLabel;
	float healthMax;
	float healthValue;
	/// <summary>
	/// This stays 1 until Start sets it to the sprite count minus one. With 5 sprites (empty, three
	/// partial, full), each heart shows quarters.
	/// </summary>
	float heartPieces = 1;
	bool animating;
	/// <summary>
	/// Counts FillHearts runs. Each run keeps its own number, and only the latest run may continue.
	/// </summary>
	int fills;
	
	OnMaxHeartsChanged onMaxChanged;
	List<GameObject> childHearts = new List<GameObject>();
	
	/// <summary>
	/// The value is clamped to 0..maxHealth, so raise maxHealth before raising health past it.
	/// </summary>
	public float health {
		get {return healthValue;}
		set {
			value = Mathf.Clamp(value, 0, healthMax);
			HeartChange(value);
		}
	}
	public float maxHealth {
		get {return healthMax;}
		set {
			value = Mathf.Clamp(value, 0, 100);
			MaxHeartChange(value);
		}
	}
	
	public void AddOnMaxHeartsChanged(OnMaxHeartsChanged callback)
	{
		callback(this);
		onMaxChanged += callback;
	}
	
	void Start()
	{
		heartPieces = heartSprites.Length > 0 ? heartSprites.Length - 1 : 0;
	}
	
	void HeartChange(float newValue) {
		if(healthValue == newValue) {
			return;
		}
		float oldValue = healthValue;
		healthValue = newValue;
		if(debugLabel != null)
		{
			debugLabel.text = healthValue.ToString("0.00") + " / " + healthMax.ToString("0.00");
		}
		// A change during a fill clears the flag, which stops the running fill, and repaints
		// straight to the final look. The next change then animates again.
		if(animating) {
			animating = false;
			RepaintHearts();
		} else {
			StartCoroutine(FillHearts(oldValue, newValue));
		}
	}
	
	void MaxHeartChange(float newValue) {
		if(newValue > healthMax) {//health increased
			// Hearts are named by index with two digits so the decrease branch can find them by
			// name; for example, the fourth heart is "heart 03".
			for(int i = (int)healthMax; i < (int)newValue; i++)
			{
				GameObject go = Instantiate(heartPrefab) as GameObject;
				go.transform.parent = transform;
				go.transform.localPosition = Vector3.zero;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localScale = Vector3.one;
				go.name = "heart " + i.ToString("00");
				childHearts.Insert(i, go);
			}
			healthMax = newValue;
			
		} else if(newValue < healthMax) {//health decreased
			// Removes hearts from the highest index down. Going from 5 to 3 removes "heart 04" and
			// then "heart 03".
			for(int i = (int)healthMax; i > (int)newValue; i--)
			{
				string name = "heart " + (i-1).ToString("00");
				Transform heart = transform.FindChild(name);
				childHearts.Remove(heart.gameObject);
				DestroyImmediate(heart.gameObject);
			}
			healthMax = newValue;
			// Health is clamped to the new max, but the sprites are not repainted here.
			healthValue = Mathf.Clamp(healthValue,0, healthMax);
		}
        UIGrid grid = GetComponent<UIGrid>();
        grid.Reposition();
		
		if(debugLabel != null)
		{
			debugLabel.text =	healthValue.ToString("0.00") + " / " + healthMax.ToString("0.00");
		}
		onMaxChanged(this);
	}
	
	/// <summary>
	/// Hearts below floor(health) are full, hearts at or above ceil(health) are empty, and the one
	/// in between gets a partial sprite. With health 2.5 and 4 pieces, heart 2 uses index (int)(0.5
	/// × 4) = 2.
	/// </summary>
	void RepaintHearts()
	{
		for(int i = 0; i < (int)healthMax;i++)
		{
			UISprite heart = childHearts[i].GetComponent<UISprite>();
			if(i < Mathf.Floor(health))
			{
				heart.spriteName = heartSprites[heartSprites.Length-1];
			}
			else if(i >= Mathf.Ceil(health))
			{
				heart.spriteName = heartSprites[0];
			}
			else
			{	
				float fraction = health - i;
				int heartIndex = (int)(fraction * heartPieces);
				heart.spriteName = heartSprites[heartIndex];
			}
		}
	}
	
	IEnumerator FillHearts(float from, float to) {
		animating = true;
		// A fill that a later one has replaced stops and leaves the flag to it.
		int fill = ++fills;
		// Steps in piece-sized increments, 50 ms apart. Draining from 3 to 2 with 4 pieces visits
		// 2.75, 2.5, 2.25 and 2.0, setting heart 2 to sprite indexes 3, 2, 1 and 0.
		float step = 1f/heartPieces;
		if(from - step >= to) {
			float i = from - step;
			while(i >= to) {
				if(!animating || fill != fills) break;
				
				int heartNum = Mathf.FloorToInt(i);
				float fract = i - heartNum;
				int heartIndex = (int)(fract * heartPieces);
				if(heartNum < 0 || heartNum > childHearts.Count-1)
				{
					Debug.LogWarning("Invalid heart num " + heartNum);
				}
				if(heartNum < childHearts.Count)
				{
					UISprite sprite = childHearts[heartNum].GetComponent<UISprite>();
					sprite.spriteName = heartSprites[heartIndex];
				}
				yield return new WaitForSeconds(0.05f);
				i-=step;
			}
		} else {
			// Filling starts at the old value and adds one to the index. Going from 2 to 3 with 4
			// pieces sets heart 2 to indexes 1, 2, 3 and 4 (full).
			float i = from;
			while(i < to) {
				if(!animating || fill != fills) break;
				
				int heartNum = Mathf.FloorToInt(i);
				float fract = i - heartNum;
				int heartIndex = (int)(fract * heartPieces + 1);
				
				UISprite sprite = childHearts[heartNum].GetComponent<UISprite>();
				sprite.spriteName = heartSprites[heartIndex];
				
				yield return new WaitForSeconds(0.05f);
				i+= step;
			}
			
		}
		yield return null;
		if(fill == fills)
			animating = false;
	}
	
	public void Pulse()
	{
		// Started by name, so that stopping by name ends an earlier pulse.
		StopCoroutine("ScaleHeartContainers");
		StartCoroutine("ScaleHeartContainers");
	}

	/// <summary>
	/// Grows the current heart by 10 per second up to 1.5 while every other heart shrinks back
	/// toward 1. When the current heart reaches 1.5, the swell moves to the next heart. The loop
	/// ends once it has passed the last heart and the last heart is back at scale 1.
	/// </summary>
	IEnumerator ScaleHeartContainers()
	{
		int heartNum = 0;
		float maxScale = 1.5f;
		float speed = 10;
		float[] scale = new float[Mathf.CeilToInt(healthMax)];
		for(int k = 0; k < Mathf.CeilToInt(healthMax); k++)
		{
			scale[k] = 1;	
		}
		bool done = false;
		while(!done)
		{
			if(heartNum < healthMax)
			{
				scale[heartNum] = Mathf.Clamp(scale[heartNum] + Time.deltaTime * speed, 0, maxScale);
			}
			for(int i = 0; i < healthMax; i++)
			{
				if(i != heartNum)
				{
					scale[i] = Mathf.Max(scale[i] - Time.deltaTime * speed, 1f);
				}
				else if(scale[heartNum] == maxScale)
				{
					heartNum++;
				}
				childHearts[i].transform.localScale = new Vector3(scale[i], scale[i], scale[i]);
			}
			yield return null;
			if(heartNum >= healthMax && scale[Mathf.CeilToInt(healthMax-1)] == 1)
			{
				done = true;
			}
		}
	}
}
