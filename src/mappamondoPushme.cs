/*
 * A toggleable marker in the globe sequence minigame. Its state lives in GameKeys under id, where
 * "1" means pressed and the pulsante sprite is hidden. Awake clears a stored "1" so the marker
 * starts off, in step with the master's empty pressed list. Start registers the marker with the
 * master through setupMe so that gameReset can find it. A tap that lands on it first in sorting
 * order toggles it. setMeOn and setMeOff update the key and the sprite and then call addMe or
 * removeMe, and each of these makes the master re-check the sequence. setOff changes the key and
 * sprite without notifying the master, because gameReset clears its own list.
 */
using UnityEngine;
using SYLADOR;

public class mappamondoPushme : MonoBehaviour
{
	// elemento base
	public string id;
	public mappamondoMaster master;
	public SpriteRenderer pulsante;
	public AudioSource suono;
	bool noclick; 
	RaycastHit2D hitter;
	RaycastHit2D[] hit;		
	mappamondoPushme hitMe;
	int myinst;
	
	/// <summary>
	/// This reads master, so master must already be assigned in the inspector before Awake runs.
	/// </summary>
	void Awake()
	{
		// aggiungi appena possibile
		if(master.minigameNotComplete() && GameKeys.Valuei(id)==1) {
			GameKeys.Set(id, "0");
			pulsante.enabled = true;
		}
	}
	
	void Start()
	{
		if(master.minigameNotComplete()) {
			// base
			myinst = transform.GetInstanceID();
			sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += OnTap;
			gC.gControl.AbbandonaScena += OnLeaveScene;
			noclick = false;
			master.setupMe(this);
		}
	}
	
	/// <summary>
	/// Maps the key to the sprite again on every enable: "1" hides it, any other value shows it.
	/// </summary>
	void OnEnable()
	{
		// applica sempre lo stato
		if(master.minigameNotComplete()) {
			if(GameKeys.Valuei(id)==1)
				pulsante.enabled = false;
			else
				pulsante.enabled = true;
		}
	}
	
	public void OnTap(TapGesture gesture)
	{
		if(master.minigameNotComplete() && !noclick && !gC.overlayOps && !sC.noInput && !gC.guiOps) {
			// raytrek
			hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.Position), Vector2.zero);
			if(hit.Length == 0) return;
			// quale ha l'order in layer maggiore?
			hitter = hit[0];
			for (int i=0; i<hit.Length; i++) {
				if(hit[i].collider.renderer.sortingOrder>hitter.collider.renderer.sortingOrder)
					hitter = hit [i];
			}
			// se ho colpito me stesso
			hitMe = hitter.transform.GetComponent<mappamondoPushme>();
			// The instance id keeps every other marker from reacting to the same tap.
			if(hitMe is mappamondoPushme && hitMe.transform.GetInstanceID()==myinst) {
				noclick = true;
				// pickup corretto
				if(GameKeys.Valuei(id)==1)
					setMeOff();
				else
					setMeOn();
				Invoke ("clickPickOff", 0.1f);
			}
		}
	}
	
	void setMeOn()
	{
		// pickup attivo..
		if(suono!=null && !suono.isPlaying)
			suono.slPlay();
		// accendi
		GameKeys.Set(id, "1");
		// The sprite is the unpressed look, so it is hidden while the marker is on.
		pulsante.enabled = false;
		// aggiungi alla seq
		master.addMe(this);
	}
	
	void setMeOff()
	{
		// pickup attivo..
		if(suono!=null && !suono.isPlaying)
			suono.slPlay();
		// spegni
		GameKeys.Set(id, "0");
		pulsante.enabled = true;
		// togli dalla seq
		master.removeMe(this);
	}
	
	/// <summary>
	/// Called by master.gameReset for each pressed id, so it must not call removeMe while the
	/// master iterates and clears its list.
	/// </summary>
	public void setOff()
	{
		// pickup attivo..
		if(suono!=null && !suono.isPlaying)
			suono.slPlay();
		// spegni
		GameKeys.Set(id, "0");
		pulsante.enabled = true;
	}
	
	void clickPickOff()
	{
		noclick = false;
	}
	
	public void OnLeaveScene(object source, SYLADOREvent e)
	{
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;
		gC.gControl.AbbandonaScena -= OnLeaveScene;
	}
}
