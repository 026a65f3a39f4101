using UnityEngine;
using System;

// This is a singleton which counts the plays of today and the days since the first time played
public class NumPlaysData : MonoBehaviour 
{
	public static NumPlaysData instance;

	public int numPlays;
	public int numDays;

	void Awake()
	{
		// Only the first instance stays across scenes; duplicates are destroyed
		if (instance != null && instance != this) 
		{
			Destroy (gameObject);
		} else 
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	void Start()
	{
		// Plays of today, from zero again when the last time played was before today
		numPlays = GameData.GetNumPlaysToday();
		if (GameData.GetLastTimePlayed() < DateTime.Today) 
		{
			numPlays = 0;
			GameData.SetNumPlaysToday(numPlays);
			GameData.SetBestDistanceToday(0);
		}

		// Days since the first time played
		numDays = (DateTime.Today - GameData.GetFirstTimePlayed()).Days;

		GameData.SetLastTimePlayed();
	}
}
