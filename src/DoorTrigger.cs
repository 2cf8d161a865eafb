/*
 * Trigger on a door's child: when an object with a PlayerPawn enters and the parent Door is not
 * already open, it asks that Door to open.
 */
using UnityEngine;

public class DoorTrigger : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		if (other.GetComponent<PlayerPawn>() == null)
			return;
		
		Door parent = gameObject.transform.parent.gameObject.GetComponent<Door>();
		if (parent.IsOpen())
		{
			return;
		}
		
		if (other.GetComponent<PlayerPawn>() != null)
		{
			parent.RequestOpen();
		}
	}
}
