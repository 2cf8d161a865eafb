/*
 * Component whose Start and OnDestroy are empty, so it adds no behaviour.
 */
using UnityEngine;

public class Conspiratorium : MonoBehaviour {

	void Start () {
	
	}
	
	void OnDestroy()
	{
	}
}
