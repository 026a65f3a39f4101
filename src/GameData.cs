/*
 * Stores the player's progress and settings as PlayerPrefs keys through paired static getters and
 * setters, and each getter supplies a default when its key is absent. Booleans are kept as
 * integers, 1 for true and 0 for false, and a getter reads any other stored value as false. Dates
 * are kept as strings and read back through ParseDate, and reading the first-play date also
 * creates it on first use. Other classes share this state only through the key strings, so a
 * renamed key reads as its default.
 */
using UnityEngine;
using System;
using System.Globalization;

// This class stores and retrieves data from the registry using PlayerPrefs
// http://docs.unity3d.com/ScriptReference/PlayerPrefs.html

public static class GameData 
{
	public static void SetCash(int cash)
	{
		PlayerPrefs.SetInt("CASH", cash);
	}

	public static int GetCash()
	{
		return PlayerPrefs.GetInt("CASH", 0);
	}

	public static void SetBestDistance(float distance)
	{
		PlayerPrefs.SetFloat("BESTDISTANCE", distance);
	}

	public static float GetBestDistance()
	{
		return PlayerPrefs.GetFloat("BESTDISTANCE", 0);
	}

	public static void SetBestDistanceToday(float distance)
	{
		PlayerPrefs.SetFloat("BESTDISTANCETODAY", distance);
	}

	public static float GetBestDistanceToday()
	{
		// ScoreManager compares each run's distance against this value, so with the default of 0
		// any positive distance on a first run counts as a new best.
		return PlayerPrefs.GetFloat("BESTDISTANCETODAY", 0);
	}

	public static void SetAdsCooldown(float time)
	{
		// A negative time, such as a countdown that ran past zero, is stored as 0, so the next
		// read shows the cooldown as already over.
		if(time < 0)
		{
			time = 0;
		}

		PlayerPrefs.SetFloat("ADSCOOLDOWN", time);
	}

	public static float GetAdsCooldown()
	{
		// With no saved value the cooldown is 60, and AdsInit subtracts Time.deltaTime from it, so
		// it counts in seconds there.
		return PlayerPrefs.GetFloat("ADSCOOLDOWN", 60);
	}

	public static void ResetAdsCooldown()
	{
		// Writes the same 60 that GetAdsCooldown uses as its default, so a reset and a fresh
		// install wait the same time.
		PlayerPrefs.SetFloat("ADSCOOLDOWN", 60);
	}

	public static bool GetSound()
	{
		int state = PlayerPrefs.GetInt("SOUND", 1);	
		return (state == 1);
	}

	public static void SetSound(bool enabled)
	{
		int state = (enabled ? 1 : 0);
		PlayerPrefs.SetInt("SOUND", state);
	}

	public static float GetSoundVolume()
	{
		return PlayerPrefs.GetFloat("SOUND_VOLUME", 0.5f);
	}

	public static void SetSoundVolume(float volume)
	{
		PlayerPrefs.SetFloat("SOUND_VOLUME", volume);
	}

	public static bool GetMusic()
	{
		int state = PlayerPrefs.GetInt("MUSIC", 1);	
		return (state == 1);
	}

	public static void SetMusic(bool enabled)
	{
		int state = (enabled ? 1 : 0);
		PlayerPrefs.SetInt("MUSIC", state);
	}

	public static float GetMusicVolume()
	{
		return PlayerPrefs.GetFloat("MUSIC_VOLUME", 0.5f);
	}

	public static void SetMusicVolume(float volume)
	{
		PlayerPrefs.SetFloat("MUSIC_VOLUME", volume);
	}

	public static bool GetNotifications()
	{
		int state = PlayerPrefs.GetInt("NOTIFICAITONS_ENABLED", 1);	
		return (state == 1);
	}

	public static void SetNotifications(bool enabled)
	{
		int state = (enabled ? 1 : 0);
		PlayerPrefs.SetInt("NOTIFICAITONS_ENABLED", state);
	}

	public static bool GetGameServicesAuthenticate()
	{
		int state = PlayerPrefs.GetInt("GAMESERVICESAUTHENTICATE", 1);	
		return (state == 1);
	}

	public static void SetGameServicesAuthenticate(bool enabled)
	{
		int state = (enabled ? 1 : 0);
		PlayerPrefs.SetInt("GAMESERVICESAUTHENTICATE", state);
	}

	public static string GetCharacterSelected()
	{
		return PlayerPrefs.GetString("CHARACTERSELECTED", string.Empty);
	}

	public static void SetCharacterSelected(string characterName)
	{
		PlayerPrefs.SetString("CHARACTERSELECTED", characterName);
	}

	public static DateTime GetFirstTimePlayed()
	{
		// A missing or empty string counts as no first play yet, and today is saved so that later
		// reads return that same day.
		if(string.IsNullOrEmpty(PlayerPrefs.GetString("FIRSTTIMEPLAYED", string.Empty)))
		{
			PlayerPrefs.SetString("FIRSTTIMEPLAYED", DateTime.Today.ToString("s"));
		}

		// Dates are written in the sortable format, which is the same in every language, so a
		// language change between runs still reads them; a date saved before in the device's own
		// format is written again in the sortable one.
		DateTime datetime = ParseDate(PlayerPrefs.GetString("FIRSTTIMEPLAYED",  DateTime.Today.ToString("s") ));
		PlayerPrefs.SetString("FIRSTTIMEPLAYED", datetime.ToString("s"));
		return datetime; 
	}

	public static void SetFirstTimePlayed()
	{			
		PlayerPrefs.SetString("FIRSTTIMEPLAYED", DateTime.Today.ToString("s"));
	}

	public static DateTime GetLastTimePlayed()
	{
		// With no saved value the default is one year before today, so a missing record reads as a
		// long gap rather than as today.
		DateTime datetime = ParseDate(PlayerPrefs.GetString("LASTTIMEPLAYED",  (DateTime.Today.AddYears(-1)).ToString("s") ));
		return datetime; 
	}

	public static void SetLastTimePlayed()
	{
		
		// Unlike the first-play date, this keeps the time of day from DateTime.Now, and the "s"
		// format keeps hours, minutes and seconds.
		PlayerPrefs.SetString("LASTTIMEPLAYED", DateTime.Now.ToString("s"));
	}

	// A date in the sortable format; one saved before in the device's own format is read in that format
	private static DateTime ParseDate(string text)
	{
		DateTime datetime;
		if(DateTime.TryParseExact(text, "s", CultureInfo.InvariantCulture, DateTimeStyles.None, out datetime))
		{
			return datetime;
		}
		// DateTime.Parse reads with the current culture and throws FormatException if the text
		// fits neither format.
		return DateTime.Parse(text);
	}

	public static int GetNumPlaysToday()
	{
		return PlayerPrefs.GetInt("NUMPLAYSTODAY", 0);
	}

	public static void SetNumPlaysToday(int numPlays)
	{
		PlayerPrefs.SetInt("NUMPLAYSTODAY", numPlays);
	}

	public static void SetControlType(CarControl.ControlType controlType)
	{
		PlayerPrefs.SetInt("CONTROL_TYPE", (int)controlType);
	}

	public static CarControl.ControlType GetControlType()
	{
		int controlType = PlayerPrefs.GetInt("CONTROL_TYPE", 0);
		// The stored int is cast without a range check: a value matching no ControlType member
		// still casts, and the default 0 gives whichever member has that value.
		return (CarControl.ControlType) controlType;
	}

	public static bool GetLocationUnloked(string locationName)
	{
		// The name is upper-cased invariantly, so "Beach" and "beach" share the key
		// LOCATION_BEACH, and a null name throws.
		int state = PlayerPrefs.GetInt("LOCATION_" + locationName.ToUpperInvariant(), 0);

		return (state == 1);
	}

	public static void SetLocationUnloked(string locationName)
	{		
		// Only ever writes 1, so nothing here clears an unlock once it is set.
		PlayerPrefs.SetInt("LOCATION_" + locationName.ToUpperInvariant(), 1);
	}

	public static bool GetCarUnloked(string carName)
	{
		int state = PlayerPrefs.GetInt("CAR_" + carName.ToUpperInvariant(), 0);

		return (state == 1);
	}

	public static void SetCarUnloked(string carName)
	{		
		PlayerPrefs.SetInt("CAR_" + carName.ToUpperInvariant(), 1);
	}

	public static bool GetShowRateUsDialog()
	{
		int state = PlayerPrefs.GetInt("SHOWRATEUSDIALOG", 1);	
		return (state == 1);
	}

	public static void SetShowRateUsDialog(bool enabled)
	{
		int state = (enabled ? 1 : 0);
		PlayerPrefs.SetInt("SHOWRATEUSDIALOG", state);
	}

	public static bool GetNoAds()
	{
		// Unlike the other flags this defaults to 0, so ads stay on until a purchase is recorded.
		int state = PlayerPrefs.GetInt("PURCHASE_NO_ADS", 0);	
		return (state == 1);
	}

	public static void SetNoAds(bool purchased)
	{
		int state = (purchased ? 1 : 0);
		PlayerPrefs.SetInt("PURCHASE_NO_ADS", state);
	}
}
