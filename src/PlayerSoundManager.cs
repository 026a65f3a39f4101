using UnityEngine;

// This class is used to play car sounds. Only one instance is available at any time.
// http://docs.unity3d.com/ScriptReference/AudioSource.html

public class PlayerSoundManager : MonoBehaviour 
{
	public static PlayerSoundManager instance;
	[HideInInspector]
	public AudioSource audioSource;

	private bool soundEnabled;
	private float lowSoundPitch;
	private float normalSoundPitch;
	private float highSoundPitch;

	void Awake ()
	{
		// Each new instance replaces the static reference; there is no duplicate check here.
		instance = this;
		audioSource = gameObject.GetComponent<AudioSource>();
	}

	void Start ()
	{
		// Get values from GameData
		soundEnabled = GameData.GetSound();
		float soundVolume = GameData.GetSoundVolume();
		
		// Set audio source values
		audioSource.volume = soundVolume;

		if(!soundEnabled)
		{
			audioSource.mute = true;
		}
		
		// Get Pitches
		lowSoundPitch = audioSource.pitch - 0.3f;
		normalSoundPitch = audioSource.pitch;
		highSoundPitch = audioSource.pitch + 0.3f;
		
		// The engine starts at the low pitch before any speed change is reported.
		UpdatePitchToLow();
		Play ();
	}

	public void Play ()
	{
		audioSource.Play ();
	}

	public void Pause ()
	{
		audioSource.Pause ();
	}
	
	public void UpdatePitchToLow ()
	{
		audioSource.pitch = lowSoundPitch;
	}

	public void UpdatePitchToNormal ()
	{
		audioSource.pitch = normalSoundPitch;
	}

	public void UpdatePitchToFast ()
	{
		audioSource.pitch = highSoundPitch;
	}
}
