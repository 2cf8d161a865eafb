using UnityEngine;

/// <summary>
/// A component with no behaviour; it only marks its object.
/// </summary>
public class Medal : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
