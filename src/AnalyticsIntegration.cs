/*
 * A singleton that survives scene loads and turns purchases, rewarded-video choices and finished
 * runs into Unity Analytics custom events, one named parameter set per call. Callers reach it
 * through the static instance, which the first copy to wake claims.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

// This is a singleton which sends the game's custom events to Unity Analytics
public class AnalyticsIntegration : MonoBehaviour 
{
	public static AnalyticsIntegration instance;

	void Awake()
	{
		// Only the first instance stays across scenes; duplicates are destroyed
		if (instance != null && instance != this) 
		{
			// The whole object is destroyed because each Title load builds a fresh
			// AnalyticsIntegration, and only the kept one may answer through instance.
			Destroy (gameObject);
		} else 
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	public void EventCarPurchased(string carName)
	{
		Analytics.CustomEvent("carPurchased", new Dictionary<string, object> { { "carName", carName } });
	}

	public void EventLocationPurchased(string locationName)
	{
		Analytics.CustomEvent("locationPurchased", new Dictionary<string, object> { { "locationName", locationName } });
	}

	public void EventGetCashRewardedVideoPushed(bool pushed)
	{
		Analytics.CustomEvent("getCashRewardedVideoPushed", new Dictionary<string, object> { { "pushed", pushed } });
	}

	public void EventIAPPurchased(string productId)
	{
		Analytics.CustomEvent("iapPurchased", new Dictionary<string, object> { { "productId", productId } });
	}

	/// <summary>
	/// All four values travel in one event, so a finished run is recorded as a single entry.
	/// </summary>
	public void EventRunFinished(float distanceInKm, int score, int closeCalls, int cash)
	{
		Analytics.CustomEvent("runFinished", new Dictionary<string, object> 
		{
			{ "distanceInKm", distanceInKm },
			{ "score", score },
			{ "closeCalls", closeCalls },
			{ "cash", cash }
		});
	}
}
