using UnityEngine;

// This class is used to play music. Only one instance is available at any time.
// http://docs.unity3d.com/ScriptReference/AudioSource.html

public class MusicSoundManager : MonoBehaviour 
{
	public static MusicSoundManager instance;
	public bool musicEnabled;
	[HideInInspector]
	public AudioSource audioSource;


	void Awake ()
	{
		// A second copy from a reloaded scene destroys itself so the music keeps playing without
		// restarting.
		if (instance != null && instance != this)
		{
			Destroy (gameObject);
		} else 
		{		
			instance = this;
			DontDestroyOnLoad(gameObject);
			audioSource = gameObject.GetComponent<AudioSource>();
		}
	}

	void Start ()
	{
		// Get values from GameData
		musicEnabled = GameData.GetMusic();
		float musicVolume = GameData.GetMusicVolume();
		
		// Set audio source values
		audioSource.volume = musicVolume;

		// Muting instead of skipping Play keeps the track running, so unmuting later resumes
		// mid-track.
		if(!musicEnabled)
		{
			audioSource.mute = true;
		}

		// Start play music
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
}
