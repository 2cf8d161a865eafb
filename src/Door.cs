/*
 * Controls a room exit. Awake finds the door_geo mesh, its lock child and the door_trigger child,
 * then hides the mesh and the trigger. Activate shows them and stores the owning Room, and
 * Deactivate can hide them again. RequestOpen, reached from the trigger, either opens the door and
 * notifies the room, spends a key and runs the AnimateUnlock coroutine, or shows the locked-door
 * tutorial.
 */
using UnityEngine;
using System.Collections;

public class Door : MonoBehaviour
{
	public Globals.eDirection exitType;
	
	private Room m_Room;
	private bool m_bOpen;
	private bool m_bLocked;
	private bool m_bTriggerable;
	private Transform m_lock;

	private GameObject doorGeo;
	private Animator doorAnim;
	private GameObject doorTrigger;
	
	public string DoorOpenSound = "Audio/SFXDoorOpen";
	public string DoorCloseSound = "Audio/SFXDoorClose";
	
	void Awake()
	{
		// If either child is missing, Awake returns early and doorGeo stays null; Activate and
		// Deactivate check for that before doing anything.
		if (transform.FindChild("door_geo") == null)
		{
			Debug.LogWarning("A door is missing door_geo mesh");
			return;
		}
		
		if (transform.FindChild("door_trigger") == null)
		{
			Debug.LogWarning("A door is missing door_trigger");
			return;
		}
		
		m_lock = transform.FindChild("door_geo/lock");
		doorGeo = transform.FindChild("door_geo").gameObject;
		doorGeo.SetActive(false);
		doorAnim = doorGeo.GetComponent<Animator>();
		doorTrigger = transform.FindChild("door_trigger").gameObject;
		doorTrigger.SetActive(false);
		m_bOpen = false;
		m_bTriggerable = true;
		// The lock's visibility follows m_bLocked, which is false unless SetLocked has changed it.
		m_lock.gameObject.SetActive(m_bLocked);
	}
	
	public void PlayOpenSound()
	{
		SoundManager.Instance.Play(DoorOpenSound);
	}
	
	public void PlayCloseSound()
	{
		SoundManager.Instance.Play(DoorCloseSound);
	}
	
	public void Activate(Room room)
	{
		// The room is stored before the checks, so DoorTriggered always reports to the room from
		// the latest Activate.
		m_Room = room;
		
		if (doorGeo == null)
		{
			Debug.LogWarning("A door is missing door_geo mesh");
			return;
		}
		
		if (doorGeo == null)
		{
			Debug.LogWarning("A door is missing door_trigger");
			return;
		}
		
		doorGeo.SetActive(true);
		doorTrigger.SetActive(true);
		m_lock.gameObject.SetActive(m_bLocked);
		m_bOpen = false;
	}
	
	public void Deactivate( bool bHideDoors )
	{
		if (doorGeo == null)
		{
			Debug.LogWarning("A door is missing door_geo mesh");
			return;
		}
		
		if (doorTrigger == null)
		{
			Debug.LogWarning("A door is missing door_trigger");
			return;
		}
		
		if( bHideDoors )
		{
			doorGeo.gameObject.SetActive( false );
			doorTrigger.gameObject.SetActive( false );
		}
		m_bOpen = false;
	}

	public void SetTriggerable(bool triggerable)
	{
		m_bTriggerable = triggerable;
	}

	public bool IsTriggerable()
	{
		return m_bTriggerable;
	}
	
	public void SetLocked(bool locked)
	{
		m_bLocked = locked;
		m_lock.gameObject.SetActive(locked);
	}
	
	public bool IsLocked()
	{
		return m_bLocked;
	}
	
	public bool IsOpen()
	{
		return m_bOpen;
	}
	
	public void RequestOpen()
	{
		// Branch order: a triggerable, unlocked door opens at once; a locked door is unlocked with
		// a key if the inventory has one, and otherwise only the tutorial prompt appears. A door
		// that is not triggerable does nothing.
		if (m_bTriggerable && !m_bLocked)
		{
			doorAnim.SetTrigger(Animator.StringToHash("Open"));
			m_Room.DoorTriggered(this);
			m_bOpen = true;
		}
		else if (m_bTriggerable && m_bLocked && Inventory.Instance.HasItem(Inventory.eInvItem.INV_KEY))
		{
			Inventory.Instance.RemoveItem(Inventory.eInvItem.INV_KEY);
			GameManager.Instance.GetMap().DoorUnlocked();
			// Input stays off for the whole unlock sequence; AnimateUnlock turns it back on after
			// 0.4 + 1.1 + 2.0 = 3.5 seconds.
			PlayerInput.Instance.Disable();
			
			// The coroutine is started by name, so this string must match the method name.
			StartCoroutine("AnimateUnlock");
		}
		else if (m_bTriggerable && m_bLocked)
		{
			TutorialManager.Instance.AddTutorial(TutorialManager.eTut.DOORLOCK);
		}
	}
	
	IEnumerator AnimateUnlock()
	{
		Transform lockAnim = transform.Find("door_geo/lock");
		lockAnim.GetComponent<Animator>().SetBool("open", true);
		
		yield return new WaitForSeconds(0.4f);
		
		SoundManager.Instance.Play("Audio/sfxLock");
		
		yield return new WaitForSeconds(1.1f);	
		
		doorAnim.SetTrigger(Animator.StringToHash("Open"));
		// Clearing the lock here also hides the lock object before the room is told that the door
		// opened.
		SetLocked(false);
		m_Room.DoorTriggered(this);
		m_bOpen = true;
	
		yield return new WaitForSeconds(2.0f);
		PlayerInput.Instance.Enable();
	}
	
	public void RequestClose()
	{
		doorAnim.SetTrigger(Animator.StringToHash("Close"));
		m_bOpen = false;
	}
}
