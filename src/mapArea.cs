/*
 * A map district button that sums up the scenes inside it. mapElem.setupMe calls aggiungi to raise
 * the district's to-do and current-position markers, and pressing the button plays a sound and
 * opens the sottoPannello panel. Until aggiungi is first called, the button stays disabled under
 * the tappo cover.
 */
using UnityEngine;

public class mapArea : MonoBehaviour {
	public string id;
	public mapPanel sottoPannello;
	string prossimo = "todo_next_quad";
	string normale = "todo_quad";
	/// <summary>
	/// situazione and posizione only go up between resets: aggiungi keeps the highest value
	/// reported by any scene.
	/// </summary>
	int situazione;
	int posizione;

	dfSprite tappo;
	dfSprite coseDaFare;
	dfSprite seiQui;
	dfButton bottone;
	bool tappoOn;

	void Awake(){
		dfSprite[] lista = GetComponentsInChildren<dfSprite>();
		foreach(dfSprite obj in lista){
			if(obj.name == "seiqui"){seiQui = obj;}
			else if(obj.name == "tappo"){tappo = obj;}
			else if(obj.name == "cosedafare"){coseDaFare = obj;}
		}
		bottone = GetComponent<dfButton>();
		bottone.Click += OnButtonPressed;
		bottone.Disable();
		setpic(id);
		resetta();
		// resetta has already shown the cover through accendiTappo, which runs because tappoOn
		// starts false.
		tappoOn = true;
		lista = null;
	}
	
	void OnDestroy(){
		if(bottone != null){
			bottone.Click -= OnButtonPressed;
		}
	}

	public void setpic(string scn){
		id = scn;
		bottone.BackgroundSprite = id;
	}

	public void OnButtonPressed(dfControl control, dfMouseEventArgs mouseEvent){
			gC.gControl.buttonSound.slPlay(0.9f,1.1f);
			sottoPannello.getIn();
	}

	public void resetta(){
		situazione = 0;
		posizione = 0;
		seiQui.Disable();
		seiQui.Hide();
		seiQui.gameObject.SetActive(false);
		coseDaFare.SpriteName = normale;
		coseDaFare.Disable();
		coseDaFare.Hide();
		coseDaFare.gameObject.SetActive(false);
		accendiTappo();
	}

	public void aggiungi(int sts, int ps){
		spegniTappo();
		// Only a higher status changes the marker, so status 2 (next suggested) from one scene is
		// not lowered by status 1 from another; the to-do marker appears only when map aid is on.
		if(gC.gControl.mapAid && sts > situazione){
			situazione = sts;
			coseDaFare.gameObject.SetActive(true);
			if(situazione == 2){coseDaFare.SpriteName = prossimo;}
			coseDaFare.Enable();
			coseDaFare.Show();
		}
		if(ps > posizione){
			posizione = ps;
			if(posizione == 1){
				seiQui.gameObject.SetActive(true);
				seiQui.Enable();
				seiQui.Show();
			}
		}
	}

	void spegniTappo(){
		if(!tappoOn){return;}
		tappoOn=false;
		tappo.Disable();
		tappo.Hide();
		tappo.gameObject.SetActive(false);
		bottone.Enable();
	}

	void accendiTappo(){
		if(tappoOn){return;}
		tappoOn=true;
		bottone.Disable();
		tappo.gameObject.SetActive(true);
		tappo.Show();
		tappo.Enable();
	}
}
