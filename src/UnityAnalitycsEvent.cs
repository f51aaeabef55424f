/*
 * When the component starts, sends a Unity Analytics custom event, SurveyEnd, with one parameter.
 */
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using System.Collections.Generic;

public class UnityAnalitycsEvent : MonoBehaviour {

	// Use this for initialization
	void Start () {
		var eventData = new Dictionary<string, object>();
		eventData.Add("par",1);
		UnityAnalytics.CustomEvent ("SurveyEnd",eventData);
	}
}
