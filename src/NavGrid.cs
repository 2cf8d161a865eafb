/*
 * Marks a navigation cell; Navigation's Awake blocks cells whose disable is set.
 */
using UnityEngine;

public class NavGrid : MonoBehaviour {

	public	bool	disable = false;
	
}
