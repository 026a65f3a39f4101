/*
 * Singleton dialog that reports how much cash is missing and lets the player earn a fixed reward
 * by watching a rewarded video, or open the cash shop. Start registers one display listener with
 * the ad SDK; a completed ad adds cashReward to the stored cash and raises UpdateCashDel so the
 * shop screens refresh their labels. Whether the ad completes, hides or fails, sounds resume, the
 * watch button is re-enabled and the next ad is fetched.
 */
using UnityEngine;
using UnityEngine.UI;
using Heyzap;

public class MoreCashDialog : MonoBehaviour 
{
	public static MoreCashDialog instance;

	private HZIncentivizedAd.AdDisplayListener incentivizedAdListener;

	public Text textCurrentCash;
	public GameObject objDialog;
	public GameObject objCashShopDialog;

	public GameObject panelNeedsInternet;

	public Text textCashNeeded;
	public Text textCashReward;

	public Button btnWatchVideo;

	private int currentCash;
	private int cashReward = 500;

	public delegate void DelegateUpdateCash();
	public static event DelegateUpdateCash UpdateCashDel;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
        btnWatchVideo.interactable = true;

        incentivizedAdListener = (adState, adTag) => 
		{
			if (adState.Equals("incentivized_result_complete")) 
			{
				// cash reward
				currentCash = GameData.GetCash ();
				// Example: 1200 stored becomes 1700 with the default reward of 500.
				currentCash += cashReward;
				GameData.SetCash (currentCash);
				textCurrentCash.text = currentCash.ToString ();

				UpdateCashDel?.Invoke ();

                MusicSoundManager.instance.Play();
				if (PlayerSoundManager.instance != null)
				{
					PlayerSoundManager.instance.Play ();
				}

				btnWatchVideo.interactable = true;
				AdsManager.FetchIncentivizedAd ();
			}
			// Something went wrong, play the game without rewarding the player. 
			else if (adState.Equals("hide") || adState.Equals("failed"))
			{
                MusicSoundManager.instance.Play();
				if (PlayerSoundManager.instance != null)
				{
					PlayerSoundManager.instance.Play ();
				}

				btnWatchVideo.interactable = true;
				AdsManager.FetchIncentivizedAd ();
			}
		};

		HZIncentivizedAd.SetDisplayListener (incentivizedAdListener);

		AdsManager.FetchIncentivizedAd ();

		UpdateCash ();
		textCashReward.text = cashReward.ToString ("n0");
	}

	public void ButtonWatchVideo()
	{
		objDialog.SetActive (false);
		// The button stays disabled until the listener sees a complete, hide or failed state; any
		// other state leaves it off.
		btnWatchVideo.interactable = false;
		AdsManager.ShowIncentivizedAd ();

		AnalyticsIntegration.instance.EventGetCashRewardedVideoPushed (true);
	}

	public void ButtonCloseDialog()
	{
		objDialog.SetActive (false);
	}

	public void OpenDialog(int cashNeeded)
	{
		textCashNeeded.text = cashNeeded.ToString ("n0");
		objDialog.SetActive (true);
	}

	public void ButtonOpenCashShopDialog()
	{
		// The offline notice is reset first, then shown only when there is no network; the cash
		// shop opens either way.
		panelNeedsInternet.SetActive (false);
		if (Application.internetReachability == NetworkReachability.NotReachable) 
		{
			panelNeedsInternet.SetActive (true);
		}
		objCashShopDialog.SetActive (true);
		objDialog.SetActive (false);

	}

	private void UpdateCash()
	{
		currentCash = GameData.GetCash ();
		textCurrentCash.text = currentCash.ToString ("n0");
	}
}
