/*
 * Plays one-shot clips over a fixed pool of ten AudioSource components made in Awake, and runs
 * looping clips on extra sources that are added per path and destroyed when stopped. Clips are
 * loaded from Resources by path each time one starts. A shared pause flag drops new one-shots,
 * stops playing ones and mutes loops until unpaused.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : NUSingletonMonoBehaviour<SoundManager>
{
	private const int NUM_CHANNELS = 10;
	private const int DEFAULT_PRIORITY = 50;
	private const float DEFAULT_PITCH = 1.0f;
	
	struct soundInfo
	{
		public AudioSource source;
		public float startTime;
		public int priority;
		public string path;
	}
	
	struct loopInfo
	{
		public AudioSource source;
		public string path;
	}
	
	private List< soundInfo > m_channels;
	private List< loopInfo > m_loopChannels;
	private bool m_bPaused;
	
	public override void Awake()
	{
		m_channels = new List < soundInfo >();
		m_loopChannels = new List < loopInfo >();
		for ( int i = 0; i < NUM_CHANNELS; ++i )
		{
			soundInfo info;
			info.source = gameObject.AddComponent<AudioSource>();
			info.startTime = 0.0f;
			info.priority = DEFAULT_PRIORITY;
			info.path = string.Empty;
			m_channels.Add( info );
		}
		
		base.Awake();
	}
	
	public void StartLoop( string soundPath )
	{
		// A path that is already looping is ignored, so repeated calls neither restart nor stack
		// the clip.
		foreach ( loopInfo li in m_loopChannels )
		{
			if ( li.path == soundPath )
			{
				return;
			}
		}
		
		loopInfo newLoop;
		newLoop.source = gameObject.AddComponent<AudioSource>();
		newLoop.path = soundPath;
		
		newLoop.source.loop = true;
		newLoop.source.clip = Resources.Load( soundPath ) as AudioClip;
		// Loops started while paused still play, but silently; Pause(false) later raises them to
		// full volume.
		if ( m_bPaused )
		{
			newLoop.source.volume = 0.0f;
		}
		newLoop.source.Play();
		
		m_loopChannels.Add( newLoop );
	}
	
	public void SetLoopPitch( string soundPath, float pitch )
	{
		foreach ( loopInfo li in m_loopChannels )
		{
			if ( li.path == soundPath )
			{
				li.source.pitch = pitch;
				break;
			}
		}

	}
	
	public void StopLoop( string soundPath )
	{
		foreach ( loopInfo li in m_loopChannels )
		{
			if ( li.path == soundPath )
			{
				li.source.Stop();
				Destroy( li.source );
				// Break right after Remove, since continuing the foreach over the changed list
				// would throw.
				m_loopChannels.Remove( li );
				break;
			}
		}
	}
	
	public void StopAllLooping()
	{
		while ( m_loopChannels.Count > 0 )
		{
			m_loopChannels[0].source.Stop();
			Destroy( m_loopChannels[0].source );
			m_loopChannels.RemoveAt( 0 );
		}
	}
	
	public void Play( string soundPath )
	{
		Play( soundPath, DEFAULT_PITCH, DEFAULT_PRIORITY );
	}
	
	public void Play( string soundPath, float pitch )
	{
		Play( soundPath, pitch, DEFAULT_PRIORITY );
	}
	
	public void Play( string soundpath, float pitch, int priority )
	{
		if ( m_bPaused )
		{
			return;
		}
		
		int useableChannel = -1;
		// Holds the index of the oldest playing channel whose priority is at least the new
		// sound's; when none qualifies the sound is not played.
		int oldestChannel = -1;
		float lowestTime = -1.0f;
		
		int idx = 0;
		foreach ( soundInfo si in m_channels )
		{
			if ( !si.source.isPlaying )
			{
				useableChannel = idx;
				break;
			}
			else
			{
				// Channels that fail the priority test never set lowestTime, so a later playing
				// channel can still become the first candidate. Example: with every channel busy
				// at priority 50, a new sound at priority 60 finds no candidate and is dropped.
				if ( ( si.startTime < lowestTime ) || ( lowestTime == -1.0f ) )
				{
					if ( si.priority >= priority )
					{
						oldestChannel = idx;
						lowestTime = si.startTime;
					}
				}
				
			}

			idx++;
		}
		
		if ( useableChannel == -1 && oldestChannel >= 0 )
		{
			useableChannel = oldestChannel;
		}
		
		soundInfo newInfo = new soundInfo();
		if ( useableChannel >= 0 )
		{
			m_channels[ useableChannel ].source.Stop();
			newInfo.source = m_channels[ useableChannel ].source;
			newInfo.source.clip = Resources.Load( soundpath ) as AudioClip;
			newInfo.source.pitch = pitch;
			newInfo.priority = priority;
			newInfo.startTime = Time.time;
			newInfo.path = soundpath;
			// soundInfo is a struct, so the whole list slot is overwritten; the fields of a List
			// element cannot be changed in place.
			m_channels[ useableChannel ] = newInfo;
			m_channels[ useableChannel ].source.Play();
		}
	}
	
	/// <summary>
	/// Stops only the first channel holding this path, and the path stays recorded, so later calls
	/// still match it.
	/// </summary>
	public void Stop( string soundPath )
	{
		foreach ( soundInfo si in m_channels )
		{
			if ( si.path == soundPath )
			{
				si.source.Stop();
				break;
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	/// <summary>
	/// Stopped one-shots are not resumed on unpause, and loops go back to volume 1.0 rather than to
	/// any earlier value.
	/// </summary>
	public void Pause( bool pause )
	{
		m_bPaused = pause;
		foreach ( soundInfo si in m_channels )
		{
			if (pause)
			{
				si.source.Stop();
			}
		}
		
		foreach ( loopInfo li in m_loopChannels )
		{
			if ( pause )
			{
				li.source.volume = 0.0f;
			}
			else
			{
				li.source.volume = 1.0f;
			}
		}
	}
}
