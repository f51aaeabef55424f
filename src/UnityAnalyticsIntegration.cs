/*
 * Starts the Unity Analytics SDK when the component starts.
 */
using UnityEngine;
using UnityEngine.Cloud.Analytics;

public class UnityAnalyticsIntegration : MonoBehaviour {

	// Use this for initialization
	void Start () {
		UnityAnalytics.StartSDK("YOUR_UNITY_ANALYTICS_APP_ID");
	}
}
