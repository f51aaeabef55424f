/*
 * Drives the difficulty settings panel: it loads the stored difficulty and that slot's values,
 * lets the player pick a tab and edit the values, and on OK writes them back and asks the game
 * controller to reapply difficulty everywhere. Awake registers the component with gC.gControl,
 * localizes the texts, wires the handlers and hides the panel, and pannelloIn must be called to
 * show it again. Edits live in the private int fields until OK, and Cancel only hides the panel.
 * Two flags coordinate the handlers: nomoreInput blocks input while loading and after closing, and
 * autoChange marks tab changes made by code so OnTabChanged ignores them.
 */
using UnityEngine;

using System;
using System.Xml.Serialization;

public class inGameMode : MonoBehaviour {

	public dfButton okBtn; //: 002001
	public dfButton annullaBtn; //: 002008
		
	
	public dfButton hoPenaltyCheckBtn;
	
	public dfButton helpCoolDownMinusBtn;
	public dfButton helpCoolDownPlusBtn;
	
	public dfButton suggeTempoMinusBtn;
	public dfButton suggeTempoPlusBtn;
	
	public dfButton combAidCheckBtn;
	public dfButton skipMiniCheckBtn;
	public dfButton mapAidCheckBtn;
	
	public dfButton easyBtn;
	public dfButton normalBtn;
	public dfButton hardBtn;
	public dfButton customBtn;
	
	public dfButton gameModeBtn; //: 002009A
	
	

	

	
	public dfLabel hoPenaltyCheckLbl; //: 002018
	
	public dfLabel helpCoolDownValueLbl;
	public dfLabel helpCoolDownLbl; //: 002019
	public dfLabel helpCoolDownSecsLbl;
	
	public dfLabel suggeTempoLbl; //: 002020
	public dfLabel suggeTempoValueLbl;
	public dfLabel suggeTempoSecsLbl;
	
	public dfLabel combAidCheckLbl; //: 002036
	public dfLabel skipMiniCheckLbl; //: 002017
	public dfLabel mapAidCheckLbl; //: 002035
	
	public dfLabel easyModeLbl; // 002014
	public dfLabel normalModeLbl; // 002015
	public dfLabel hardModeLbl; // 002016
	
	public dfLabel titoloLbl; //: 002009A


	public dfPanel gModePanel;

	public dfPanel easyPanel;
	public dfPanel normalPanel;
	public dfPanel hardPanel;
	public dfPanel customPanel;

	public dfPanel mapAidPanel;
	public dfPanel combAidPanel;
	public dfPanel hoPenaltyPanel;

	
	/// <summary>
	/// Tab strip whose SelectedIndex is the difficulty; its SelectedIndexChanged event drives
	/// OnTabChanged.
	/// </summary>
	public dfTabstrip tabSelezionato;
	public dfTabContainer tabContenitore;	


	public dfSprite helpCoolDownSprite;
	public dfSprite suggeTempoSprite;	

	/// <summary>
	/// Wait wheel shown while OK saves; ruota rotates it.
	/// </summary>
	public dfSprite rotella;
	public dfTweenRotation ruota;

	/// <summary>
	/// Set while pannelloIn loads values and left set after OK or Cancel; every handler returns
	/// early while it is true, and only pannelloIn and Awake clear it.
	/// </summary>
	private bool nomoreInput = false;
	/// <summary>
	/// True when the next SelectedIndexChanged comes from code setting the tab, so OnTabChanged
	/// swallows exactly one event and clears the flag.
	/// </summary>
	private bool autoChange = false;

	/// <summary>
	/// Index of the selected tab, also used as the suffix of the per-difficulty keys, e.g. diff 2
	/// reads helpcooldown_2; 3 is the custom slot that registraDati writes back.
	/// </summary>
	private int diff;
	/// <summary>
	/// Editing copies of the values read from the slot of diff; cool and sugge are kept between 3
	/// and 90 by the +/- handlers, the others are toggled between two values each.
	/// </summary>
	private int cool;
	private int sugge;
	private int skip;
	private int tap;
	private int map;
	private int comb;
	
	void Awake(){

		// Registers this instance on the controller so other code can reach the panel through
		// gestGameMode.
		gC.gControl.gestGameMode = this;
		setLanguage();
		subscribeEvents();
		// The panel starts hidden; pannelloIn shows it.
		spegniPannello();
		nomoreInput = false;
		autoChange = false;

	}

	/// <summary>
	/// Shows the panel with the stored difficulty; input stays blocked for the duration, so tab
	/// events raised while loading are undone rather than taken as player choices.
	/// </summary>
	public void pannelloIn(){
		
		nomoreInput = true;

		// The difficulty is read first because every other key is suffixed with it.
		diff = SYLADOR.GameKeys.Valuei("difficulty", "value");


		cool = SYLADOR.GameKeys.Valuei("difficulty", "helpcooldown_" + diff.ToString());
		sugge = SYLADOR.GameKeys.Valuei("difficulty", "suggetempo_" + diff.ToString());
		// A stored -1 for this time becomes 90, the top of the +/- range; the other values are
		// used as read.
		if (sugge == -1) sugge = 90;
		skip = SYLADOR.GameKeys.Valuei("difficulty", "skipminis_" + diff.ToString());
		tap = SYLADOR.GameKeys.Valuei("difficulty", "antitap_" + diff.ToString());
		map = SYLADOR.GameKeys.Valuei("difficulty", "mapaid_" + diff.ToString());
		comb = SYLADOR.GameKeys.Valuei("difficulty", "cmbaid_" + diff.ToString());

		// Controls are activated before refreshTabs sets the index and refreshPanel writes the
		// labels and sprites.
		accendiPannello();
		
		refreshTabs();
		refreshPanel();
	
		nomoreInput = false;
		// Clears autoChange in case setting the index raised no change event, so the player's next
		// tab click is not swallowed.
		autoChange = false;
	}	
	
	/// <summary>
	/// Writes the edited values into the custom slot 3 when the custom tab is selected, then stores
	/// the selected difficulty and applies it game-wide. The difficulty is written last, after the
	/// custom values, so that the reapply reads a complete slot.
	/// </summary>
	private void registraDati(){
		if (diff == 3) {
			SYLADOR.GameKeys.Seti("difficulty", cool, "helpcooldown_3");
			SYLADOR.GameKeys.Seti("difficulty", sugge, "suggetempo_3");
			SYLADOR.GameKeys.Seti("difficulty", skip, "skipminis_3");
			SYLADOR.GameKeys.Seti("difficulty", tap, "antitap_3");
			SYLADOR.GameKeys.Seti("difficulty", map, "mapaid_3");
			SYLADOR.GameKeys.Seti("difficulty", comb, "cmbaid_3");
		}
		SYLADOR.GameKeys.Seti("difficulty", diff, "value");
		gC.gControl.reSetDifficultyEverywhere();
	}
	
	/// <summary>
	/// Sets the tab to diff with autoChange raised, so the change event this causes is ignored
	/// instead of replaying sounds.
	/// </summary>
	private void refreshTabs(){
		autoChange = true;
		tabSelezionato.SelectedIndex = diff;		
	}

	/// <summary>
	/// Copies the edit fields into the labels and toggle sprites; the skip toggle shows as on when
	/// skip is 0, while the anti-tap, map and combination toggles show as on at 1.
	/// </summary>
	private void refreshPanel(){

		helpCoolDownValueLbl.Text = cool.ToString();
		suggeTempoValueLbl.Text = sugge.ToString();
		setButton(skipMiniCheckBtn,skip == 0);

		setButton(hoPenaltyCheckBtn,tap == 1);
		setButton(mapAidCheckBtn,map == 1);
		setButton(combAidCheckBtn,comb == 1);
		
	}
	

	#region - EVENTS -

	/// <summary>
	/// Three cases: a code-driven change is swallowed once; a change while input is blocked is
	/// undone 0.1 s later by ripristinoTab, with autoChange set so the restoring change is
	/// swallowed too; otherwise the new tab becomes diff. Only diff changes here, the edit fields
	/// keep the values read in pannelloIn.
	/// </summary>
	private void OnTabChanged (dfControl control, int value) {
		if (autoChange) {
			autoChange = false;
			return;			
		}
		if (nomoreInput){
			autoChange = true;			
			Invoke("ripristinoTab",0.1f);
			return;
		}

		gC.gControl.buttonSound.slPlay(0.9f,1.1f);
		gC.gControl.invSound.slPlay(0.9f,1.1f);

		diff = value;
	}

	/// <summary>
	/// Puts the tab back on diff; CancelInvoke drops any restore still pending, so several blocked
	/// clicks end in one restore.
	/// </summary>
	private void ripristinoTab (){
		tabSelezionato.SelectedIndex = diff;
		CancelInvoke("ripristinoTab");	
	}
	
	
	
	
	/// <summary>
	/// Closes without saving; nomoreInput stays set, so later clicks do nothing until pannelloIn
	/// runs again.
	/// </summary>
	private void OnAnnullaBtn (dfControl control, dfMouseEventArgs mouseEvent){
		
		if (nomoreInput)return;
		
		nomoreInput = true;

		gC.gControl.buttonSound.slPlay(0.9f,1.1f);
		gC.gControl.invSound.slPlay(0.9f,1.1f);

		spegniPannello();
	}
	
	/// <summary>
	/// Shows and spins the wait wheel, saves through registraDati, then hides the panel;
	/// spegniPannello stops the spin and deactivates the wheel again.
	/// </summary>
	private void OnOkBtn (dfControl control, dfMouseEventArgs mouseEvent){
		if (nomoreInput)return;
		
		nomoreInput = true;
		rotella.IsVisible = true;	
		ruota.Play();
		registraDati();
		
		gC.gControl.buttonSound.slPlay(0.9f,1.1f);
		gC.gControl.invSound.slPlay(0.9f,1.1f);

		spegniPannello();				
	}

	private void OnSkipMiniCheckBtn (dfControl control, dfMouseEventArgs mouseEvent){
		if (nomoreInput)return;
		
		gC.gControl.buttonSound.slPlay(0.9f,1.1f);
		
		// Toggles between 0 and -1; any other stored value is left as is, so the click only plays
		// a sound.
		if (skip == 0){ skip = -1;}
		else if (skip == -1){ skip = 0;}
		
		refreshPanel();
	}
	private void OnPenaltyCheckBtn (dfControl control, dfMouseEventArgs mouseEvent){
		if (nomoreInput)return;
		
		gC.gControl.buttonSound.slPlay(0.9f,1.1f);
		// Anti-tap toggles between 1 and -1, unlike map and combination aid, which use 1 and 0.
		if (tap == 1){ tap = -1;}
		else if (tap == -1){ tap = 1;}
		
		refreshPanel();
	}
	private void OnMapAidCheckBtn (dfControl control, dfMouseEventArgs mouseEvent){
		if (nomoreInput)return;
		
		gC.gControl.buttonSound.slPlay(0.9f,1.1f);
		// Toggles between 1 and 0; any other value stays unchanged.
		if (map == 1){ map = 0;}
		else if (map == 0){ map = 1;}
		
		refreshPanel();
	}
	private void OnCombAidCheckBtn (dfControl control, dfMouseEventArgs mouseEvent){
		if (nomoreInput)return;
		
		gC.gControl.buttonSound.slPlay(0.9f,1.1f);
		if (comb == 1){ comb = 0;}
		else if (comb == 0){ comb = 1;}
		
		refreshPanel();
	}

	private void OnHelpCoolDownPlusBtn (dfControl control, dfMouseEventArgs mouseEvent){
		if (nomoreInput)return;
		
		gC.gControl.buttonSound.slPlay(0.9f,1.1f);
		
		cool ++;
		// The cooldown never goes above 90.
		if (cool > 90 ) cool = 90;
		
		refreshPanel();
	}
	/// <summary>
	/// A double click steps by 10 and clamps, e.g. 85 + 10 = 95 becomes 90.
	/// </summary>
	private void OnHelpCoolDownPlusDoubleBtn (dfControl control, dfMouseEventArgs mouseEvent){
		if (nomoreInput)return;
		
		gC.gControl.buttonSound.slPlay(0.9f,1.1f);
		
		cool +=10;
		if (cool > 90 ) cool = 90;
		
		refreshPanel();
	}
	
	private void OnHelpCoolDownMinusBtn (dfControl control, dfMouseEventArgs mouseEvent){
		if (nomoreInput)return;
		
		gC.gControl.buttonSound.slPlay(0.9f,1.1f);
		
		cool --;
		// The cooldown never goes below 3.
		if (cool < 3 ) cool = 3;
		
		refreshPanel();
	}
	private void OnHelpCoolDownMinusDoubleBtn (dfControl control, dfMouseEventArgs mouseEvent){
		if (nomoreInput)return;
		
		gC.gControl.buttonSound.slPlay(0.9f,1.1f);
		
		// E.g. 8 - 10 = -2 is raised to the minimum 3.
		cool -=10;
		if (cool < 3 ) cool = 3;
		
		refreshPanel();
	}

	private void OnSuggeTempoPlusBtn (dfControl control, dfMouseEventArgs mouseEvent){
		if (nomoreInput)return;
		
		gC.gControl.buttonSound.slPlay(0.9f,1.1f);
		
		sugge ++;
		if (sugge > 90 ) sugge = 90;
		
		refreshPanel();
	}
	
	/// <summary>
	/// Same 10-step clamp as the cooldown, kept between 3 and 90.
	/// </summary>
	private void OnSuggeTempoPlusDoubleBtn (dfControl control, dfMouseEventArgs mouseEvent){
		if (nomoreInput)return;
		
		gC.gControl.buttonSound.slPlay(0.9f,1.1f);
		
		sugge +=10;
		if (sugge > 90 ) sugge = 90;
		
		refreshPanel();
	}	
	private void OnSuggeTempoMinusBtn (dfControl control, dfMouseEventArgs mouseEvent){
		if (nomoreInput)return;
		
		gC.gControl.buttonSound.slPlay(0.9f,1.1f);
		
		sugge --;
		if (sugge < 3 ) sugge = 3;
		
		refreshPanel();
	}
	private void OnSuggeTempoMinusDoubleBtn (dfControl control, dfMouseEventArgs mouseEvent){
		if (nomoreInput)return;
		
		gC.gControl.buttonSound.slPlay(0.9f,1.1f);
		
		sugge -=10;
		if (sugge < 3 ) sugge = 3;
		
		refreshPanel();
	}
	
		
	/// <summary>
	/// Each handler is removed before being added, so calling this again cannot attach it twice;
	/// removing a handler that is not attached does nothing.
	/// </summary>
	private void subscribeEvents () {		
		annullaBtn.Click 			-= OnAnnullaBtn;
		
		okBtn.Click 				-= OnOkBtn;
		
		skipMiniCheckBtn.Click 		-= OnSkipMiniCheckBtn;
		
		tabSelezionato.SelectedIndexChanged -= OnTabChanged;
		
		hoPenaltyCheckBtn.Click 	-= OnPenaltyCheckBtn;
		
		mapAidCheckBtn.Click 		-= OnMapAidCheckBtn;
		
		combAidCheckBtn.Click 		-= OnCombAidCheckBtn;
		
		helpCoolDownPlusBtn.Click 	-= OnHelpCoolDownPlusBtn;
		helpCoolDownMinusBtn.Click 	-= OnHelpCoolDownMinusBtn;
		
		suggeTempoPlusBtn.Click 	-= OnSuggeTempoPlusBtn;
		suggeTempoMinusBtn.Click 	-= OnSuggeTempoMinusBtn;

		helpCoolDownPlusBtn.DoubleClick 	-= OnHelpCoolDownPlusDoubleBtn;
		helpCoolDownMinusBtn.DoubleClick 	-= OnHelpCoolDownMinusDoubleBtn;
		
		suggeTempoPlusBtn.DoubleClick 	-= OnSuggeTempoPlusDoubleBtn;
		suggeTempoMinusBtn.DoubleClick 	-= OnSuggeTempoMinusDoubleBtn;


		annullaBtn.Click 			+= OnAnnullaBtn;
		
		okBtn.Click 				+= OnOkBtn;
		
		skipMiniCheckBtn.Click 		+= OnSkipMiniCheckBtn;
		
		tabSelezionato.SelectedIndexChanged += OnTabChanged;
		
		hoPenaltyCheckBtn.Click 	+= OnPenaltyCheckBtn;
		
		mapAidCheckBtn.Click 		+= OnMapAidCheckBtn;
		
		combAidCheckBtn.Click 		+= OnCombAidCheckBtn;
		
		helpCoolDownPlusBtn.Click 	+= OnHelpCoolDownPlusBtn;
		helpCoolDownMinusBtn.Click 	+= OnHelpCoolDownMinusBtn;
		
		suggeTempoPlusBtn.Click 	+= OnSuggeTempoPlusBtn;
		suggeTempoMinusBtn.Click 	+= OnSuggeTempoMinusBtn;

		helpCoolDownPlusBtn.DoubleClick 	+= OnHelpCoolDownPlusDoubleBtn;
		helpCoolDownMinusBtn.DoubleClick 	+= OnHelpCoolDownMinusDoubleBtn;
		
		suggeTempoPlusBtn.DoubleClick 	+= OnSuggeTempoPlusDoubleBtn;
		suggeTempoMinusBtn.DoubleClick 	+= OnSuggeTempoMinusDoubleBtn;
	}

	/// <summary>
	/// Detaches every handler that subscribeEvents attaches.
	/// </summary>
	public void unSubscribeEvents () {
		
		annullaBtn.Click 			-= OnAnnullaBtn;
		
		okBtn.Click 				-= OnOkBtn;
		
		skipMiniCheckBtn.Click 		-= OnSkipMiniCheckBtn;
		
		tabSelezionato.SelectedIndexChanged -= OnTabChanged;
		
		hoPenaltyCheckBtn.Click 	-= OnPenaltyCheckBtn;
		
		mapAidCheckBtn.Click 		-= OnMapAidCheckBtn;
		
		combAidCheckBtn.Click 		-= OnCombAidCheckBtn;
		
		helpCoolDownPlusBtn.Click 	-= OnHelpCoolDownPlusBtn;
		helpCoolDownMinusBtn.Click 	-= OnHelpCoolDownMinusBtn;
		
		suggeTempoPlusBtn.Click 	-= OnSuggeTempoPlusBtn;
		suggeTempoMinusBtn.Click 	-= OnSuggeTempoMinusBtn;

		helpCoolDownPlusBtn.DoubleClick 	-= OnHelpCoolDownPlusDoubleBtn;
		helpCoolDownMinusBtn.DoubleClick 	-= OnHelpCoolDownMinusDoubleBtn;
		
		suggeTempoPlusBtn.DoubleClick 	-= OnSuggeTempoPlusDoubleBtn;
		suggeTempoMinusBtn.DoubleClick 	-= OnSuggeTempoMinusDoubleBtn;


	}
	#endregion - EVENTS -
	
	
	
	/// <summary>
	/// Fills the labels and button texts from babel.trd keys.
	/// </summary>
	private void setLanguage () {		
		
		hoPenaltyCheckLbl.Text = babel.trd("l002018");
		helpCoolDownLbl.Text = babel.trd("l002019");
		suggeTempoLbl.Text = babel.trd("l002020");


		
		combAidCheckLbl.Text = babel.trd("l002036");

		skipMiniCheckLbl.Text = babel.trd("l002017");
		mapAidCheckLbl.Text = babel.trd("l002035");

		// An @ in the mode descriptions becomes a blank line between paragraphs.
		easyModeLbl.Text = babel.trd("l002014").Replace("@","\n\n");
		normalModeLbl.Text = babel.trd("l002015").Replace("@","\n\n");
		hardModeLbl.Text = babel.trd("l002016").Replace("@","\n\n");
		
		
		
		
		titoloLbl.Text = babel.trd("l002009A");


		// Button captions get a trailing space appended.
		okBtn.Text = babel.trd("l002001") + " ";
		annullaBtn.Text = babel.trd("l002008") + " ";

		easyBtn.Text = babel.trd("l002010") + " ";
		normalBtn.Text = babel.trd("l002011") + " ";
		hardBtn.Text = babel.trd("l002012") + " ";
		customBtn.Text = babel.trd("l002013") + " ";
		gameModeBtn.Text = babel.trd("l002009A") + " ";


	}

	/// <summary>
	/// The pressed sprite is always the opposite of the background, so true shows toggle_down at
	/// rest and toggle_up while pressed.
	/// </summary>
	private void setButton (dfButton btn, bool status) {
		
		if (status) {
			btn.BackgroundSprite = "toggle_down";
			btn.PressedSprite = "toggle_up";
		} else {
			btn.BackgroundSprite = "toggle_up";
			btn.PressedSprite = "toggle_down";			
		}		
	}	

	#region

	/// <summary>
	/// Activates the GameObjects of all controls, then enables them; the wait wheel is left enabled
	/// but invisible, with its rotation stopped, until OK shows it.
	/// </summary>
	private void accendiPannello(){
		okBtn.gameObject.SetActive(true);
		annullaBtn.gameObject.SetActive(true);
		
		
		hoPenaltyCheckBtn.gameObject.SetActive(true);
		
		helpCoolDownMinusBtn.gameObject.SetActive(true);
		helpCoolDownPlusBtn.gameObject.SetActive(true);
		
		suggeTempoMinusBtn.gameObject.SetActive(true);
		suggeTempoPlusBtn.gameObject.SetActive(true);
		
		combAidCheckBtn.gameObject.SetActive(true);
		skipMiniCheckBtn.gameObject.SetActive(true);
		mapAidCheckBtn.gameObject.SetActive(true);
		
		easyBtn.gameObject.SetActive(true);
		normalBtn.gameObject.SetActive(true);
		hardBtn.gameObject.SetActive(true);
		customBtn.gameObject.SetActive(true);
		
		
		
		
		hoPenaltyCheckLbl.gameObject.SetActive(true);
		
		helpCoolDownValueLbl.gameObject.SetActive(true);
		helpCoolDownLbl.gameObject.SetActive(true);
		helpCoolDownSecsLbl.gameObject.SetActive(true);
		
		suggeTempoLbl.gameObject.SetActive(true);
		suggeTempoValueLbl.gameObject.SetActive(true);
		suggeTempoSecsLbl.gameObject.SetActive(true);
		
		combAidCheckLbl.gameObject.SetActive(true);
		skipMiniCheckLbl.gameObject.SetActive(true);
		mapAidCheckLbl.gameObject.SetActive(true);
		
		easyModeLbl.gameObject.SetActive(true);
		normalModeLbl.gameObject.SetActive(true);
		hardModeLbl.gameObject.SetActive(true);
		
		titoloLbl.gameObject.SetActive(true);

		easyPanel.gameObject.SetActive(true);
		normalPanel.gameObject.SetActive(true);
		hardPanel.gameObject.SetActive(true);
		customPanel.gameObject.SetActive(true);

		mapAidPanel.gameObject.SetActive(true);
		combAidPanel.gameObject.SetActive(true);
		hoPenaltyPanel.gameObject.SetActive(true);

		
		helpCoolDownSprite.gameObject.SetActive(true);
		suggeTempoSprite.gameObject.SetActive(true);
		
		
		
		tabSelezionato.gameObject.SetActive(true);
		tabContenitore.gameObject.SetActive(true);
		

		gModePanel.gameObject.SetActive(true);
		
		rotella.gameObject.SetActive(true);



		okBtn.Enable();
		annullaBtn.Enable();
		
		
		hoPenaltyCheckBtn.Enable();
		
		helpCoolDownMinusBtn.Enable();
		helpCoolDownPlusBtn.Enable();
		
		suggeTempoMinusBtn.Enable();
		suggeTempoPlusBtn.Enable();
		
		combAidCheckBtn.Enable();
		skipMiniCheckBtn.Enable();
		mapAidCheckBtn.Enable();
		
		easyBtn.Enable();
		normalBtn.Enable();
		hardBtn.Enable();
		customBtn.Enable();
		
		
		
		
		hoPenaltyCheckLbl.Enable();
		
		helpCoolDownValueLbl.Enable();
		helpCoolDownLbl.Enable();
		helpCoolDownSecsLbl.Enable();
		
		suggeTempoLbl.Enable();
		suggeTempoValueLbl.Enable();
		suggeTempoSecsLbl.Enable();
		
		combAidCheckLbl.Enable();
		skipMiniCheckLbl.Enable();
		mapAidCheckLbl.Enable();
		
		easyModeLbl.Enable();
		normalModeLbl.Enable();
		hardModeLbl.Enable();
		
		titoloLbl.Enable();
		
		easyPanel.Enable();
		normalPanel.Enable();
		hardPanel.Enable();
		customPanel.Enable();

		mapAidPanel.Enable();
		combAidPanel.Enable();
		hoPenaltyPanel.Enable();
		
		helpCoolDownSprite.Enable();
		suggeTempoSprite.Enable();

		tabSelezionato.Enable();
		tabContenitore.Enable();
		
		gModePanel.Enable();

		rotella.Enable();
		rotella.IsVisible = false;	
		
		ruota.Stop();
	}

	/// <summary>
	/// Reverse of accendiPannello: disables every control, stops the wheel's rotation, then
	/// deactivates the GameObjects. The wheel is made visible before its GameObject is deactivated.
	/// </summary>
	private void spegniPannello(){
		okBtn.Disable();
		annullaBtn.Disable();
		
		
		hoPenaltyCheckBtn.Disable();
		
		helpCoolDownMinusBtn.Disable();
		helpCoolDownPlusBtn.Disable();
		
		suggeTempoMinusBtn.Disable();
		suggeTempoPlusBtn.Disable();
		
		combAidCheckBtn.Disable();
		skipMiniCheckBtn.Disable();
		mapAidCheckBtn.Disable();
		
		easyBtn.Disable();
		normalBtn.Disable();
		hardBtn.Disable();
		customBtn.Disable();

		hoPenaltyCheckLbl.Disable();
		
		
		helpCoolDownValueLbl.Disable();
		helpCoolDownLbl.Disable();
		helpCoolDownSecsLbl.Disable();
		
		suggeTempoLbl.Disable();
		suggeTempoValueLbl.Disable();
		suggeTempoSecsLbl.Disable();
		
		combAidCheckLbl.Disable();
		skipMiniCheckLbl.Disable();
		mapAidCheckLbl.Disable();
		
		easyModeLbl.Disable();
		normalModeLbl.Disable();
		hardModeLbl.Disable();
		
		titoloLbl.Disable();

		easyPanel.Disable();
		normalPanel.Disable();
		hardPanel.Disable();
		customPanel.Disable();

		mapAidPanel.Disable();
		combAidPanel.Disable();
		hoPenaltyPanel.Disable();
		
		helpCoolDownSprite.Disable();
		suggeTempoSprite.Disable();

		tabSelezionato.Disable();
		tabContenitore.Disable();
		
		gModePanel.Disable();
		
		rotella.Disable();
		rotella.IsVisible = true;

		ruota.Stop();

		okBtn.gameObject.SetActive(false);
		annullaBtn.gameObject.SetActive(false);
		
		hoPenaltyCheckBtn.gameObject.SetActive(false);
		
		helpCoolDownMinusBtn.gameObject.SetActive(false);
		helpCoolDownPlusBtn.gameObject.SetActive(false);
		
		suggeTempoMinusBtn.gameObject.SetActive(false);
		suggeTempoPlusBtn.gameObject.SetActive(false);
		
		combAidCheckBtn.gameObject.SetActive(false);
		skipMiniCheckBtn.gameObject.SetActive(false);
		mapAidCheckBtn.gameObject.SetActive(false);
		
		easyBtn.gameObject.SetActive(false);
		normalBtn.gameObject.SetActive(false);
		hardBtn.gameObject.SetActive(false);
		customBtn.gameObject.SetActive(false);


		
		hoPenaltyCheckLbl.gameObject.SetActive(false);
		
		helpCoolDownValueLbl.gameObject.SetActive(false);
		helpCoolDownLbl.gameObject.SetActive(false);
		helpCoolDownSecsLbl.gameObject.SetActive(false);
		
		suggeTempoLbl.gameObject.SetActive(false);
		suggeTempoValueLbl.gameObject.SetActive(false);
		suggeTempoSecsLbl.gameObject.SetActive(false);
		
		combAidCheckLbl.gameObject.SetActive(false);
		skipMiniCheckLbl.gameObject.SetActive(false);
		mapAidCheckLbl.gameObject.SetActive(false);
		
		easyModeLbl.gameObject.SetActive(false);
		normalModeLbl.gameObject.SetActive(false);
		hardModeLbl.gameObject.SetActive(false);
		
		titoloLbl.gameObject.SetActive(false);

		easyPanel.gameObject.SetActive(false);
		normalPanel.gameObject.SetActive(false);
		hardPanel.gameObject.SetActive(false);
		customPanel.gameObject.SetActive(false);

		mapAidPanel.gameObject.SetActive(false);
		combAidPanel.gameObject.SetActive(false);
		hoPenaltyPanel.gameObject.SetActive(false);

		
		helpCoolDownSprite.gameObject.SetActive(false);
		suggeTempoSprite.gameObject.SetActive(false);
		
		tabSelezionato.gameObject.SetActive(false);
		tabContenitore.gameObject.SetActive(false);
		
		gModePanel.gameObject.SetActive(false);
		
		rotella.gameObject.SetActive(false);

	}
	
	#endregion

}
