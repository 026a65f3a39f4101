using UnityEngine;

// This is a singleton which is used to manage interstitial ads.
public class AdsInit : MonoBehaviour 
{
	// Static instance
	public static AdsInit instance;
	// Flag to remember when ad has been showed
	[HideInInspector]
	public bool adShowed;
	// Time to try to show interstitial ads again
	[HideInInspector]
	public float adsCoolDown;

	void Awake()
	{
		// Only the first instance starts the ads manager and loads the cooldown; duplicates are
		// destroyed.
		if (instance != null && instance != this) 
		{
			Destroy (gameObject);
		} else 
		{		
			instance = this;
			DontDestroyOnLoad(gameObject);

			// Initialize Ads Manager
			AdsManager.Start();
			// Get saved cooldown from GameData
			adsCoolDown = GameData.GetAdsCooldown();
		}
	}

	void Update()
	{
		// Update ads cooldown
		adsCoolDown -= Time.deltaTime;

		// Check if the cooldown is over and the interstitial ad is available to show
		if(!adShowed && adsCoolDown <= 0 && AdsManager.IsInterstitialAdAvailable())
		{
			adShowed = true;
			AdsManager.ShowInterstitialAd();		
			ResetAdsCoolDown();
		}
	}

	// Called each time an interstitial ad has been showed to restart cooldown timer
	public void ResetAdsCoolDown()
	{
		// The cooldown is saved at 60 and read back, so memory and storage match.
		GameData.ResetAdsCooldown();
		adsCoolDown = GameData.GetAdsCooldown();
	}
}
