using Heyzap;

// The game's side of Heyzap: interstitials until no ads is bought, and rewarded videos
public static class AdsManager 
{
	public static bool noAdsPurchased;

	public static void Start()
	{
		// Start the SDK and fetch the first interstitial
		HeyzapAds.Start("YOUR_PUBLISHER_ID", 0);
		noAdsPurchased = GameData.GetNoAds();
		HZInterstitialAd.Fetch();
	}

	public static bool IsInterstitialAdAvailable()
	{
		return !noAdsPurchased && HZInterstitialAd.IsAvailable();
	}

	public static void ShowInterstitialAd()
	{
		// Show it and fetch the next one
		if (!noAdsPurchased) 
		{
			HZInterstitialAd.Show();
			HZInterstitialAd.Fetch();
		}
	}

	public static void FetchIncentivizedAd()
	{
		HZIncentivizedAd.Fetch();
	}

	public static void ShowIncentivizedAd()
	{
		// Pause the music and the car while the video plays; MoreCashDialog's listener plays them again
		MusicSoundManager.instance.Pause();
		if (PlayerSoundManager.instance != null)
		{
			PlayerSoundManager.instance.Pause ();
		}
		HZIncentivizedAd.Show();
	}
}
