/*
 * Connects the game to Google Play Games through Unity's Social API. Sign-in and sign-out store
 * the outcome in GameData and refresh the Settings status; reports truncate scores to whole
 * numbers and send them to fixed leaderboard ids.
 */
using UnityEngine;
using GooglePlayGames;

// The game's side of Google Play Games over Unity's Social API: sign-in, leaderboards and achievements
public static class GameServicesManager 
{
	public static void SignIn()
	{
		// Google Play Games as Social's platform, then sign in and refresh the settings button
		PlayGamesPlatform.Activate();
		Social.localUser.Authenticate((bool success) => 
		{
			// Stored whether or not sign-in succeeded, so a failure also clears the saved flag.
			GameData.SetGameServicesAuthenticate(success);
			Settings.instance.SetGoogleAuthenticatedStatus();
		});
	}

	public static void SignOut()
	{
		PlayGamesPlatform.Instance.SignOut();
		GameData.SetGameServicesAuthenticate(false);
		Settings.instance.SetGoogleAuthenticatedStatus();
	}

	public static void ShowLeaderboardUI()
	{
		Social.ShowLeaderboardUI();
	}

	public static void ShowAchievementsUI()
	{
		Social.ShowAchievementsUI();
	}

	public static void ReportHighScore(float score)
	{
		// The cast drops the fraction: 1234.9 is reported as 1234.
		ReportScore((long)score, "YOUR_LEADERBOARD_ID_HIGH_SCORE");
	}

	public static void ReportMaxDistance(float distance)
	{
		ReportScore((long)distance, "YOUR_LEADERBOARD_ID_MAX_DISTANCE");
	}

	public static void ReportMaxOvertakes(int overtakes)
	{
		ReportScore(overtakes, "YOUR_LEADERBOARD_ID_MAX_OVERTAKES");
	}

	public static void ReportMaxZombiesKilled(int zombiesKilled)
	{
		ReportScore(zombiesKilled, "YOUR_LEADERBOARD_ID_MAX_ZOMBIES_KILLED");
	}

	public static void UnlockAchievement(string achievementId)
	{
		// Progress 100.0 means complete, so this unlocks the achievement outright; the result is
		// ignored.
		Social.ReportProgress(achievementId, 100.0, (bool success) => {});
	}

	private static void ReportScore(long score, string leaderboardId)
	{
		Social.ReportScore(score, leaderboardId, (bool success) => {});
	}
}
