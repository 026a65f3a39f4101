using UnityEngine;
using System;

// This class controls the game score system.
// Player gains points by moving around the game and by destroying enemies.
// http://docs.unity3d.com/ScriptReference/MonoBehaviour.html

public class ScoreManager : MonoBehaviour 
{
	public static ScoreManager instance;

	// Speed of player to start score points
	private float minSpeedToScore = 50f;
	// Speed considered high speed
	private float highSpeed = 100f;
	// Current speed
	private float speed;
	// Points to be added for overtaking
	private int closeCallPoints = 100;
	// Max points to be added for overtaking
	private int maxCloseCallPoints = 2500;
	// Max time allowed for overtaking
	private float closeCallMaxTime = 5f;
	// Current score
	private float score;
	// Current time on high speed
	private float timeOnHighSpeed;
	// Total time on high speed at the end of the run
	private float totalTimeOnHighSpeed;
	// Current combo for the current run
	private int closeCallCombo;
	// Value used to calculate the time allowed for overatking
	private float closeCallTimer;
	// Totals at the end of the run
	private int totalCloseCalls;
	private int totalZombiesKilled;
	// Count number of frames. Used to update score in time lapses
	private int frames;
	// Currenet speed in km/h. Used to unlock achievements
	private int speedInKmH;
	// Player controller.
	private CarControl playerControl;

	void Awake ()
	{
		instance = this;
	}

	void Start ()
	{
		playerControl = CarControl.instance;

		// Convert from km/h to m/s
		minSpeedToScore = minSpeedToScore / 3.6f;
		highSpeed = highSpeed / 3.6f;
	}

	void Update ()
	{
		// Only on Play state
		if(GameController.instance.gameState == GameController.GameState.Playing)
		{
			// For optimization we cosider 10 fpms but the main loop is 60fps so we don't update the score every frame
			frames ++;
			if(frames >= 10)
			{
				frames = 0;

				// CalculatE SCORE
				speed = playerControl.speed.z;

				// Check achievements related to speed
				CheckUnlockSpeedAchievement(speed);

				// If player has started movement we update score
				if(speed>= minSpeedToScore)
				{
					// At 30 m/s one step adds 0.5 + 15 = 15.5, plus 30 - 27.8 = 2.2 more from the
					// high-speed rule.
					score += 0.5f  + (speed / 2f);
				}

				// If player is at high speed we calc time on high speed 
				if(speed >= highSpeed)
				{
					timeOnHighSpeed += Time.deltaTime * 10;
					totalTimeOnHighSpeed += Time.deltaTime * 10;
					score += speed - highSpeed;
				}
				else
				{
					// If player has slow down from high speed we restart time on high speed and combo
					timeOnHighSpeed = 0;
					closeCallCombo = 0;
				}

				// Update close call timer
				if(closeCallTimer > 0)
				{
					closeCallTimer -= Time.deltaTime * 10;
				}
				// Restart combo if time has passed
				else
				{ 
					// The combo lapses once closeCallMaxTime of scaled time passes without a near
					// miss.
					closeCallCombo = 0;
				}

				// Update ui
				UIManager.instance.UpdateHighSpeedTime(timeOnHighSpeed);
				UIManager.instance.UpdateScore(score);
				UIManager.instance.UpdateCloseCallCombo(closeCallCombo);

				// Check achievements related to distance
				CheckUnlockScoreAchievement (score);
			}
		}
	}

	// Called from road collider
	// It checks if we have pass a car at high speed and adds to the score
	public void AddCloseCall()
	{
		// Check high speed
		if(speed >= highSpeed)
		{
			// Refresh closeCallTimer
			closeCallTimer = closeCallMaxTime;
			// Update combo
			closeCallCombo++;
			// Add to total close calls
			totalCloseCalls++;
			// Calc points for the close call
			int points = closeCallCombo * closeCallPoints;
			// Check max points value
			if(points > maxCloseCallPoints)
			{
				points = maxCloseCallPoints;
			}
			// Update ui
			UIManager.instance.UpdateCloseCall(points);
			// Update score
			score += points;
			// Check achievements related to close calls
			CheckUnlockOvertakeAchievement();
		}
	}

	// Called from road collider
	// Add score points when kill a zombie
	public void AddZombieKilled()
	{
		// Check high speed
		if(speed >= highSpeed)
		{
			// Add to total zombies killed this run
			totalZombiesKilled++;
			// Points to add to the score
			float points = 500;
			// Update UI
			UIManager.instance.UpdateZombieKilled(points);
			// Update score
			score += points;
			// Check achievements related to killing zombies
			CheckUnlockZombieAchievement();
		}
	}

	public void SetGameOver ()
	{
		// CALC DATA TO SHOW ON GAME OVER WINDOW
		// Total distance
		float totalDistance = playerControl.transform.position.z;

		// Distance points
		int totalDistancePoints = Mathf.RoundToInt (totalDistance * 0.12f);						
		// Overtake points
		int totalOvertakePoints = totalCloseCalls * 10;					
		// Time on high speed points
		int totalTimeOnHighSpeedPoints = Mathf.RoundToInt(totalTimeOnHighSpeed / 0.2f);
		// Zombie killed points
		int totalZombiesKilledPoints = totalZombiesKilled * 10;
		// Total points in this run
		int totalScoreInThisRun = totalDistancePoints + totalOvertakePoints + totalTimeOnHighSpeedPoints + totalZombiesKilledPoints;
		// Current cash
		int currentCashGame = GameData.GetCash();
		// UPDATE CASH AND SAVE CASH + POINTS OBTAINED IN THIS RUN
		currentCashGame += totalScoreInThisRun;
		// The whole run total is added to saved cash here, once per call.
		GameData.SetCash (currentCashGame);

		// Show game over window
		UIManager.instance.ShowGameOverWindow(score, totalDistance, totalCloseCalls, totalTimeOnHighSpeed, totalZombiesKilled, 
			                                  totalDistancePoints, totalOvertakePoints, totalTimeOnHighSpeedPoints, totalZombiesKilledPoints, totalScoreInThisRun, currentCashGame);

		// GAME SERVICES
		// Update leaderboard
		GameServicesManager.ReportHighScore(this.score);
		GameServicesManager.ReportMaxDistance(totalDistance);
		GameServicesManager.ReportMaxOvertakes(totalCloseCalls);
		GameServicesManager.ReportMaxZombiesKilled(totalZombiesKilled);

		// Send event to the analytics server
		AnalyticsIntegration.instance.EventRunFinished(totalDistance / 1000f, Mathf.RoundToInt(score), totalCloseCalls, totalScoreInThisRun);

		// UPDATE NUMBER OF PLAYS
		NumPlaysData.instance.numPlays ++;
		GameData.SetNumPlaysToday(NumPlaysData.instance.numPlays);

		// RATE US DIALOG LOGIC		
		bool showRateUs = true;
		if(GameData.GetShowRateUsDialog()) 
		{
			// We show the rateus message only if the distance is greater than the best distance or first run
			float bestDistanceToday = GameData.GetBestDistanceToday();
			if(totalDistance > bestDistanceToday)
			{
				GameData.SetBestDistanceToday(totalDistance);
				
				// Only from the second play of the day, two or more days after the first time played
				if(NumPlaysData.instance.numPlays >= 2 && NumPlaysData.instance.numDays >= 2)
				{
					UIManager.instance.ShowRateUsDialog();
					showRateUs = false;
				}
			}
		}

		// ADS LOGIC
		if(AdsInit.instance.adsCoolDown <= 0 && showRateUs)
		{
			AdsManager.ShowInterstitialAd();
			AdsInit.instance.ResetAdsCoolDown();
		}
	}

	// GAME SERVICES - ACHIEVEMENTS LOGIC
	// Check achievements related to close calls / overtakes
	public void CheckUnlockOvertakeAchievement()
	{
		// Each tier unlocks inside a two-count window, so passing through it always triggers the
		// call at least once.
		if(totalCloseCalls >= 5 && totalCloseCalls < 7) // >= 5
		{
			GameServicesManager.UnlockAchievement("YOUR_ACHIEVEMENT_ID_5_OVERTAKES");
		}
		else if(totalCloseCalls >= 10 && totalCloseCalls < 12) // >= 10
		{
			GameServicesManager.UnlockAchievement("YOUR_ACHIEVEMENT_ID_10_OVERTAKES");
		}
		else if(totalCloseCalls >= 25 && totalCloseCalls < 27) // >= 25
		{
			GameServicesManager.UnlockAchievement("YOUR_ACHIEVEMENT_ID_25_OVERTAKES");
		}
		else if(totalCloseCalls >= 50 && totalCloseCalls < 52) // >= 50
		{
			GameServicesManager.UnlockAchievement("YOUR_ACHIEVEMENT_ID_50_OVERTAKES");
		}
		else if(totalCloseCalls >= 100 && totalCloseCalls < 102) // >= 100
		{
			GameServicesManager.UnlockAchievement("YOUR_ACHIEVEMENT_ID_100_OVERTAKES");
		}
	}
	// Check achievements related to speed
	public void CheckUnlockSpeedAchievement (float speed)
	{
		// Convert from m/s to km/h
		speedInKmH = Mathf.RoundToInt(speed * 3.6f);	
		// Speed
		if(speedInKmH >= 100 && speedInKmH < 110)	
		{
			GameServicesManager.UnlockAchievement("YOUR_ACHIEVEMENT_ID_100_KMH");
		}
		else if(speedInKmH >= 120 && speedInKmH < 130)	
		{
			GameServicesManager.UnlockAchievement("YOUR_ACHIEVEMENT_ID_120_KMH");
		}
		else if(speedInKmH >= 150 && speedInKmH < 160)	
		{
			GameServicesManager.UnlockAchievement("YOUR_ACHIEVEMENT_ID_150_KMH");
		}
		else if(speedInKmH >= 175 && speedInKmH < 185)	
		{
			GameServicesManager.UnlockAchievement("YOUR_ACHIEVEMENT_ID_175_KMH");
		}
		else if(speedInKmH >= 200 && speedInKmH < 210)	
		{
			GameServicesManager.UnlockAchievement("YOUR_ACHIEVEMENT_ID_200_KMH");
		}
	}
	// Check achievements related to distance
	public void CheckUnlockScoreAchievement (float score)
	{
		// Score
		if(score > 25000f && score < 35000f)	
		{
			GameServicesManager.UnlockAchievement("YOUR_ACHIEVEMENT_ID_SCORE_30000");
		}
		else if(score > 60000f && score < 70000f)	
		{
			GameServicesManager.UnlockAchievement("YOUR_ACHIEVEMENT_ID_SCORE_60000");
		}
		else if(score > 100000f && score < 110000f)	
		{
			GameServicesManager.UnlockAchievement("YOUR_ACHIEVEMENT_ID_SCORE_100000");
		}
		else if(score > 250000f && score < 260000f)	
		{
			GameServicesManager.UnlockAchievement("YOUR_ACHIEVEMENT_ID_SCORE_250000");
		}
	}
	// Check achievements related to killing zombies
	public void CheckUnlockZombieAchievement()
	{
		if(totalZombiesKilled >= 5 && totalZombiesKilled < 7) // >= 5
		{
			GameServicesManager.UnlockAchievement("YOUR_ACHIEVEMENT_ID_5_ZOMBIES_KILLED");
		}
		else if(totalZombiesKilled >= 10 && totalZombiesKilled < 12) // >= 10
		{
			GameServicesManager.UnlockAchievement("YOUR_ACHIEVEMENT_ID_10_ZOMBIES_KILLED");
		}
		else if(totalZombiesKilled >= 25 && totalZombiesKilled < 27) // >= 25
		{
			GameServicesManager.UnlockAchievement("YOUR_ACHIEVEMENT_ID_25_ZOMBIES_KILLED");
		}
		else if(totalZombiesKilled >= 50 && totalZombiesKilled < 52) // >= 50
		{
			GameServicesManager.UnlockAchievement("YOUR_ACHIEVEMENT_ID_50_ZOMBIES_KILLED");
		}
	}
}
