/*
 * Keeps one persistent sound player for the game, which loads every clip from the "sound" and
 * "music" resource folders into a table keyed by clip name. Sound effects share a growing pool of
 * audio sources, while music uses one looping source. A music request made while a track is
 * playing is queued, and Update fades the track out, switches tracks and fades back in. The mute
 * flag is stored in PlayerPrefs so it survives restarts.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance to wake; later copies destroy their own object.
	/// </summary>
	private static SoundManager instance;
	public GameObject PoofObject;
	public GameObject BoomObject;
	
	private AudioSource m_musicSource;
	
	private List<AudioSource> m_arrAudioSources;
	
	private Dictionary<string,AudioClip> m_arrClips;
	
	private bool m_bMuted;
	
	/// <summary>
	/// Null means no pending change; an empty string means fade out and then stay silent.
	/// </summary>
	private string m_strWaitingMusic;
	
	private float m_fVolume;
	
	public void Awake()
	{
		if(instance == null)
		{
			instance = this;
			DontDestroyOnLoad(this);
		}
		else Destroy(gameObject);
	}
	public static SoundManager GetInstance()
	{
		return instance;
	}
	
	// Use this for initialization
	void Start ()
	{
		m_arrAudioSources = new List<AudioSource>();
		
		m_musicSource = gameObject.AddComponent<AudioSource>();
		
		m_bMuted = PlayerPrefs.GetInt("MUTED", 0) == 1;
		// Unity clamps volume to 0..1, so 100 acts as full volume.
		m_musicSource.volume= m_bMuted ? 0 : 100; 
		
		m_arrClips = new Dictionary<string, AudioClip>();
		
		AudioClip[] arr = Resources.LoadAll<AudioClip>("sound");
		foreach (AudioClip clip in arr)
		{
			// Add throws if two clips, even across both folders, share a name.
			m_arrClips.Add(clip.name, clip);
		}
		
        arr = Resources.LoadAll<AudioClip>("music");
		foreach (AudioClip clip in arr)
        {
            m_arrClips.Add(clip.name, clip);
		}
	}
	
	public bool IsMuted()
	{
		return m_bMuted;
	}
	
	public void SetMute(bool _muted)
	{
		m_bMuted = _muted;
		PlayerPrefs.SetInt("MUTED", m_bMuted ? 1 : 0);
		m_musicSource.volume= m_bMuted ? 0 : 100;
	}
	
	public void StopSound(string sound)
	{
		foreach (AudioSource source in m_arrAudioSources)
		{
			if (source.isPlaying && source.clip.name == sound)
			{
				source.Stop();
				break;
			}
		}
	}
	
	public void PlayMusic(string music)
	{
		if (m_musicSource.isPlaying)
		{
			// The request only takes effect once Update has faded the current track to zero.
			m_strWaitingMusic = music != null ? music : string.Empty;
			return;
		}
		if (m_arrClips.ContainsKey(music))
		{
			m_musicSource.clip = m_arrClips[music];
			m_musicSource.loop = true;
			m_musicSource.Play();
		}
	}
	
	public void Update()
	{
		if (m_strWaitingMusic != null)
		{
			// At 0.01 per frame a full-volume track takes about 100 frames to fade.
			m_musicSource.volume -= 0.01f;
			if (m_musicSource.volume <= 0)
			{
				m_musicSource.Stop();
				if (!string.IsNullOrEmpty(m_strWaitingMusic))
				{
					PlayMusic(m_strWaitingMusic);
				}
				m_strWaitingMusic = null;
			}
		}
		else if (m_musicSource.volume < 100 && !m_bMuted)
		{
			m_musicSource.volume += 0.01f;
		}
	}
	
	public void PlayRandom(string soundMask)
	{
		int count = 0;
		// Count ends as the highest suffix found from 0 to 9; with "hit0" to "hit2" it is 2, and
		// Range(0, 3) picks 0, 1 or 2.
		for (int x = 0; x < 10; x ++)
		{
			if (m_arrClips.ContainsKey(soundMask + x))
				count = x;
		}
		PlaySound(soundMask + Random.Range(0, count + 1));
	}
	
	public void PlaySound(string sound, bool loop = false)
	{
		if (m_bMuted)
			return;
		AudioSource theSource = null;
		foreach (AudioSource source in m_arrAudioSources)
		{
			if (source == null || source.clip == null)
				continue;
			// A source that last held this clip is preferred; the last such match wins.
			if (source.clip.name == sound)
				theSource = source;
		}
		
		if (theSource == null)
		{
			foreach (AudioSource source in m_arrAudioSources)
			{
				if (!source.isPlaying)
				{
					theSource = source;
					break;
				}
			}			
		}
		
		if (theSource == null)
		{
			theSource = gameObject.AddComponent<AudioSource>();
			m_arrAudioSources.Add(theSource);
		}
		
		AudioClip clip = null;
		if (m_arrClips.ContainsKey(sound))
		{
			clip = m_arrClips[sound];
		}
		
		// A sound that is already playing is not restarted or layered.
		if (clip != null && !theSource.isPlaying)
		{
			theSource.volume = 1;
			theSource.loop = loop;
			theSource.clip = clip;
			theSource.Play();
		}
	}
}
