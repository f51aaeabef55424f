/*
 * Sets up the survey end screen in Start. It finds the left, right and centre UI panels by path
 * and hides and disables each one, calls mGetinNow(5, false) on the managerMusica object, and sets
 * the "noinput" key to 1. It also records a "SurveyEnd" analytics event. If any of the named
 * objects is missing from the scene, the lookups fail.
 */
using UnityEngine;
using System.Collections.Generic;

public class surveyPage : MonoBehaviour {

	private dfPanel panelsx;
	private dfPanel paneldx;
	private dfPanel panelcentro;
	private dfPanel panelhidden;
		
	private musicManager mmanager;

	void Start () {
		panelsx=GameObject.Find("UI Root/panel_sx").GetComponent<dfPanel>();
		paneldx=GameObject.Find("UI Root/panel_dx").GetComponent<dfPanel>();
		panelcentro=GameObject.Find("UI Root/Panel_centro").GetComponent<dfPanel>();

		mmanager=GameObject.Find("managerMusica").GetComponent<musicManager>();
		mmanager.mGetinNow(5, false);

		SYLADOR.GameKeys.Seti("noinput", 1, "value");
				
		panelsx.Hide();
		panelsx.Disable();
		paneldx.Hide();
		paneldx.Disable();
		panelcentro.Hide();
		panelcentro.Disable();
		gC.gControl.ttx.goAway();
		gC.gControl.surveyOffParticles();
		int pParameterInt=1; string pid = "SurveyEnd"; Dictionary<string, object> pParameters = new Dictionary<string, object>(); pParameters.Add ("par", pParameterInt); UnityEngine.Cloud.Analytics.UnityAnalytics.CustomEvent (pid,pParameters);
	}
}
