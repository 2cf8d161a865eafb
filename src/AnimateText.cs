using UnityEngine;

/// <summary>
/// Cycles the trailing dots from one up to four and back down, one step per delay interval.
/// </summary>
public class AnimateText : MonoBehaviour {
	private UILabel label;
	private int ctr;
    public string prefix = "Loading ";
    public float delay = 0.5f;
    private int dir = 1;
	// Use this for initialization
	void OnEnable ()
    {
		label = GetComponent<UILabel>();
		// The delay is read only here, so changing it while enabled has no effect.
		InvokeRepeating("UpdateText",0.0f,delay);
	}
	
    void UpdateText() 
    {
		string newText = prefix;
		ctr += dir;
		// Bounces: after 4 comes 3, after 1 comes 2, so counts run 1,2,3,4,3,2,1,2...
		if(ctr > 4 || ctr < 1)
		{
			dir = -dir;
			ctr += dir;
		}
		for(int i = 0; i < ctr; ++i)
		{
			newText += ".";
		}
		label.text = newText;
	}
	
	void OnDisable()
	{
		CancelInvoke("UpdateText");
	}
}
