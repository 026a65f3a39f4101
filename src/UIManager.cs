/*
 * A passive view. The run's code pushes numbers in through the static instance, and each Update
 * method overwrites one Text. ShowGameOverWindow fills every game over label and only then
 * activates the hidden window, so all those labels must be wired before it is called.
 */
using UnityEngine;
using UnityEngine.UI;

// This class writes the run's values on the game screen and shows the game over window and the rate us dialog
public class UIManager : MonoBehaviour 
{
	public static UIManager instance;

	[Header("Game")]
	public Text textHighSpeedTime;
	public Text textScore;
	public Text textCloseCallCombo;
	public Text textCloseCall;
	public Text textZombieKilled;

	[Header("Game Over")]
	public GameObject gameOverWindow;
	public Text textFinalScore;
	public Text textDistance;
	public Text textCloseCalls;
	public Text textTimeOnHighSpeed;
	public Text textZombiesKilled;
	public Text textDistancePoints;
	public Text textCloseCallPoints;
	public Text textTimeOnHighSpeedPoints;
	public Text textZombiesKilledPoints;
	public Text textTotalPoints;
	public Text textCash;

	[Header("Rate Us")]
	public GameObject rateUsDialog;

	void Awake()
	{
		// There is no duplicate check, so the most recently woken UIManager replaces the previous
		// one.
		instance = this;
	}

	public void UpdateHighSpeedTime(float time)
	{
		// One decimal place, so 12.345 shows as "12.3".
		textHighSpeedTime.text = time.ToString ("0.0");
	}

	public void UpdateScore(float score)
	{
		// The "n0" format groups digits and rounds to a whole number in the current culture, so
		// 12345.6 shows as "12,346" under en-US.
		textScore.text = score.ToString ("n0");
	}

	public void UpdateCloseCallCombo(int combo)
	{
		// For example, a combo of 3 shows "x3".
		textCloseCallCombo.text = "x" + combo;
	}

	public void UpdateCloseCall(int points)
	{
		textCloseCall.text = "+" + points;
	}

	public void UpdateZombieKilled(float points)
	{
		// The float is concatenated as is, so 50 shows "+50" and 2.5 shows "+2.5".
		textZombieKilled.text = "+" + points;
	}

	public void ShowGameOverWindow(float score, float totalDistance, int totalCloseCalls, float totalTimeOnHighSpeed, int totalZombiesKilled,
		int totalDistancePoints, int totalOvertakePoints, int totalTimeOnHighSpeedPoints, int totalZombiesKilledPoints, int totalScoreInThisRun, int currentCash)
	{
		// Run totals
		textFinalScore.text = score.ToString ("n0");
		textDistance.text = totalDistance.ToString ("n0");
		textCloseCalls.text = totalCloseCalls.ToString ();
		textTimeOnHighSpeed.text = totalTimeOnHighSpeed.ToString ("0.0");
		textZombiesKilled.text = totalZombiesKilled.ToString ();

		// Points of each kind, their sum and the cash it leaves
		textDistancePoints.text = totalDistancePoints.ToString ("n0");
		textCloseCallPoints.text = totalOvertakePoints.ToString ("n0");
		textTimeOnHighSpeedPoints.text = totalTimeOnHighSpeedPoints.ToString ("n0");
		textZombiesKilledPoints.text = totalZombiesKilledPoints.ToString ("n0");
		textTotalPoints.text = totalScoreInThisRun.ToString ("n0");
		textCash.text = currentCash.ToString ("n0");

		// The window is activated last, so it never appears with old values.
		gameOverWindow.SetActive (true);
	}

	public void ShowRateUsDialog()
	{
		rateUsDialog.SetActive (true);
	}
}
