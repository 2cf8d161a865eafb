using UnityEngine;

/// <summary>
/// Holds spawn points and character references for the menu scene; it has no behaviour of its own.
/// </summary>
public class MainMenuEnvironment : MonoBehaviour {
	
	/// <summary>
	/// The spawn locations and their components
	/// </summary>
	public GameObject[] spawnLocations;
	public GameObject[] flatCharacters;
	
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
