using UnityEngine;

/// <summary>
/// Steam hiss of a pipe valve. The room enables it while the room is active, and the hiss loops
/// through the sound manager for as long as it stays enabled.
/// </summary>
public class SewersPipeSteam : MonoBehaviour
{
	public string steamSound = "Audio/sfxPipeSteam";
	
	void OnEnable()
	{
		NUSingletonMonoBehaviour<SoundManager>.Instance.StartLoop(steamSound);
	}
	
	void OnDisable()
	{
		// Skipped when the sound manager is already gone, as on teardown.
		if(!SoundManager.isInstanceNull)
		{
			SoundManager.Instance.StopLoop(steamSound);
		}
	}
}
