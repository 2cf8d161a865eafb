using UnityEngine;

/// <summary>
/// One cell of the map: its grid position and depth on the path, its role, its exits, what the
/// player has seen and done there, and the root of its loaded room scene.
/// </summary>
public struct roomStruct
{
	public int x;
	public int y;
	public int depth;
	public bool bValid;
	public bool bStart;
	public bool bEnd;
	public bool bKey;
	public bool bDeadEnd;
	public bool bNorthExit;
	public bool bSouthExit;
	public bool bEastExit;
	public bool bWestExit;
	public Globals.eDirection lockedExit;
	public bool bCurrent;
	public bool bDiscovered;
	public bool bCompleted;
	public GameObject sceneRoot;
}
