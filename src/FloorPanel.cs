/*
 * A floor tile that can rattle as a warning and then drop. Awake disables the child BoxCollider;
 * Drop marks the panel dropped, plays a slowed FloorFall clip and enables that collider. Rattle
 * can spawn a steam particle child at steamOffset and plays a slowed FloorRattle clip. Drop and
 * RoomComplete both destroy that steam. The usedNavIndices list is public and is not read here.
 */
using UnityEngine;
using System.Collections.Generic;

public class FloorPanel : MonoBehaviour {

	public List<int> usedNavIndices;
	
	bool m_bIsDropped;
	
	public ParticleSystem steamEmitter;
	public Vector3 steamOffset;
	
	ParticleSystem steamInstance;

	void Awake () {
		BoxCollider col = GetComponentInChildren<BoxCollider>();
		col.enabled = false;
	}
	
	public void Drop() {
		m_bIsDropped = true;
		SoundManager.Instance.Play("Audio/sfxFloorDrop");
		// The named state is found by iterating the Animation's states; its speed of 0.025 makes
		// the clip run at one fortieth of normal speed.
		foreach (AnimationState state in GetComponentInChildren<Animation>()) {
			if( state.name == "FloorFall" ) {
				state.speed = 0.025f;
			}
		}
		GetComponentInChildren<Animation>().Play("FloorFall");
		GetComponentInChildren<BoxCollider>().enabled = true;
		
		if( steamInstance != null ) {
			steamInstance.Stop();
			Destroy (steamInstance.gameObject);
		}
		
	}
	
	// A cleared room removes the steam of a panel that rattled but never dropped.
	public void RoomComplete() {
		if( steamInstance != null ) {
			Destroy (steamInstance.gameObject);
		}
	}

	public void Rattle() {
		if( steamEmitter != null ) {
			// Any earlier steam is destroyed first, so repeated rattles leave at most one
			// instance.
			if( steamInstance != null ) {
				Destroy (steamInstance.gameObject);
			}
			steamInstance = (ParticleSystem)Instantiate(steamEmitter);
			steamInstance.transform.position = transform.position + steamOffset;
			steamInstance.transform.parent = transform;
			steamInstance.Play();
		}
		
		SoundManager.Instance.Play("Audio/sfxFloorRattle");
		foreach (AnimationState state in GetComponentInChildren<Animation>()) {
			if( state.name == "FloorRattle" ) {
				state.speed = 0.08f;
			}
		}
		GetComponentInChildren<Animation>().Play("FloorRattle");
	}
	
	public bool IsDropped() {
		return m_bIsDropped;
	}
}
