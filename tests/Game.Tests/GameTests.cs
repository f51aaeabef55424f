/*
 * Drives gC's in-game GUI and the rules beneath it end to end. Each test starts a game with
 * World.NewGame, optionally passing a builder (Map, Guide, Tabs, Tutor or Mask) that wires extra
 * GUI pieces onto gC. It then seeds nodes, translations and rules, enters a scene, and advances
 * clicks, taps and simulated time through Host. Assertions check game keys, GUI text, prefs and
 * save files. Text, Rule and Tutorial add to shared lists, so every test calls them after
 * World.NewGame, and Italian wraps a run in the it-IT culture to check number parsing on a comma
 * locale.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// In-scene jobs S17..S32: the GUI of gC (task list, map, clock, back, menu, options, difficulty,
// tutorial, guide, captions), saving, the data rules, music, overlays and the 3D tunnel. Then the rules they rest on.
public class GameTests
{
	/// <summary>
	/// Shorthand for the single gC instance that the GUI tests click through.
	/// </summary>
	static gC G { get { return gC.gControl; } }

	// A translation of indicelingue: English and Italian.
	static void Text(string code, string en, string it = "")
	{
		// A node keyed by the text code holds one string per language. Italian defaults to empty,
		// which S26's fallback test relies on.
		cmlData n = babel.Traduzione.AddNode(code);
		n.Set("English", en);
		n.Set("Italian", it);
	}

	/// <summary>
	/// The level name alone is not enough: the scene must also report sC.started before the test
	/// goes on.
	/// </summary>
	static bool Reach(string scene, float seconds = 5f) { return Host.RunUntil(() => Application.loadedLevelName == scene && sC.started, seconds); }

	/// <summary>
	/// The task shows in taskelems at once, but its notice waits dly = 0.5 s, so 1.5 s is enough. A
	/// zero moves the task from taskelems to the fatti field.
	/// </summary>
	[Fact]
	public void S17_a_task_key_adds_the_task_with_its_notice_and_a_zero_takes_it_out()
	{
		World.NewGame();
		Text("l900001", "Find the letter");
		World.Node("task_lettera", "type=task", "desc=l900001", "dly=0.5");
		World.Enter("Studio_Test");
		UDEA.GameKeys.Seti("task_lettera", 1);
		Assert.Equal("task_lettera", World.V("taskelems"));
		Host.RunSeconds(1.5f);
		Assert.Equal("Find the letter", G.taskNotifyTxt.Text);
		Assert.True(Host.Click(G.mapBtn));
		Host.RunSeconds(1.5f);
		// The task list prefixes each entry with "- ".
		Assert.Equal("- Find the letter", G.taskListElenco.Text);
		UDEA.GameKeys.Seti("task_lettera", 0);
		Assert.Equal("", World.V("taskelems"));
		Assert.Equal("task_lettera", World.V("taskelems", "fatti"));
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// The clock works only with orologio_completo and lanterna_accesa set. A click turns daystate
	/// to 0, swaps the status sprite to night and routes through vuota to the scene named by clock.
	/// </summary>
	[Fact]
	public void S19_with_the_lantern_lit_the_clock_turns_day_to_night_and_loads_the_scene_of_the_other_hour()
	{
		World.NewGame();
		World.Node("Torre_Test", "clock=Torre_Notte", "destd=Piazza_Test");
		UDEA.GameKeys.Seti("orologio_completo", 1);
		UDEA.GameKeys.Seti("lanterna_accesa", 1);
		// Registering the target scene lets the route through vuota actually load it.
		Scene.Register("Torre_Notte");
		World.Enter("Torre_Test");
		Assert.Equal("day", G.statu.SpriteName);
		Assert.True(Host.Click(G.clockBtn));
		Assert.Equal(0, World.K("daystate"));
		Assert.Equal("night", G.statu.SpriteName);
		Assert.Equal("Torre_Notte", World.V("vuotadest"));
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "vuota", 3f));
		Assert.True(Reach("Torre_Notte"));
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// With daystate left as a new game sets it, back uses destd, so destn is ignored here.
	/// </summary>
	[Fact]
	public void S20_by_day_the_back_button_goes_through_vuota_to_the_day_destination()
	{
		World.NewGame();
		World.Node("Cortile_Test", "destd=Strada_Test", "destn=Vicolo_Test");
		Scene.Register("Strada_Test");
		World.Enter("Cortile_Test");
		Assert.True(Host.Click(G.backBtn));
		Assert.Equal("Strada_Test", World.V("vuotadest"));
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "vuota", 3f));
		Assert.True(Reach("Strada_Test"));
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// The menu sets noinput to 1 and disables help.
	/// </summary>
	[Fact]
	public void S21_the_menu_blocks_input_and_main_menu_saves_and_returns_to_the_title()
	{
		World.NewGame();
		PlayerPrefs.SetInt("qck", 1);
		World.Enter("Salotto_Test");
		Assert.True(Host.Click(G.menuBtn));
		Assert.Equal(1, World.K("noinput"));
		Assert.False(G.helpBtn.IsEnabled);
		Host.RunSeconds(1f);
		// The save file is deleted first, so its existence afterwards proves the main menu button
		// wrote it.
		File.Delete(World.Save("_gamestate.txt"));
		Assert.True(Host.Click(G.mainMenuBtn));
		Assert.True(File.Exists(World.Save("_gamestate.txt")));
		// The qck pref set before entering must be reset to 0 by leaving to the title.
		Assert.Equal(0, PlayerPrefs.GetInt("qck"));
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "preloader", 5f));
		Assert.Null(UDEA.GameKeys);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// Trace: the effects volume starts at 0.5 and one plus click makes it 0.6, shown with two
	/// decimals. The scene source set to 0.8 then plays at 0.8 × 0.6 = 0.48, and OK writes 0.6 to
	/// the prefs file.
	/// </summary>
	[Fact]
	public void S22_options_raise_the_effects_volume_of_the_scene_sounds_and_OK_saves_it_in_the_prefs()
	{
		World.NewGame();
		UDEA.GameKeys.Setf("audioSFXvolume", 0.5f);
		sourceAudio amb = null;
		World.Enter("Bottega_Test", plane =>
		{
			GameObject go = new GameObject("ambiente");
			go.SetActive(false);
			go.AddComponent<AudioSource>().volume = 0.8f;
			amb = Scene.Make<sourceAudio>("ambiente", null, null, go);
			go.SetActive(true);
		});
		Assert.True(Host.Click(G.optionsBtn));
		Assert.True(Host.Click(G.sfxPlusBtn));
		Assert.Equal("0.60", G.sfxVolValue.Text);
		Assert.Equal(0.48f, amb.GetComponent<AudioSource>().volume, 3);
		Assert.True(Host.Click(G.optionsOkBtn));
		Assert.False(G.panOptions.IsVisible);
		// The prefs file is named from the user and userPrefs, joined by an underscore, and is
		// read with the same encryption flag.
		saveme.LoadFile(saveopts.user + "_" + saveopts.userPrefs, saveopts.isSavemeEncrypted);
		Assert.Equal(0.6f, saveme.GetData<float>("sfxvolume"), 3);
		Assert.Empty(Host.Errors);
	}

	// GUI pieces as the loader scene holds them. A child control of name under parent, with extra components.
	static GameObject Ctl<T>(string name, Transform parent, params Type[] more) where T : Component
	{
		// The new control is parented under parent before any component is added, then gets T
		// followed by each extra type in order.
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.AddComponent<T>();
		foreach (Type t in more) go.AddComponent(t);
		return go;
	}

	// The map under gC.panMap: one district (mapArea) opening its panel (mapPanel, under the mapNotify) with one
	// button per scene (mapElem; every visited scene has one, as gC.OnRealMapButton's single walk needs) and the jump
	// button (mapButton); the fades bound to the panels' Opacity.
	static void Map(gC g, params string[] scenes)
	{
		// The map fade drives panMap's Opacity.
		g.mainMapTween.Target = g.panMap;
		g.mainMapTween.PropertyName = "Opacity";
		GameObject root = new GameObject("quartieri");
		// The district root stays inactive until its notice, panel, area, scene buttons and jump
		// button are all in place.
		root.SetActive(false);
		root.transform.parent = g.panMap.transform;
		GameObject note = Ctl<dfLabel>("notifica", root.transform, typeof(dfTweenFloat));
		root.AddComponent<mapNotify>().notificaObj = note;
		GameObject pan = Ctl<dfPanel>("pannello_centro", root.transform, typeof(dfTweenFloat));
		pan.GetComponent<dfTweenFloat>().PropertyName = "Opacity";
		mapPanel panel = pan.AddComponent<mapPanel>();
		GameObject area = Ctl<dfButton>("area_centro", root.transform);
		Covers(area.transform);
		mapArea ma = area.AddComponent<mapArea>();
		ma.id = "area_centro";
		ma.sottoPannello = panel;
		foreach (string sc in scenes)
		{
			GameObject el = Ctl<dfButton>(sc, pan.transform);
			Covers(el.transform);
			mapElem me = el.AddComponent<mapElem>();
			me.id = sc;
			me.quartiere = ma;
		}
		Ctl<dfButton>("backBtn", pan.transform);
		GameObject jump = Ctl<dfButton>("jumpBtn", pan.transform);
		Ctl<dfSprite>("transito", jump.transform, typeof(dfTweenVector2), typeof(dfTweenVector3), typeof(dfTweenFloat));
		Ctl<dfLabel>("label", jump.transform);
		jump.AddComponent<mapButton>();
		root.SetActive(true);
	}
	/// <summary>
	/// Every area and scene button gets the same three sprite children.
	/// </summary>
	static void Covers(Transform t) { foreach (string n in new[] { "seiqui", "tappo", "cosedafare" }) Ctl<dfSprite>(n, t); }

	/// <summary>
	/// The map button stays disabled until mappattiva is set and about a second has passed. A
	/// visited scene's button shows its scene name as the sprite but cannot be clicked until its
	/// district is opened. The jump button then shows the scene's translated description and
	/// travels through vuota.
	/// </summary>
	[Fact]
	public void S18_the_map_unlocks_opens_on_the_visited_scenes_and_travels_to_one_through_vuota()
	{
		World.NewGame(g => Map(g, "Due_Canti_01", "Mappa_A", "Mappa_B"));
		Text("l900010", "The old square");
		World.Node("Mappa_A", "dscrscn=l900010");
		World.Enter("Mappa_A");
		World.Enter("Mappa_B");
		Assert.False(G.realMapBtn.IsEnabled);
		UDEA.GameKeys.Seti("mappattiva", 1);
		Host.RunSeconds(1.5f);
		Assert.True(Host.Click(G.realMapBtn));
		Host.RunSeconds(1.5f);
		Assert.True(gC.overlayOps);
		mapElem a = G.elementiMappe.First(m => m.id == "Mappa_A");
		dfButton aBtn = a.GetComponent<dfButton>();
		Assert.Equal("Mappa_A", aBtn.BackgroundSprite);
		Assert.False(aBtn.CanClick);
		Assert.True(Host.Click(G.elementiArea[0].GetComponent<dfButton>()));
		Host.RunSeconds(1.5f);
		Assert.True(Host.Click(aBtn));
		Host.RunSeconds(1.5f);
		mapButton jump = G.elementiJumpButton[0];
		Assert.Equal("Mappa_A", jump.GetComponent<dfButton>().BackgroundSprite);
		Assert.Equal("The old square", jump.GetComponentInChildren<dfLabel>().Text);
		Assert.True(Host.Click(jump.GetComponent<dfButton>()));
		Assert.Equal("Mappa_A", World.V("vuotadest"));
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "vuota", 3f));
		Assert.True(Reach("Mappa_A"));
		Assert.Empty(Host.Errors);
	}

	// The guide as the loader scene holds it: index and content panels inside panGuide, two zoomable pictures in the
	// content; the fade bound to panGuide's Opacity.
	static void Guide(gC g)
	{
		// The guide fade drives panGuide's Opacity.
		g.panGuideTween.Target = g.panGuide;
		g.panGuideTween.PropertyName = "Opacity";
		g.panGuideIndice.transform.parent = g.panGuide.transform;
		g.panGuideContent.transform.parent = g.panGuide.transform;
		// Two zoomable pictures, matching the two names listed on the test's guide page.
		g.spriteScreensGuida = new guidaPix[2];
		for (int i = 0; i < 2; i++)
		{
			GameObject px = Ctl<dfButton>("pix" + i, g.panGuideContent.transform, typeof(dfTweenVector2), typeof(dfTweenVector3));
			Ctl<dfTextureSprite>("foto", px.transform);
			g.spriteScreensGuida[i] = px.AddComponent<guidaPix>();
		}
	}

	/// <summary>
	/// Page 00001's fields fill the head, text and page labels. Its comma-separated pix list
	/// becomes guida/scale and guida/soffitta, with the space after the comma dropped.
	/// </summary>
	[Fact]
	public void S25_the_guide_button_opens_the_index_and_a_jump_shows_the_page_with_its_pictures()
	{
		World.NewGame(Guide);
		Text("l900030", "Contents");
		Text("l900031", "Stairs");
		Text("l900032", "Climb the stairs to reach the loft.");
		World.Fill(guidoGuidi.Guidelist.AddNode("00000"), "head=l900030");
		World.Fill(guidoGuidi.Guidelist.AddNode("00001"), "head=l900031", "desc=l900032", "pag=2/2", "pix=scale, soffitta");
		// The index's jump to page 1 (made once the pages are there: it takes its caption from page 1 at its Start).
		Ctl<dfButton>("vaiPag1", G.panGuideIndice.transform).AddComponent<guidaJump>().JumpPage = 1;
		World.Enter("Scala_Test");
		Assert.False(G.panGuide.gameObject.activeSelf);
		Assert.True(Host.Click(G.guideBtn));
		Host.RunSeconds(1.5f);
		Assert.True(gC.overlayOps);
		Assert.True(G.panGuide.IsVisibleInHierarchy);
		dfButton jump = G.panGuideIndice.GetComponentInChildren<guidaJump>().GetComponent<dfButton>();
		Assert.Equal("Stairs", jump.Text);
		Assert.True(Host.Click(jump));
		Assert.Equal("Stairs", G.guidaHead.Text);
		Assert.Equal("Climb the stairs to reach the loft.", G.guidaContent.Text);
		Assert.Equal("2/2", G.guidaPag.Text);
		Assert.Equal(new[] { "guida/scale", "guida/soffitta" }, G.spriteScreensGuida.Select(p => p.GetComponentInChildren<dfTextureSprite>().Texture.name));
		dfButton pix = G.spriteScreensGuida[0].GetComponent<dfButton>();
		Assert.True(Host.Click(pix));
		// After the zoom and 1.5 s, the picture button is enabled again.
		G.jumpGuida(1);	// the page is shown again while the picture zooms
		Host.RunSeconds(1.5f);
		Assert.True(pix.IsEnabled);
		Assert.True(Host.Click(G.guideCloseBtn));
		Host.RunSeconds(1.5f);
		Assert.False(gC.overlayOps);
		Assert.False(G.panGuide.gameObject.activeSelf);
		Assert.Empty(Host.Errors);
	}

	// The difficulty panel's four buttons are the tabs of its tab strip, in order.
	static void Tabs(gC g)
	{
		// The children's order sets the tab indices: easy 0, normal 1, hard 2, custom 3. That is
		// why custom is stored as difficulty 3.
		inGameMode m = g.gestGameMode;
		foreach (dfButton b in new[] { m.easyBtn, m.normalBtn, m.hardBtn, m.customBtn }) b.transform.parent = m.tabSelezionato.transform;
	}

	/// <summary>
	/// Trace: the cooldown starts at 10 and one plus click on custom makes it 11. The skip-minigame
	/// check stores skipminis_3 = -1 and sets sC.noMiniSkip. OK stores difficulty 3 in the keys,
	/// the prefs file and the game state file.
	/// </summary>
	[Fact]
	public void S23_a_custom_difficulty_set_in_the_panel_is_stored_saved_and_applied_everywhere()
	{
		World.NewGame(Tabs);
		World.Enter("Soffitta_Test");
		inGameMode m = G.gestGameMode;
		Assert.True(Host.Click(G.gameModeBtn));
		Assert.Equal("10", m.helpCoolDownValueLbl.Text);
		Assert.True(Host.Click(m.customBtn));
		Assert.True(Host.Click(m.helpCoolDownPlusBtn));
		Assert.True(Host.Click(m.skipMiniCheckBtn));
		Assert.Equal("11", m.helpCoolDownValueLbl.Text);
		Assert.True(Host.Click(m.okBtn));
		Assert.Equal(3, World.K("difficulty"));
		Assert.Equal(11, World.K("difficulty", "helpcooldown_3"));
		Assert.Equal(-1, World.K("difficulty", "skipminis_3"));
		Assert.True(sC.noMiniSkip);
		saveme.LoadFile(saveopts.user + "_" + saveopts.userPrefs, saveopts.isSavemeEncrypted);
		Assert.Equal(3, saveme.GetData<int>("difficulty"));
		Assert.Equal(11, saveme.GetData<int>("helpcooldown"));
		Assert.Contains("helpcooldown_3=11", File.ReadAllText(World.Save("_gamestate.txt")));
		Assert.Empty(Host.Errors);
	}

	// The tutorial pieces as the GUI holds them: the box a DF panel, the blocking sprite and the arrow prefabs (kept
	// objects out of the way, as assets are).
	static void Tutor(gC g)
	{
		// The test tutorial needs a DF panel on the box, since S24 reads the box's GuiPosition
		// from it.
		g.tutorBox.gameObject.AddComponent<dfPanel>();
		GameObject block = Scene.Sprite("bloccoTutor", null);
		block.transform.position = new Vector3(500, 500, 0);
		block.AddComponent<BoxCollider2D>().size = new Vector2(40, 40);
		block.AddComponent<tutorBlock>();
		// DontDestroyOnLoad keeps the block and arrow templates alive across the scene loads that
		// follow. They sit at (500, 500), away from the scene being tapped.
		UnityEngine.Object.DontDestroyOnLoad(block);
		g.bloccoTutor = block;
		GameObject arrow = new GameObject("freccia");
		arrow.transform.position = new Vector3(500, 500, 0);
		Ctl<dfSprite>("punta", arrow.transform);
		UnityEngine.Object.DontDestroyOnLoad(arrow);
		g.frecciaBase = arrow;
	}

	/// <summary>
	/// A tutorial entry keyed by code, with the given key=value fields.
	/// </summary>
	static cmlData Tutorial(string code, params string[] fields) { return World.Fill(docet.Tutorlist.AddNode(code), fields); }

	/// <summary>
	/// Entering Carrozza_01 opens t0000 at once and records it in tutorialLevel's fatti list. Box
	/// text and position come from msg and boxpos, one arrow points at menuBtn, and layord = 50
	/// sets the block's sorting order. Tapping the blocking sprite keeps the tutorial open. Only OK
	/// closes it, one frame later, setting the actout key to 1 and removing the arrow and the
	/// block.
	/// </summary>
	[Fact]
	public void S24_the_carriage_opens_tutorial_t0000_with_its_box_block_and_arrow_and_OK_closes_it()
	{
		World.NewGame(Tutor);
		Text("l900020", "Tap the menu to pause.");
		Tutorial("t0000", "value=0", "isBlock=1", "layord=50", "layname=Default", "boxpos=(120, 80, 0)", "msg=l900020",
			"actout=tutorial_menu_visto", "ritardo=0.5", "nfrec=1", "frec_0=ui@menuBtn", "frot_0=90");
		World.Enter("Carrozza_01");
		Assert.True(sC.tutoOpen);
		Assert.Contains("t0000", World.V("tutorialLevel", "fatti").Split(','));
		Assert.Equal("Tap the menu to pause.", G.tutorBox.testo.Text);
		Assert.Equal(new Vector2(120, 80), G.tutorBox.GetComponent<dfPanel>().GuiPosition);
		GameObject[] arrows = GameObject.FindGameObjectsWithTag("tutoArrow");
		Assert.Single(arrows);
		Assert.Equal(G.menuBtn.transform.position, arrows[0].transform.position);
		tutorBlock block = sC.screenController.scenaBase.GetComponentInChildren<tutorBlock>();
		Assert.Equal(50, block.GetComponent<SpriteRenderer>().sortingOrder);
		World.Tap(block);
		Assert.True(sC.tutoOpen);
		Assert.True(Host.Click(G.tutorBox.okBtn));
		Host.Frame();
		Assert.False(sC.tutoOpen);
		Assert.Equal(1, World.K("tutorial_menu_visto"));
		Assert.Empty(GameObject.FindGameObjectsWithTag("tutoArrow"));
		Assert.Null(sC.screenController.scenaBase.GetComponentInChildren<tutorBlock>());
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// The label uses the Italian text because sysLang is Italian, while the voice clip name keeps
	/// English. Showing the caption turns txc from 1 to 0.
	/// </summary>
	[Fact]
	public void S26_a_scene_caption_shows_in_the_players_language_with_its_English_voice()
	{
		World.NewGame();
		Text("l900040", "The door is locked.", "La porta è chiusa.");
		World.Node("Portone_Test", "txt=l900040", "txc=1");
		sC.sysLang = "Italian";
		World.Enter("Portone_Test");
		Assert.Equal("La porta è chiusa.", G.ttx.GetComponent<dfLabel>().Text);
		Assert.Equal(0, World.K("Portone_Test", "txc"));
		AudioSource voce = G.ttx.speakerSource;
		Assert.Equal("dub/English_l900040", voce.clip.name);
		Assert.True(Host.RunUntil(() => voce.isPlaying, 2f));
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// The files are deleted so that each existence check proves the save wrote it. A limbo item
	/// whose value is 0 comes back by the save, as value 1 and a slot in the inventory.
	/// </summary>
	[Fact]
	public void S27_saving_writes_the_three_files_with_this_scene_to_start_from_and_brings_limbo_items_home()
	{
		World.NewGame();
		World.Enter("Ingresso_Test");
		string[] files = { "_gamestate.txt", "_actionlist.txt", "_combinerlist.txt" };
		foreach (string f in files) File.Delete(World.Save(f));
		World.Node("ombrello", "type=item", "value=0", "limbo=1");
		Assert.True(Host.Click(G.menuBtn));
		Assert.True(Host.Click(G.saveBtn));
		foreach (string f in files) Assert.True(File.Exists(World.Save(f)), f);
		Assert.Equal("Ingresso_Test", World.V("startscena"));
		Assert.Contains("value=Ingresso_Test", File.ReadAllText(World.Save("_gamestate.txt")));
		Assert.Equal(1, World.K("ombrello"));
		Assert.Contains(G.invScrl.GetComponentsInChildren<slot>(), sl => sl.id == "ombrello");
		Assert.Empty(Host.Errors);
	}

	// Runs under an Italian device's locale, whose decimal separator is a comma.
	static void Italian(Action run)
	{
		// The culture is restored in finally, so a failing assertion inside cannot leave the comma
		// locale on for later tests.
		CultureInfo locale = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("it-IT");
		try { run(); }
		finally { CultureInfo.CurrentCulture = locale; }
	}

	// A rule of the ActionList.
	static cmlData Rule(string id, params string[] fields) { return World.Fill(aK.Actions.AddNode("action"), fields.Concat(new[] { "id=" + id }).ToArray()); }

	/// <summary>
	/// Order matters: the requirement set while the rule is still locked does not count. The step
	/// key opens the rule, and setting the requirement again completes it and runs =, which sets
	/// porta_aperta to 1.
	/// </summary>
	[Fact]
	public void S29_a_rule_opens_when_its_step_key_is_set_and_acts_when_its_requirement_is_met()
	{
		World.NewGame();
		World.Enter("Cantina_Test");
		cmlData r = Rule("r1", "sts=locked", "stp=leva_abbassata", "rqr=chiave_girata", "act== porta_aperta 1");
		UDEA.GameKeys.Seti("chiave_girata", 1);
		Assert.Equal("locked", r.String("sts"));
		UDEA.GameKeys.Seti("leva_abbassata", 1);
		Assert.Equal("open", r.String("sts"));
		UDEA.GameKeys.Seti("chiave_girata", 1);
		Assert.Equal("complete", r.String("sts"));
		Assert.Equal(1, World.K("porta_aperta"));
		// Values are written with a dot, whatever the device's locale.
		Italian(() =>
		{
			// Under it-IT, "0.5" must still parse as one half rather than fail or be read as 5.
			Rule("r3", "sts=open", "rqr=bilancia", "act== peso 0.5");
			UDEA.GameKeys.Seti("bilancia", 1);
			Assert.Equal(0.5f, UDEA.GameKeys.Valuef("peso"));
		});
		// A carriage whose token unlocks settles; the other keeps swaying.
		World.Piece<carrozzaMover>(null, "carrozza_a", 0, 0, m => m.tokenControllo = "carrozza_a_ferma");
		carrozzaMover b = World.Piece<carrozzaMover>(null, "carrozza_b", 3, 0, m => m.tokenControllo = "carrozza_b_ferma");
		Host.RunSeconds(0.5f);
		UDEA.GameKeys.Seti("carrozza_a_ferma", 1);
		Host.RunSeconds(3f);
		float z = b.transform.localEulerAngles.z;
		Host.RunSeconds(2f);
		Assert.NotEqual(z, b.transform.localEulerAngles.z);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// Scene actions run when the scene is entered, and object actions run on a tap. Both must read
	/// 0.5 and 0.25 with a dot under the comma locale.
	/// </summary>
	[Fact]
	public void S29_scene_and_object_actions_read_their_numbers_with_a_dot_on_a_comma_locale_too()
	{
		World.NewGame();
		Italian(() =>
		{
			World.Node("Cantina_Test", "act== luce 0.5");
			World.Node("lanterna", "value=1", "act== olio 0.25");
			ente lanterna = null;
			World.EnterLarge("Cantina_Test", p => lanterna = World.Ente(p, "lanterna", dt.tp.ITEMREQ, 0, 0));
			Assert.Equal(0.5f, UDEA.GameKeys.Valuef("luce"));
			World.Tap(lanterna);
			Assert.Equal(0.25f, UDEA.GameKeys.Valuef("olio"));
		});
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void S30_a_fadeto_rule_brings_in_track_2_on_the_beat_and_records_it()
	{
		World.NewGame();
		World.Enter("Chiesa_Test");
		musicManager mm = sC.mM;
		AudioSource[] src = mm.GetComponents<AudioSource>();
		Assert.Contains(src, a => a.isPlaying && a.clip == mm.clips[0].clip);
		// Tracks last minutes; at 120 bpm in 4 a bar is 2 s, whatever the track's length.
		foreach (musicManager.brani b in mm.clips) b.clip.length = 120f;
		AudioSource first = src.First(a => a.isPlaying);
		// The wait lines the test up with the start of a bar, so the rule below fires within 0.1 s
		// of it.
		Assert.True(Host.RunUntil(() => first.time % 2f < 0.1f, 3f));
		Rule("m1", "sts=open", "rqr=campana", "act=mscore fadeto 2");
		UDEA.GameKeys.Seti("campana", 1);
		// currentmusic changes at once, but the new track waits for the bar to end: not yet at 1
		// s, and by 3.5 s track 2 plays and track 0 has stopped.
		Assert.Equal(2, World.K("currentmusic"));
		Host.RunSeconds(1f);
		Assert.DoesNotContain(src, a => a.isPlaying && a.clip == mm.clips[2].clip);	// the bar is not over
		Host.RunSeconds(2.5f);
		Assert.Contains(src, a => a.isPlaying && a.clip == mm.clips[2].clip);
		Assert.DoesNotContain(src, a => a.isPlaying && a.clip == mm.clips[0].clip);
		// Called directly, this switch to track 3 is playing within 0.5 s and is recorded in
		// currentmusic.
		mm.mGetinNow(3, true);
		Host.RunSeconds(0.5f);
		Assert.Equal(3, World.K("currentmusic"));
		Assert.Contains(src, a => a.isPlaying && a.clip == mm.clips[3].clip);
		Assert.Empty(Host.Errors);
	}

	// The scenes of the conspirators' mask, as gC's inspector names them.
	static void Mask(gC g)
	{
		// The mask scene, the scene before it, and the key that marks the mask as worn.
		g.scenaMaskCongiurato = "Congiura_Test";
		g.scenaPreMaskCongiurato = "Anticamera_Test";
		g.tokenMascheraAttiva = "maschera_indossata";
	}

	/// <summary>
	/// Entering the mask scene with the mask key already set shows the overlay at full opacity. The
	/// arm appears only when the clip event calls vaiABraccio, and leaving hides the overlay within
	/// 1.5 s.
	/// </summary>
	[Fact]
	public void S31_with_the_mask_on_its_scene_shows_the_mask_overlay_and_a_clip_brings_in_the_arm()
	{
		World.NewGame(Mask);
		UDEA.GameKeys.Seti("maschera_indossata", 1);
		toolScript tool = null;
		World.Enter("Congiura_Test", plane => tool = Scene.Make<toolScript>("anim", plane));
		Assert.True(G.maskCongiuObj.activeSelf);
		Assert.Equal(1f, G.maskCongiuObj.GetComponent<dfTextureSprite>().Opacity);
		Assert.False(G.braccioPlayer.activeSelf);
		tool.vaiABraccio();
		Assert.True(G.braccioPlayer.activeSelf);
		Assert.True(G.braccioPlayer.GetComponent<dfTweenFloat>().IsPlaying);
		World.Enter("Strada_Test");
		Host.RunSeconds(1.5f);
		Assert.False(G.maskCongiuObj.activeSelf);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// With 3dg = 1, back goes through the tunnel scene instead of vuota, and stores the
	/// destination in tunneldest and startscena. The light takes its colour from the tnl_ entry for
	/// the destination, with alpha 1. Skip stays unclickable until raccogliDati has run and 1.5 s
	/// have passed, and using it loads the destination, turns the main camera back on and reports
	/// Tunnel3DSkip.
	/// </summary>
	[Fact]
	public void S32_back_through_the_3D_tunnel_and_its_skip_loads_the_destination()
	{
		World.NewGame();
		World.Tunnel();
		World.Node("Ponte_Test", "destd=Fiume_Test", "3dg=1");
		World.Node("tunneldest", "tnl_Fiume_Test=(0.5,0.25,1)");
		Scene.Register("Fiume_Test");
		World.Enter("Ponte_Test");
		Assert.True(Host.Click(G.backBtn));
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "tunnel", 3f));
		Host.RunSeconds(1f);
		Assert.Equal("Fiume_Test", World.V("tunneldest"));
		Assert.Equal("Fiume_Test", World.V("startscena"));
		Assert.False(sC.cameraMain.enabled);
		Assert.Equal(new Color(0.5f, 0.25f, 1f, 1f), UnityEngine.Object.FindObjectOfType<Light>().color);
		Assert.False(G.skipBtn.CanClick);
		UnityEngine.Object.FindObjectOfType<fineTunnel>().raccogliDati();
		Host.RunSeconds(1.5f);
		Assert.True(Host.Click(G.skipBtn));
		Assert.True(Reach("Fiume_Test"));
		Assert.True(sC.cameraMain.enabled);
		Assert.Contains(UnityEngine.Cloud.Analytics.UnityAnalytics.Events, e => e.Key == "Tunnel3DSkip");
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void S32_the_tunnel_light_takes_its_stored_colour_on_a_comma_locale_too()
	{
		// The tunnel is loaded directly, with tunneldest already naming the destination. The
		// stored colour "(0.5,0.25,1)" must give the same light colour under it-IT.
		Italian(() =>
		{
			World.NewGame();
			World.Tunnel();
			World.Node("tunneldest", "value=Fiume_Test", "tnl_Fiume_Test=(0.5,0.25,1)");
			Application.LoadLevel("tunnel");
			Host.RunSeconds(0.5f);
			Assert.Equal(new Color(0.5f, 0.25f, 1f, 1f), UnityEngine.Object.FindObjectOfType<Light>().color);
		});
		Assert.Empty(Host.Errors);
	}

	// ---- the rules the jobs rest on ----

	[Fact]
	public void S17_a_task_seen_once_never_comes_back_and_its_removal_notice_waits_dlyo()
	{
		World.NewGame();
		World.Node("task_pozzo", "type=task", "desc=l000602", "dly=0", "dlyo=1");
		World.Enter("Pozzo_Test");
		UDEA.GameKeys.Seti("task_pozzo", 1);
		Host.RunSeconds(3f);
		UDEA.GameKeys.Seti("task_pozzo", 0);
		Host.RunSeconds(0.5f);
		Assert.False(G.taskNotifyTxt.gameObject.activeSelf);
		Host.RunSeconds(1f);
		Assert.True(G.taskNotifyTxt.gameObject.activeSelf);
		Assert.Equal("l000603", G.taskNotifTitle.Text);
		UDEA.GameKeys.Seti("task_pozzo", 1);
		Assert.Equal("", World.V("taskelems"));
		Assert.Equal("task_pozzo", World.V("taskelems", "fatti"));
	}

	/// <summary>
	/// At night, with no lantern, the clock shows code l000034, sets task_trovalanterna and leaves
	/// daystate at 0. Back takes destn, and because noback names that scene, back cannot be clicked
	/// there.
	/// </summary>
	[Fact]
	public void S19_S20_without_the_lantern_the_clock_asks_for_it_and_by_night_back_takes_destn_unless_noback()
	{
		World.NewGame();
		UDEA.GameKeys.Seti("orologio_completo", 1);
		UDEA.GameKeys.Seti("daystate", 0);
		World.Node("Vicolo_Test", "clock=Vicolo_Giorno", "destd=Piazza_Test", "destn=Osteria_Test");
		World.Node("noback", "value=Osteria_Test");
		Scene.Register("Osteria_Test");
		World.Enter("Vicolo_Test");
		Assert.True(Host.Click(G.clockBtn));
		Assert.Equal("l000034", G.ttx.GetComponent<dfLabel>().Text);
		Assert.Equal(1, World.K("task_trovalanterna"));
		Assert.Equal(0, World.K("daystate"));
		Assert.True(Host.Click(G.backBtn));
		Assert.Equal("Osteria_Test", World.V("vuotadest"));
		Assert.True(Reach("Osteria_Test"));
		Assert.False(Host.Click(G.backBtn));
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// The last save's text is read first, so the exit without saving can be checked against it
	/// after a key changes.
	/// </summary>
	[Fact]
	public void S21_resume_gives_input_back_and_exit_without_saving_leaves_the_last_save()
	{
		World.NewGame();
		World.Enter("Salotto_Test");
		string saved = File.ReadAllText(World.Save("_gamestate.txt"));
		Assert.True(Host.Click(G.menuBtn));
		Assert.True(Host.Click(G.resumeBtn));
		Assert.Equal(0, World.K("noinput"));
		Assert.False(sC.gameRunning);
		Assert.True(G.menuBtn.IsEnabled);
		UDEA.GameKeys.Seti("candela_accesa", 1);
		Assert.True(Host.Click(G.exitNoSave));
		Assert.True(Host.QuitRequested);
		Assert.Equal(saved, File.ReadAllText(World.Save("_gamestate.txt")));
	}

	/// <summary>
	/// Ten double clicks each way pin the cooldown at 90 and then at 3. Cancel keeps difficulty 0
	/// and helpcooldown_3 at 10, and the panel reopens at 10 on tab 0.
	/// </summary>
	[Fact]
	public void S23_cancel_keeps_the_stored_difficulty_and_the_cooldown_stays_within_3_to_90()
	{
		World.NewGame(Tabs);
		World.Enter("Soffitta_Test");
		inGameMode m = G.gestGameMode;
		Assert.True(Host.Click(G.gameModeBtn));
		for (int i = 0; i < 10; i++) Host.DoubleClick(m.helpCoolDownPlusBtn);
		Assert.Equal("90", m.helpCoolDownValueLbl.Text);
		for (int i = 0; i < 10; i++) Host.DoubleClick(m.helpCoolDownMinusBtn);
		Assert.Equal("3", m.helpCoolDownValueLbl.Text);
		Assert.True(Host.Click(m.customBtn));
		Assert.True(Host.Click(m.annullaBtn));
		Assert.Equal(0, World.K("difficulty"));
		Assert.Equal(10, World.K("difficulty", "helpcooldown_3"));
		Assert.True(Host.Click(G.gameModeBtn));
		Assert.Equal("10", m.helpCoolDownValueLbl.Text);
		Assert.Equal(0, m.tabSelezionato.SelectedIndex);
		// Confirming with the normal tab selected leaves the stored custom cooldown of 42
		// untouched.
		UDEA.GameKeys.Seti("difficulty", 42, "helpcooldown_3");	// the player's own custom cooldown
		Assert.True(Host.Click(m.okBtn));
		Assert.Equal(42, World.K("difficulty", "helpcooldown_3"));
	}

	/// <summary>
	/// t0199 already has value 1, so passo_1 opens nothing. The dopen rule waits 0.5 s: the
	/// tutorial is closed at 0.25 s and open at 0.75 s. A tap on a scene object closes it, and
	/// t0101 does not open a second time. Skip closes t0102 and sets tutorialLevel to -1, after
	/// which t0103 does not open.
	/// </summary>
	[Fact]
	public void S24_rules_open_tutorials_once_within_the_level_a_scene_tap_closes_and_skip_ends_them()
	{
		World.NewGame(Tutor);
		foreach (string t in new[] { "t0101", "t0102", "t0103" }) Tutorial(t, "value=0", "msg=l000602");
		Tutorial("t0199", "value=1", "msg=l000602");
		Rule("a", "sts=open", "rqr=passo_1", "act=tutor open t0199");
		Rule("b", "sts=open", "rqr=passo_2", "act=tutor dopen t0101@0.5");
		Rule("c", "sts=open", "rqr=passo_3", "act=tutor open t0101");
		Rule("d", "sts=open", "rqr=passo_4", "act=tutor open t0102");
		Rule("e", "sts=open", "rqr=passo_5", "act=tutor open t0103");
		ente quadro = null;
		World.Enter("Galleria_Test", plane => quadro = World.Ente(plane, "quadro", dt.tp.NA, 0, 0));
		UDEA.GameKeys.Seti("passo_1", 1);
		Host.RunSeconds(0.5f);
		Assert.False(sC.tutoOpen);
		UDEA.GameKeys.Seti("passo_2", 1);
		Host.RunSeconds(0.25f);
		Assert.False(sC.tutoOpen);
		Host.RunSeconds(0.5f);
		Assert.True(sC.tutoOpen);
		World.Tap(quadro);
		Assert.False(sC.tutoOpen);
		UDEA.GameKeys.Seti("passo_3", 1);
		Host.RunSeconds(0.5f);
		Assert.False(sC.tutoOpen);
		UDEA.GameKeys.Seti("passo_4", 1);
		Host.RunSeconds(0.5f);
		Assert.True(Host.Click(G.tutorBox.skipBtn));
		Assert.False(sC.tutoOpen);
		Assert.Equal(-1, World.K("tutorialLevel"));
		UDEA.GameKeys.Seti("passo_5", 1);
		Host.RunSeconds(0.5f);
		Assert.False(sC.tutoOpen);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// The Italian text is empty, so the line falls back to English. After 2.5 s the label is at
	/// full opacity.
	/// </summary>
	[Fact]
	public void S26_a_clip_dialogue_falls_back_to_English_ranges_pick_a_line_and_unknown_codes_are_empty()
	{
		// The dialogue's fade drives its label's Opacity, as in the GUI.
		World.NewGame(g => g.dlg.GetComponent<dfTweenFloat>().PropertyName = "Opacity");
		Text("l900050", "Who goes there?");
		Text("l000051", "Hello");
		Text("l000052", "Good evening");
		sC.sysLang = "Italian";
		dialogueAnimEvent clip = null;
		World.Enter("Ponte_Test", plane => clip = Scene.Make<dialogueAnimEvent>("guardia", plane));
		clip.showDialogue("l900050");
		Host.RunSeconds(2.5f);
		Assert.Equal("Who goes there?", G.dlg.GetComponent<dfLabel>().Text);
		Assert.Equal(1f, G.dlg.GetComponent<dfLabel>().Opacity);
		// "51@52" picks l000051 or l000052. Ten draws give only their two texts, and an unknown
		// code gives an empty string.
		for (int i = 0; i < 10; i++) Assert.Contains(babel.trd("51@52"), new[] { "Hello", "Good evening" });
		Assert.Equal("", babel.trd("l999999"));
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// Entering Stanza_Letto writes no save file. The savgam action run by the rule writes one that
	/// starts from this scene, sets startscena and sets partenza_grafica to 1.
	/// </summary>
	[Fact]
	public void S27_the_savgam_action_saves_where_entering_the_three_unsaved_scenes_does_not()
	{
		World.NewGame();
		File.Delete(World.Save("_gamestate.txt"));
		UDEA.GameKeys.Seti("bastonedapasseggio_inserito", 1);
		Rule("s", "sts=open", "rqr=letto_rifatto", "act=savgam x x");
		World.Enter("Stanza_Letto");
		Assert.False(File.Exists(World.Save("_gamestate.txt")));
		UDEA.GameKeys.Seti("letto_rifatto", 1);
		Assert.Equal("Stanza_Letto", World.V("startscena"));
		Assert.Equal(1, World.K("partenza_grafica"));
		Assert.Contains("value=Stanza_Letto", File.ReadAllText(World.Save("_gamestate.txt")));
	}

	/// <summary>
	/// A limbo item with uses is in the inventory on entering. One key set opens the locked rule
	/// without stp but does not run its action, leaves the rule with a malformed second action open
	/// with w unset, and keeps the rule whose step needs value 2 locked.
	/// </summary>
	[Fact]
	public void S29_rules_stall_without_a_requirement_or_with_a_bad_action_and_a_used_single_sheet_leaves()
	{
		World.NewGame();
		World.Node("fogli", "type=item", "value=0", "limbo=1", "usi=1");
		World.Enter("Scrittoio_Test");
		Assert.Contains(G.invScrl.GetComponentsInChildren<slot>(), sl => sl.id == "fogli");
		cmlData noReq = Rule("n", "sts=locked", "act== x 1");
		cmlData bad = Rule("b", "sts=open", "rqr=inchiostro", "act== w 1,= y");
		cmlData two = Rule("t", "sts=locked", "stp=inchiostro=2", "rqr=inchiostro", "act== z 1");
		UDEA.GameKeys.Seti("inchiostro", 1);
		Assert.Equal("open", noReq.String("sts"));
		Assert.Equal("open", bad.String("sts"));
		Assert.Equal("locked", two.String("sts"));
		Assert.Equal(0, World.K("x"));
		Assert.Equal(0, World.K("w"));
		// Setting usi to -1 empties the item: by the next frame its value is 0 and its slot is
		// gone.
		UDEA.GameKeys.Seti("fogli", -1, "usi");
		Host.Frame();
		Assert.Equal(0, World.K("fogli"));
		Assert.DoesNotContain(G.invScrl.GetComponentsInChildren<slot>(), sl => sl.id == "fogli");
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// The clue plays on the last audio source and leaves currentmusic at 0. Pause stops every
	/// other source, and replay brings track 0 back. The end-game change plays track 1 at once
	/// without recording it in currentmusic.
	/// </summary>
	[Fact]
	public void S30_a_clue_plays_on_the_comment_channel_pause_and_replay_fade_and_the_end_game_cut_is_not_recorded()
	{
		World.NewGame();
		toolScript tool = null;
		World.Enter("Chiesa_Test", plane => tool = Scene.Make<toolScript>("anim", plane));
		musicManager mm = sC.mM;
		AudioSource[] src = mm.GetComponents<AudioSource>();
		Rule("c", "sts=open", "rqr=indizio", "act=mscore clue 3");
		Rule("p", "sts=open", "rqr=silenzio", "act=mscore pause x");
		Rule("r", "sts=open", "rqr=ripresa", "act=mscore replay x");
		foreach (musicManager.brani b in mm.clips) b.clip.length = 120f;
		UDEA.GameKeys.Seti("indizio", 1);
		Host.RunSeconds(2.5f);
		Assert.Equal(mm.clips[3].clip, src[src.Length - 1].clip);
		Assert.Equal(0, World.K("currentmusic"));
		UDEA.GameKeys.Seti("silenzio", 1);
		Host.RunSeconds(1.5f);
		Assert.DoesNotContain(src.Take(src.Length - 1), a => a.isPlaying);
		UDEA.GameKeys.Seti("ripresa", 1);
		Host.RunSeconds(1.5f);
		Assert.Contains(src, a => a.isPlaying && a.clip == mm.clips[0].clip);
		tool.cambiaMusicaEndGame(1);
		Assert.Contains(src, a => a.isPlaying && a.clip == mm.clips[1].clip);
		Assert.Equal(0, World.K("currentmusic"));
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// In a scene that is neither the mask scene nor the one before it, putting the mask on shows
	/// nothing. In the pre-mask scene the overlay appears with its fade playing.
	/// </summary>
	[Fact]
	public void S31_in_the_pre_mask_scene_the_mask_comes_in_when_put_on_there_but_not_elsewhere()
	{
		World.NewGame(Mask);
		World.Enter("Cortile_Test");
		UDEA.GameKeys.Seti("maschera_indossata", 1);
		Assert.False(G.maskCongiuObj.activeSelf);
		UDEA.GameKeys.Seti("maschera_indossata", 0);
		World.Enter("Anticamera_Test");
		UDEA.GameKeys.Seti("maschera_indossata", 1);
		Assert.True(G.maskCongiuObj.activeSelf);
		Assert.True(G.maskCongiuObj.GetComponent<dfTweenFloat>().IsPlaying);
	}
}
