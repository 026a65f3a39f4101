/*
 * Settings screen that swaps between the main UI canvas and the settings canvas and keeps sound,
 * music, control type and sign-in state in step with GameData. Start loads saved values into the
 * widgets and, when the audio managers exist, applies mute and volume to them; each widget handler
 * then saves its value and applies it at once. ExecuteInEditMode makes Awake and Start also run in
 * the editor.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class Settings : MonoBehaviour 
{
	public static Settings instance;

	public GameObject uiCanvas;
	public GameObject settingsCanvas;

	private bool soundEnabled;
	private float soundVolume;

	public Toggle toogleSound;
	public Slider sliderSound;

	private bool musicEnabled;
	private float musicVolume;

	public Toggle toogleMusic;
	public Slider sliderMusic;

	private CarControl.ControlType controlType;
	public Text labelControl;

	public Text txtGoogleSignIn;
	private string textSignIn = "SIGN-IN";
	private string textSignOut = "SIGN-OUT";

	public GameObject btnSignIn;

	public GameObject objInApps;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		// Start always opens on the main UI with settings hidden, and the sign-in label reflects
		// the current authentication state.
		uiCanvas.SetActive (true);
		settingsCanvas.SetActive (false);

		// SOUND
		soundEnabled = GameData.GetSound();
		toogleSound.isOn = soundEnabled;

		soundVolume = GameData.GetSoundVolume ();
		sliderSound.value = soundVolume;

		// Here the audio managers may be absent; the toggle and slider handlers below require them
		// to exist.
		if (SoundManager.instance != null) 
		{
			SoundManager.instance.soundEnabled = soundEnabled;
			SoundManager.instance.audioSource.mute = !soundEnabled;
			SoundManager.instance.audioSource.volume = soundVolume;
		}

		// MUSIC
		musicEnabled = GameData.GetMusic();
		toogleMusic.isOn = musicEnabled;

		musicVolume = GameData.GetMusicVolume ();
		sliderMusic.value = musicVolume;

		if (MusicSoundManager.instance != null) 
		{
			MusicSoundManager.instance.musicEnabled = musicEnabled;
			MusicSoundManager.instance.audioSource.mute = !musicEnabled;
			MusicSoundManager.instance.audioSource.volume = musicVolume;
		}

		// CONTROL TYPE
		controlType = GameData.GetControlType();
		labelControl.text = controlType.ToString();

		btnSignIn.SetActive (true);
		SetGoogleAuthenticatedStatus ();

		objInApps.SetActive (false);
	}

	public void ButtonCloseClick()
	{
		SoundManager.instance.PlayClipButton ();

		uiCanvas.SetActive (true);
		settingsCanvas.SetActive (false);
	}

	public void ButtonSettingsClick()
	{
		SoundManager.instance.PlayClipButton ();

		settingsCanvas.SetActive (true);
		uiCanvas.SetActive (false);

		SetGoogleAuthenticatedStatus ();

	}

	public void ButtonSignInClick()
	{
		// Signing in or out does not refresh the button label here; SetGoogleAuthenticatedStatus
		// updates it when the settings canvas is opened.
		if (Social.localUser.authenticated) 
		{
			GameServicesManager.SignOut ();
		} 
		else 
		{
			GameServicesManager.SignIn ();
		}
	}

	public void ButtonLeaderboardClick()
	{
		GameServicesManager.ShowLeaderboardUI ();
	}

	public void ButtonAchievementsClick()
	{
		GameServicesManager.ShowAchievementsUI ();
	}

	public void SetSoundStatus()
	{
		if (toogleSound.isOn) 
		{
			soundEnabled = true;

		} 
		else 
		{
			soundEnabled = false;
		}

		// Both the manager's flag and its AudioSource mute are set, so muting takes effect
		// immediately.
		GameData.SetSound (soundEnabled);
		SoundManager.instance.soundEnabled = soundEnabled;
		SoundManager.instance.audioSource.mute = !soundEnabled;
	}

	public void SetSoundVolume()
	{
		// The slider value goes straight to AudioSource.volume, which uses a 0 to 1 range.
		soundVolume = sliderSound.value;
		GameData.SetSoundVolume (soundVolume);
		SoundManager.instance.audioSource.volume = soundVolume;
	}

	public void SetMusicStatus()
	{
		if (toogleMusic.isOn) 
		{
			musicEnabled = true;

		} 
		else 
		{
			musicEnabled = false;
		}

		GameData.SetMusic (musicEnabled);
		MusicSoundManager.instance.musicEnabled = musicEnabled;
		MusicSoundManager.instance.audioSource.mute = !musicEnabled;
	}

	public void SetMusicVolume()
	{
		musicVolume = sliderMusic.value;
		GameData.SetMusicVolume (musicVolume);
		MusicSoundManager.instance.audioSource.volume = musicVolume;
	}

	public void SetGoogleAuthenticatedStatus()
	{
		if (Social.localUser.authenticated) 
		{
			txtGoogleSignIn.text = textSignOut;
		} 
		else 
		{
			txtGoogleSignIn.text = textSignIn;
		}
	}

	public void SetControlType()
	{
		// Flips between Tilt and Touch; any other control type is saved and shown unchanged.
		if (controlType == CarControl.ControlType.Tilt) 
		{
			controlType = CarControl.ControlType.Touch;
		} 
		else if (controlType == CarControl.ControlType.Touch)
		{
			controlType = CarControl.ControlType.Tilt;
		}
		GameData.SetControlType (controlType);
		labelControl.text = controlType.ToString();
	}
}
