/*
 * Controls the end of a tunnel scene. LateUpdate keeps the camera rolling gently. raccogliDati
 * shows the skip button. chiudiScena, called directly or from the skip event, hides the button and
 * loads the scene named by the "tunneldest" key. The nomore flag lets the closing happen only
 * once.
 */
using UnityEngine;

public class fineTunnel : MonoBehaviour {

	public Camera nuova;

	private bool nomore;



	#region "unity callbacks"
	void Start()
	{
		nomore=false;

		//sottoscrizione
		gC.gControl.AbbandonaScena+=OnLeaveScene;
		gC.gControl.skipEvent+=OnSkipScene;
	}
	#endregion
	#region "filmato shake"
	//evito microshake
	void LateUpdate()
	{
		// PerlinNoise along a diagonal at half time speed gives a value near 0..1. Lerp maps it to
		// a z roll of -4..4 degrees, so 0.5 gives 0°. x and y are kept.
		transform.localEulerAngles=new Vector3(transform.localEulerAngles.x,transform.localEulerAngles.y,Mathf.Lerp(-4,4,Mathf.PerlinNoise(Time.time*0.5f,Time.time*0.5f)));
	}
	#endregion

	#region "public methods"
	public void raccogliDati()
	{
		gC.gControl.skipButtonStatus(true);
	}

	public void chiudiScena()
	{
		if(nomore)return;
		nomore=true;

		gC.gControl.skipButtonStatus(false);

		// A zero delay still defers doChiudi through Invoke rather than calling it inline.
		Invoke("doChiudi",0f);
	}
	
	void doChiudi()
	{


		// An empty destination leaves the scene open: nothing is loaded, and nomore stays true.
		if(UDEA.GameKeys.Value("tunneldest","value")!=string.Empty)
			gC.gControl.load(UDEA.GameKeys.Value("tunneldest","value"),null);
	}
	#endregion
	#region "eventi"
	public void OnLeaveScene(object source,UDEAEvent e)
	{
		//disottoscrivo
		gC.gControl.AbbandonaScena-=OnLeaveScene;
		gC.gControl.skipEvent-=OnSkipScene;
	}

	public void OnSkipScene(object source,UDEAEvent e)
	{
		if(nomore)return;
		
		chiudiScena();
	}

	#endregion
}
