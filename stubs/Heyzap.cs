// Stand-in for the Heyzap ad SDK; there is no ad network here. A fetch made while the phone is online readies an ad
// at once, showing it uses it up, and each ad shown is printed.
using UnityEngine;

namespace Heyzap
{
	public static class HeyzapAds
	{
		public static void Start(string publisherId, int options) => Debug.Log("Heyzap: started");
	}

	public static class HZInterstitialAd
	{
		static bool ready;

		public static void Fetch() => ready = Application.internetReachability != NetworkReachability.NotReachable;
		public static bool IsAvailable() => ready;

		public static void Show()
		{
			if (ready)
			{
				Debug.Log("Heyzap: interstitial ad shown");
			}
			ready = false;
		}
	}

	public static class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string adState, string adTag);
		static AdDisplayListener listener;
		static bool ready;

		public static void SetDisplayListener(AdDisplayListener displayListener) => listener = displayListener;
		public static void Fetch() => ready = Application.internetReachability != NetworkReachability.NotReachable;

		// A ready video plays to its end; one that is not ready fails
		public static void Show()
		{
			if (!ready)
			{
				listener("failed", "default");
				return;
			}
			ready = false;
			Debug.Log("Heyzap: rewarded video shown");
			listener("show", "default");
			listener("incentivized_result_complete", "default");
			listener("hide", "default");
		}
	}
}
