using UnityEngine;

// This class plays sounds. Only one instance available.
public class SoundManager : MonoBehaviour 
{
	/// <summary>
	/// One persistent instance across scenes; later copies destroy themselves in Awake.
	/// </summary>
	public static SoundManager instance;
	// Public references to sounds
	public AudioClip clipButton;
	public AudioClip clipCrash;
	
	public bool soundEnabled;
	[HideInInspector]
	public AudioSource audioSource;


	void Awake ()
	{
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

	void Start()
	{
		// Get volume from GameData
		soundEnabled = GameData.GetSound();
		float soundVolume = GameData.GetSoundVolume();

		// Set audio source values
		audioSource.volume = soundVolume;
	}

	// Play button sound
	public void PlayClipButton ()
	{
		PlayClip(clipButton);
	}

	// Play crash sound
	public void PlayClipCrash ()
	{
		PlayClip(clipCrash);
	}

	private void PlayClip(AudioClip clip)
	{
		if(soundEnabled && clip != null)
		{
			// Use PlayClipAtPoint requires to set volume each time
			AudioSource.PlayClipAtPoint(clip, Camera.main.transform.position, audioSource.volume);	
		}	
	}
}
