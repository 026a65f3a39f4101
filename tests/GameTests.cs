/*
 * Exercises the game end to end through the static Player helpers imported with using static. Each
 * test begins with Start. On a first launch, Start points PLAYERPREFS_FILE at a fresh temp file,
 * seeds Random with 7 and starts the host. Tests then send typed commands through Run and check
 * either the text those commands printed or the dump that Shown prints. Start(false) relaunches
 * against the same saved data, so tests that call it check what survives a restart. Player keeps
 * one shared output writer, and the assembly-level setting in Player turns off parallel test runs.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static Player;

/// <summary>
/// Each Fact is independent of the others only because its first call is Start(), which gives it a
/// new empty prefs file.
/// </summary>
public class GameTests
{
	[Fact]
	public void TitleCarDrivesOnARoadThatKeepsComingAhead()
	{
		Start();
		// No Drive call is made, so the car is still on the title screen, and after 900 frames a
		// Road must lie beyond its z.
		Run("frames 900");
		float carZ = CarControl.instance.transform.position.z;
		Assert.True(carZ > 200);
		Assert.Contains(Engine.Objects, g => g.activeInHierarchy && g.GetComponent<Road>() != null && g.transform.position.z > carZ);
	}

	[Fact]
	public void NextButtonsAndTheBackKeyMoveBetweenScenes()
	{
		Start();
		Run("click ButtonNextClick", "frames 1");
		Assert.Contains("CarShop", Shown);
		Run("click ButtonNextClick", "frames 1");
		Assert.Contains("Wasteland", Shown);
		// Escape from Wasteland steps back one scene to CarShop, and ButtonBackClick then returns
		// to the title canvas, undoing the two Next clicks one at a time.
		Run("key Escape", "frames 2");
		Assert.Contains("CarShop", Shown);
		Run("click ButtonBackClick", "frames 1");
		Assert.Contains("uiCanvas", Shown);
	}

	[Fact]
	public void BackKeyOnTitleOpensTheExitDialog()
	{
		Start();
		Assert.DoesNotContain("exitDialog", Shown);
		Run("key Escape", "frames 1");
		// The first Escape opened the dialog, and CloseExitDialog must hide it again before Escape
		// opens it a second time.
		Run("click CloseExitDialog");
		Assert.DoesNotContain("exitDialog", Shown);
		Run("key Escape", "frames 1");
		// ExitGame prints a moveTaskToBack(True) call, and the title canvas is still shown
		// afterwards.
		Assert.Contains("moveTaskToBack(True)", Run("click ExitGame"));
		Assert.Contains("uiCanvas", Shown);
	}

	[Fact]
	public void SettingsTurnSoundAndMusicOffAndSetTheirVolume()
	{
		Start();
		Assert.Contains("Sound: button", Run("click ButtonSettingsClick"));
		Run("slide sliderSound 0.2");
		// The button sound printed on closing carries the volume 0.2 just set with sliderSound.
		Assert.Contains("Sound: button at (0.00, 0.00, 0.00), volume 0.2", Run("click ButtonCloseClick"));
		Run("click ButtonSettingsClick", "toggle toogleSound", "toggle toogleMusic", "slide sliderMusic 0.3");
		// With both toggles off, closing prints no button sound, yet each manager keeps the volume
		// last set: 0.2 for sound and 0.3 for music, which GameData also saves.
		Assert.DoesNotContain("Sound: button", Run("click ButtonCloseClick"));
		Assert.Contains("SoundManager (paused, muted, volume 0.2", Shown);
		Assert.Contains("MusicSoundManager (playing, muted, volume 0.3", Shown);
		Assert.False(GameData.GetSound() || GameData.GetMusic());
		Assert.Equal(0.3f, GameData.GetMusicVolume());
	}

	[Fact]
	public void TouchControlSteersTowardsTheHalfHeld()
	{
		Start();
		// SetControlType switches to Touch, which the settings label shows.
		Run("click ButtonSettingsClick", "click SetControlType");
		Assert.Contains("labelControl \"Touch\"", Shown);
		Run("click ButtonCloseClick");
		Drive();
		// The car must cross x -3 within 30 frames of holding the left half, then x 3 within 60
		// frames of holding the right half. The second span is longer because it starts from the
		// left side.
		Run("tilt 1", "touch left", "frames 30");
		Assert.True(CarControl.instance.transform.position.x < -3);
		Run("touch right", "frames 60");
		Assert.True(CarControl.instance.transform.position.x > 3);
	}

	[Fact]
	public void SignedInRunsAreReportedAndSignOutEndsThat()
	{
		Start();
		// While signed out, btnSignIn signs in: the label flips to SIGN-OUT and the authenticate
		// flag is saved as true.
		Run("click ButtonSettingsClick", "click btnSignIn");
		Assert.Contains("txtGoogleSignIn \"SIGN-OUT\"", Shown);
		Assert.True(GameData.GetGameServicesAuthenticate());
		Run("click ButtonCloseClick");
		Drive();
		Run("frames 420");
		LeaveRoad();
		// Three Escape presses, two frames each, lead from the game-over state back to where
		// settings can be opened again.
		Run("key Escape", "frames 2", "key Escape", "frames 2", "key Escape", "frames 2", "click ButtonSettingsClick");
		Assert.Contains("YOUR_LEADERBOARD_ID_MAX_DISTANCE", Run("click ButtonLeaderboardClick"));
		Assert.Contains("YOUR_ACHIEVEMENT_ID_100_KMH", Run("click ButtonAchievementsClick"));
		// btnSignIn toggles on each click, and the saved flag follows every change.
		Run("click btnSignIn");
		Assert.Contains("txtGoogleSignIn \"SIGN-IN\"", Shown);
		Assert.False(GameData.GetGameServicesAuthenticate());
		Run("click btnSignIn");
		Assert.True(GameData.GetGameServicesAuthenticate());
		Run("click btnSignIn");
	}

	[Fact]
	public void BoughtCarIsSelectedAndDrives()
	{
		Start();
		// Starting from 2000, buying the car priced 1,500 leaves 500. The price text uses a
		// thousands separator.
		GameData.SetCash(2000);
		Run("click ButtonNextClick", "frames 1", "click buttonNextCar");
		Assert.Contains("textPrice \"1,500\"", Shown);
		Run("click ButtonUnlockClick");
		Assert.DoesNotContain("objLock", Shown);
		Assert.Equal(500, GameData.GetCash());
		// Going to Town right after the unlock spawns a Pickup clone, so buying a car also selects
		// it.
		Run("click ButtonNextClick", "frames 1", "click Town/btnGoToScene", "frames 1");
		Assert.Equal("Pickup(Clone)", CarControl.instance.gameObject.name);
	}

	[Fact]
	public void CarShopStopsAtItsFirstAndLastCarAndSelectsOnlyUnlockedOnes()
	{
		Start();
		// Previous on the first car stays on Hatchback. The two spaces before the name match the
		// indentation of the Shown dump.
		Run("click ButtonNextClick", "frames 1", "click buttonPreviousCar");
		Assert.Contains("  Hatchback", Shown);
		Run("click buttonNextCar", "click buttonNextCar", "click buttonNextCar");
		Assert.Contains("  Muscle", Shown);
		// While a locked car is shown, the saved selection reads empty. Stepping back to Hatchback
		// selects it again.
		Assert.Equal("", GameData.GetCharacterSelected());
		Run("click buttonPreviousCar", "click buttonPreviousCar");
		Assert.Equal("Hatchback", GameData.GetCharacterSelected());
	}

	[Fact]
	public void BoughtLocationOpensItsRun()
	{
		Start();
		GameData.SetCash(3000);
		Run("click ButtonNextClick", "frames 1", "click ButtonNextClick", "frames 1");
		// The locked Wasteland go button refuses the click. UnlockScene then takes 2500 out of
		// 3000, leaving 500.
		Assert.Contains("Wasteland/btnGoToScene is not interactable", Run("click Wasteland/btnGoToScene"));
		Run("click Wasteland/UnlockScene");
		Assert.Equal(500, GameData.GetCash());
		Assert.Contains("textCurrentCash \"500\"", Shown);
		Run("click Wasteland/btnGoToScene", "frames 1");
		// UIManager appears once the run scene has loaded, and the unlock is saved under the
		// location name.
		Assert.Contains("UIManager", Shown);
		Assert.True(GameData.GetLocationUnloked("Wasteland"));
	}

	[Fact]
	public void TooLittleCashOpensTheMoreCashDialogWithTheDifference()
	{
		Start();
		GameData.SetCash(1000);
		Run("click ButtonNextClick", "frames 1", "click buttonNextCar", "click ButtonUnlockClick");
		// With 1000 against 1,500 the dialog shows the 500 still needed, and nothing is bought.
		// For the 2,500 location the gap is 1,500, and cash stays at 1000.
		Assert.Contains("textCashNeeded \"500\"", Shown);
		Assert.False(GameData.GetCarUnloked("Pickup"));
		Run("click ButtonCloseDialog", "click ButtonNextClick", "frames 1", "click UnlockScene");
		Assert.Contains("textCashNeeded \"1,500\"", Shown);
		Assert.Equal(1000, GameData.GetCash());
	}

	[Fact]
	public void RewardedVideoAddsCash()
	{
		Start();
		Run("click ButtonNextClick", "frames 1", "click buttonNextCar", "click ButtonUnlockClick");
		// From 0 cash, a watched rewarded video adds 500, closes the dialog and leaves the music
		// playing.
		Assert.Contains("rewarded video shown", Run("click btnWatchVideo"));
		Assert.Equal(500, GameData.GetCash());
		string shown = Shown;
		Assert.Contains("textCurrentCash \"500\"", shown);
		Assert.DoesNotContain("objDialog", shown);
		Assert.Contains("MusicSoundManager (playing", shown);
	}

	[Fact]
	public void RewardedVideoThatFailsAddsNothing()
	{
		Start();
		// Going offline first makes the video fail, so cash stays at 0. Reopening the unlock
		// dialog shows btnWatchVideo as a button again.
		Run("offline", "click ButtonNextClick", "frames 1", "click buttonNextCar", "click ButtonUnlockClick", "click btnWatchVideo");
		Assert.Equal(0, GameData.GetCash());
		string shown = Shown;
		Assert.Contains("MusicSoundManager (playing", shown);
		Run("click ButtonUnlockClick");
		Assert.Contains("btnWatchVideo [button]", Shown);
	}

	[Fact]
	public void CashShopShowsPricesAndAddsCashOnlyForPaidPurchases()
	{
		Start();
		// Prices show even offline, together with the panel asking for internet. After going
		// online, the panel is gone.
		Run("click ButtonNextClick", "frames 1", "click buttonNextCar", "click ButtonUnlockClick", "offline", "click ButtonOpenCashShopDialog", "frames 1");
		string shown = Shown;
		Assert.Contains("textProduct15k \"$0.99\"", shown);
		Assert.Contains("panelNeedsInternet", shown);
		Run("click objCashShopDialog/ButtonCloseDialog", "online", "click ButtonUnlockClick", "click ButtonOpenCashShopDialog");
		Assert.DoesNotContain("panelNeedsInternet", Shown);
		// Until testPays is set, Buy15kCash reports OnPurchaseFailed and adds nothing. Once it is
		// set, the same click adds 15000.
		Assert.Contains("OnPurchaseFailed", Run("click Buy15kCash"));
		Assert.Equal(0, GameData.GetCash());
		UnityPurchasing.testPays = true;
		Run("click Buy15kCash");
		Assert.Equal(15000, GameData.GetCash());
	}

	[Fact]
	public void NoAdsPurchaseStopsInterstitials()
	{
		Start();
		Run("click ButtonNextClick", "frames 1", "click buttonNextCar", "click ButtonUnlockClick", "click ButtonOpenCashShopDialog", "frames 1");
		UnityPurchasing.testPays = true;
		Run("click btnBuyRemoveAds");
		// After the purchase the no-ads button is off and its price text reads 00.00.
		Assert.Contains("btnBuyRemoveAds [button, off]", Shown);
		Assert.Contains("textProductRemoveAds \"00.00\"", Shown);
		// The cooldown is zeroed before the relaunch, so no ad at game over or at the next launch
		// can be put down to the cooldown.
		GameData.SetAdsCooldown(0);
		Start(false);
		Drive();
		Run("frames 60");
		LeaveRoad();
		Assert.DoesNotContain("interstitial", Run("frames 1"));
		Assert.DoesNotContain("interstitial", Start(false));
	}

	[Fact]
	public void InterstitialsShowOnceTheCooldownIsOverThenAtGameOver()
	{
		// There is no interstitial at launch or in the first 3500 frames, then one within the next
		// 200, then none for the following 3700.
		Assert.DoesNotContain("interstitial", Start());
		Assert.DoesNotContain("interstitial", Run("frames 3500"));
		Assert.Contains("interstitial ad shown", Run("frames 200"));
		Assert.DoesNotContain("interstitial", Run("frames 3700"));
		Drive();
		Run("frames 60", "tilt 1");
		// The run's game over shows an ad. The restarted run after ButtonNextClick and 61 frames
		// ends without one.
		Assert.Contains("interstitial ad shown", Run("frames 900"));
		Run("click ButtonNextClick", "frames 61");
		Assert.DoesNotContain("interstitial", Run("tilt 1", "frames 900"));
	}

	[Fact]
	public void RunSpeedsUpScoresPassesAndKillsZombies()
	{
		Start();
		Drive();
		Run("frames 600");
		// After 600 frames the car's z speed is exactly 30, and the only canvas renders through
		// RearMirrorCamera.
		Assert.Equal(30, CarControl.instance.speed.z);
		Assert.Equal("RearMirrorCamera", Engine.Objects.Single(g => g.GetComponent<Canvas>() != null).GetComponent<Canvas>().worldCamera.gameObject.name);
		Assert.Contains("textCloseCall \"+100\"", Shown);
		// Steer into the next zombie
		GameObject zombie = null;
		// Up to 300 frames are spent waiting for an active zombie more than 60 units ahead, which
		// leaves room to line up with it.
		for (int i = 0; i < 300 && zombie == null; i++)
		{
			zombie = Engine.Objects.FirstOrDefault(g => g.activeInHierarchy && g.GetComponent<Zombie>() != null && g.transform.position.z > CarControl.instance.transform.position.z + 60);
			Run("frames 1");
		}
		bool hit = false;
		for (int i = 0; i < 300 && !hit; i++)
		{
			// The target x is clamped to ±4.5: a zombie at x 6 with the car at 1 gives dx 3.5 and
			// tilt 1. Within 0.2 the tilt is 0. The loop ends on the first frame that prints the
			// crash sound.
			float dx = Math.Clamp(zombie.transform.position.x, -4.5f, 4.5f) - CarControl.instance.transform.position.x;
			hit = Run("tilt " + (Math.Abs(dx) < 0.2f ? 0 : Math.Sign(dx)), "frames 1").Contains("Sound: crash");
		}
		Assert.True(hit);
		float carZ = CarControl.instance.transform.position.z;
		// After the crash, no active zombie remains within 3 units of the car's z, and the kill
		// text shows +500.
		Assert.DoesNotContain(Engine.Objects, g => g.activeInHierarchy && g.GetComponent<Zombie>() != null && Math.Abs(g.transform.position.z - carZ) < 3);
		Assert.Contains("textZombieKilled \"+500\"", Shown);
	}

	[Fact]
	public void EngineSoundAndScoreFollowTheSpeedThresholds()
	{
		Start();
		Drive();
		Run("frames 120");
		// At 120 frames the pitch is 0.7 and the score is still 0. By 300 frames the pitch is 1.
		// By 420 it is 1.3 and the high-speed time has moved off 0.0.
		Assert.Contains("PlayerSoundManager (playing, volume 0.5, pitch 0.7)", Shown);
		Assert.Contains("textScore \"0\"", Shown);
		Run("frames 180");
		Assert.Contains("PlayerSoundManager (playing, volume 0.5, pitch 1)", Shown);
		Assert.Contains("textHighSpeedTime \"0.0\"", Shown);
		Run("frames 120");
		Assert.Contains("pitch 1.3)", Shown);
		Assert.DoesNotContain("textHighSpeedTime \"0.0\"", Shown);
	}

	[Fact]
	public void RoadKeepsComingUnderAndAheadOfTheCarAndChangesType()
	{
		Start();
		Drive();
		var types = new System.Collections.Generic.HashSet<RoadTypeConst.RoadType>();
		// Each second there must be road within 50 units of the car and beyond 50 ahead. The loop
		// stops once two road types have been seen, or after 200 seconds.
		for (int second = 0; second < 200 && types.Count < 2; second++)
		{
			Run("frames 60");
			float carZ = CarControl.instance.transform.position.z;
			var ahead = Engine.Objects.Where(g => g.activeInHierarchy && g.GetComponent<Road>() != null && g.transform.position.z >= carZ - 50).ToList();
			Assert.Contains(ahead, g => g.transform.position.z <= carZ + 50);
			Assert.Contains(ahead, g => g.transform.position.z > carZ + 50);
			types.UnionWith(ahead.Select(g => g.GetComponent<Road>().roadType));
		}
		Assert.Equal(2, types.Count);
	}

	[Fact]
	public void CloseCallComboGrowsToItsCapFromAZombiePoolThatRefills()
	{
		Start();
		Drive();
		// Over 90 seconds there are never more than 3 active zombies. By the end the close-call
		// bonus has reached 2500, with combo text beginning x2.
		for (int second = 0; second < 90; second++)
		{
			Run("frames 60");
			Assert.True(ZombiesActive <= 3);
		}
		string shown = Shown;
		Assert.Contains("textCloseCall \"+2500\"", shown);
		Assert.Contains("textCloseCallCombo \"x2", shown);
	}

	[Fact]
	public void GameOverWindowShowsThePointsAndAddsThemToCash()
	{
		Start();
		GameData.SetCash(100);
		Drive();
		Run("frames 600");
		LeaveRoad();
		float distance = CarControl.instance.transform.position.z;
		// Distance points are the z at game over times 0.12, rounded: z 1000 gives 120. The total
		// is read from between the quotes after textTotalPoints and must exceed them. Cash becomes
		// 100 plus that total.
		int distancePoints = Mathf.RoundToInt(distance * 0.12f);
		string shown = Shown;
		Assert.Contains("textDistancePoints \"" + distancePoints + "\"", shown);
		int total = int.Parse(shown.Split("textTotalPoints \"")[1].Split('"')[0]);
		Assert.True(total > distancePoints);
		Assert.Equal(100 + total, GameData.GetCash());
		Assert.Contains("textCash \"" + (100 + total) + "\"", shown);
		// This counts as the first play of the day, and no rate-us dialog appears.
		Assert.Equal(1, GameData.GetNumPlaysToday());
		Assert.DoesNotContain("rateUsDialog", shown);
	}

	[Fact]
	public void RateUsShowsOnABestRunFromTheSecondPlayOfADayAfterTwoDaysInsteadOfAnInterstitial()
	{
		Start();
		// FIRSTTIMEPLAYED is written with DateTime.ToString in the current culture, two days back.
		// Start(false) then reads it together with 1 play today and a zero cooldown.
		PlayerPrefs.SetString("FIRSTTIMEPLAYED", DateTime.Today.AddDays(-2).ToString());
		GameData.SetNumPlaysToday(1);
		GameData.SetAdsCooldown(0);
		Start(false);
		Run("frames 3700");
		Drive();
		Run("frames 300", "tilt 1");
		// This game over shows the rate-us dialog instead of an interstitial. The next run,
		// started with ButtonNextClick, gets the interstitial and no dialog.
		Assert.DoesNotContain("interstitial", Run("frames 900"));
		Assert.Contains("rateUsDialog", Shown);
		Run("click ButtonNextClick", "frames 1", "tilt 1");
		Assert.Contains("interstitial", Run("frames 900"));
		Assert.DoesNotContain("rateUsDialog", Shown);
	}

	[Fact]
	public void NewDayStartsThePlaysAndTheBestDistanceOfTodayAgain()
	{
		// The phone's language changes between the two launches of the same day
		CultureInfo culture = CultureInfo.CurrentCulture;
		// Data is saved under en-US, and the relaunch reads it under th-TH, whose default calendar
		// is the Thai Buddhist one. Loading must print no exception and keep 4 plays and 0 days.
		CultureInfo.CurrentCulture = new CultureInfo("en-US");
		Start();
		GameData.SetNumPlaysToday(4);
		GameData.SetBestDistanceToday(900);
		CultureInfo.CurrentCulture = new CultureInfo("th-TH");
		Assert.DoesNotContain("Exception", Start(false));
		CultureInfo.CurrentCulture = culture;
		Assert.Equal(4, NumPlaysData.instance.numPlays);
		Assert.Equal(0, NumPlaysData.instance.numDays);
		// One minute before today's midnight is yesterday, so the relaunch resets today's plays
		// and today's best distance to 0.
		PlayerPrefs.SetString("LASTTIMEPLAYED", DateTime.Today.AddMinutes(-1).ToString());
		Start(false);
		Assert.Equal(0, NumPlaysData.instance.numPlays);
		Assert.Equal(0, GameData.GetBestDistanceToday());
	}

	[Fact]
	public void SavedDataIsThereOnTheNextLaunch()
	{
		Start();
		GameData.SetCash(1600);
		// Music off, Touch control and the Pickup bought for 1,500 out of 1,600 must all survive
		// Start(false), leaving 100 cash.
		Run("click ButtonSettingsClick", "toggle toogleMusic", "click SetControlType", "click ButtonCloseClick");
		Run("click ButtonNextClick", "frames 1", "click buttonNextCar", "click ButtonUnlockClick");
		Start(false);
		Run("click ButtonSettingsClick");
		string shown = Shown;
		Assert.Contains("toogleMusic [off]", shown);
		Assert.Contains("labelControl \"Touch\"", shown);
		Assert.Equal("Pickup(Clone)", CarControl.instance.gameObject.name);
		Run("click ButtonCloseClick", "click ButtonNextClick", "frames 1");
		// On relaunch, the car shop opens on the bought Pickup.
		Assert.Contains("  Pickup", Shown);
		Assert.Contains("textCurrentCash \"100\"", Shown);
	}
}
