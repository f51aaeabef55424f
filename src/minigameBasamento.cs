/*
 * A placement puzzle that ends when six area keys hold six fixed item names. On the first visit,
 * Start empties all six keys, subscribes to key events and clears nomore. On later visits it only
 * sets nomore. Each key event for one of these six areas re-reads all six values and calls
 * gameDone when every value matches. gameDone blocks further checks and forces the reward event.
 * One second later, doGameDone closes the view, plays the sound, stores the completion flag and
 * removes six items from the slots.
 */
using UnityEngine;
using SYLADOR;

public class minigameBasamento : MonoBehaviour
{
	public basamentoReset breset;
	public basamentoSkip skip;
	public ente closeme;
	public AudioSource suono;
	public glowReward rewardo;
	bool nomore;
	
	void Start()
	{
		// Once the completion key is 1, the rest of Start is skipped, so no key handler is
		// attached and nomore is true.
		if(GameKeys.Valuei("minigame_basamento_completato")==0) {
			// Each area key is set twice, once plainly and once with the "bring" argument, and
			// both are cleared so the puzzle starts empty.
			GameKeys.Set("area_u_1_contained", string.Empty);
			GameKeys.Set("area_u_1_contained", string.Empty, "bring");
			GameKeys.Set("area_u_2_contained", string.Empty);
			GameKeys.Set("area_u_2_contained", string.Empty, "bring");
			GameKeys.Set("area_u_3_contained", string.Empty);
			GameKeys.Set("area_u_3_contained", string.Empty, "bring");

			GameKeys.Set("area_v_1_contained", string.Empty);
			GameKeys.Set("area_v_1_contained", string.Empty, "bring");
			GameKeys.Set("area_v_2_contained", string.Empty);
			GameKeys.Set("area_v_2_contained", string.Empty, "bring");
			GameKeys.Set("area_v_3_contained", string.Empty);
			GameKeys.Set("area_v_3_contained", string.Empty, "bring");

			CMLGameKeys.OnKeyEvent += OnKeyEventHappened;
			gC.gControl.AbbandonaScena += OnLeaveScene;
			nomore = false;
		} else { 
			nomore = true;
		}
	}
	
	void OnKeyEventHappened(object source, SYLADOREvent e)
	{
		// Blocks checks after gameDone and during the one-second wait before doGameDone.
		if(nomore) return;
		// vedi se matcha
		cmlData data = source as cmlData;
		// Only changes to the six area keys trigger the check, so unrelated key events cost
		// nothing.
		if (data.data_type == "area_u_1_contained"
		    || data.data_type == "area_u_2_contained"
		    || data.data_type == "area_u_3_contained"
		    || data.data_type == "area_v_1_contained"
		    || data.data_type == "area_v_2_contained"
		    || data.data_type == "area_v_3_contained")
		{
			// The check runs after every change and needs all six values at once, so the order of
			// placement does not matter. A single wrong area blocks the win.
			if(GameKeys.Value("area_u_1_contained")=="drago_u_right"
			   && GameKeys.Value("area_u_2_contained")=="gallo_u_left"
			   && GameKeys.Value("area_u_3_contained")=="grifone_u_right"
			   && GameKeys.Value("area_v_1_contained")=="gallo_d_right"
			   && GameKeys.Value("area_v_2_contained")=="gallo_d_left"
			   && GameKeys.Value("area_v_3_contained")=="drago_d_right")
				gameDone();
		}
	}
	
	public void OnLeaveScene(object source, SYLADOREvent e)
	{
		CMLGameKeys.OnKeyEvent -= OnKeyEventHappened;
		gC.gControl.AbbandonaScena -= OnLeaveScene;
	}
	
	public void gameDone()
	{
		// nomore is set before the delay so that key events in the next second cannot start
		// gameDone again.
		nomore = true;
		sC.lastSelection = null;
		rewardo.forceEvent();
		Invoke ("doGameDone", 1.0f);
	}
	
	void doGameDone()
	{
		closeme.tappedOut();
		if(suono && !suono.isPlaying)
			suono.slPlay();
		// With this flag stored as 1, Start skips the setup on any later visit.
		GameKeys.Seti("minigame_basamento_completato", 1);
		// togli roba
		gC.gControl.slotRemove("foglio_1");
		gC.gControl.slotRemove("foglio_2");
		gC.gControl.slotRemove("foglio_3");
		gC.gControl.slotRemove("fogli");
		gC.gControl.slotRemove("matita_01");
		gC.gControl.slotRemove("gomma");
	}
}
