/*
 * One scene on a map panel. setupMe shows the current-scene marker when id matches the level name
 * and shows a normal or next-suggested to-do marker when the scene is not clean and map aid is on.
 * It also removes the cover, stores the description and reports the scene's status to the district
 * mapArea. Pressing the button hands id, description and button to the parent mapPanel.
 */
using UnityEngine;

public class mapElem : MonoBehaviour {
	public string id;
	public mapArea quartiere;
	string descrScena;
	string prossimo = "todo_next_round";
	string normale = "todo_round";

	dfSprite tappo;
	dfSprite coseDaFare;
	dfSprite seiQui;
	dfButton bottone;
	bool tappoOn;

	mapPanel padre;
	
	void Awake(){
		dfSprite[] lista = GetComponentsInChildren<dfSprite>();
		// The parent transform has to hold the mapPanel that handles presses.
		padre = transform.parent.GetComponent<mapPanel>();

		foreach(dfSprite obj in lista){
			if(obj.name == "seiqui"){seiQui = obj;}
			else if(obj.name == "tappo"){tappo = obj;}
			else if(obj.name == "cosedafare"){coseDaFare = obj;}
		}
		bottone = GetComponent<dfButton>();
		if(bottone != null){
			bottone.Click += OnButtonPressed;
		}
		bottone.Disable();
		setpic(id);
		tappoOn = true;
		lista = null;
	}

	public void setpic(string scn){
		id = scn;
		bottone.BackgroundSprite = id;
	}

	void OnDestroy(){
		if(bottone != null){
			bottone.Click -= OnButtonPressed;
		}
	}

	public void OnButtonPressed(dfControl control, dfMouseEventArgs mouseEvent){
		padre.OnMapElemPressed(id, descrScena, bottone);
	}

	/// <summary>
	/// situazione holds 0 when the scene is clean, 1 when it has tasks and 2 when it is the next suggested
	/// scene. posizione is 1 when it is the current scene. The values go up to the area.
	/// </summary>
	public void setupMe(cmlData dato, string levelName){
		// Example: a scene that is not the current level, not clean and equal to gC.sceneNextHelp
		// ends with situazione 2 and posizione 0, so the district receives (2,0).
		int situazione = 1;
		int posizione = 1;
		if(id != levelName){
			posizione = 0;
			seiQui.Disable();
			seiQui.Hide();
			seiQui.gameObject.SetActive(false);
		}else{
			seiQui.gameObject.SetActive(true);
			seiQui.Enable();
			seiQui.Show();
		}
		if(dato.Int("pulita") == 1){
			situazione = 0;
			coseDaFare.Disable();
			coseDaFare.Hide();
			coseDaFare.gameObject.SetActive(false);
		}else{
			coseDaFare.Enable();
			coseDaFare.Show();
			coseDaFare.gameObject.SetActive(true);
			if(id == gC.sceneNextHelp){ 
				situazione = 2;
				coseDaFare.SpriteName = prossimo;
			}else{
				coseDaFare.SpriteName = normale;
			}
		}
		// With map aid off the marker is hidden, but situazione keeps its value and is still
		// reported; mapArea then ignores it for the same reason.
		if(!gC.gControl.mapAid){
			coseDaFare.Disable();
			coseDaFare.Hide();
			coseDaFare.gameObject.SetActive(false);
		}
		spegniTappo();
		descrScena = dato.String("dscrscn");
		// A clean, unvisited scene that is not the current one is not reported, so its district
		// keeps its cover; a visited one reports (0,0), which only uncovers the district.
		if(situazione == 0 && posizione == 0  && dato.Int("visitata") == 0) {return;}
		quartiere.aggiungi(situazione, posizione);
	}
	
	void spegniTappo(){
		if(!tappoOn){return;}
		tappoOn=false;
		tappo.Disable();
		tappo.Hide();
		tappo.gameObject.SetActive(false);
		bottone.Enable();
	}

	public void accendiTappo(){
		if(tappoOn){return;}
		tappoOn=true;
		bottone.Disable();
		tappo.gameObject.SetActive(true);
		tappo.Show();
		tappo.Enable();
	}
}
