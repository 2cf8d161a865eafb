using UnityEngine;

/// <summary>
/// Forwards drag events from another object, such as a child hit area, to a page so that object can
/// drive the flip too.
/// </summary>
public class DragPageHelper : MonoBehaviour {

	public DragPage	page;
	
	// Use this for initialization
	void Start () 
	{
		UIEventListener.Get(gameObject).onDrag += page.OnDragNGUI;
		UIEventListener.Get(gameObject).onDragEnd += page.OnDragEndNGUI;
		UIEventListener.Get(gameObject).onDragStart += page.OnDragStartNGUI;
	}
}
