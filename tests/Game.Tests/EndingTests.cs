/*
 * Exercises the game's ending and end-of-demo scenes through the Host, World and Scene helpers,
 * then asserts what each step leaves behind. RegisterCoda and EnterSurvey build scene contents in
 * code before a test reaches them. EnterSurvey stores the picture carousel and the quit button in
 * static fields, which the two questionnaire tests read afterwards, so each of those tests calls
 * it first. Every test ends by asserting that Host.Errors is empty, so an error logged at any step
 * fails it.
 */
using System;
using System.Linq;
using MMT;
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using Xunit;

public class EndingTests
{
	// "coda" as its scene holds it: finalScript with its title art (centerMeOnTitle children, one of them the
	// credits "endscredits" with endcreditslista), the stand-alone video object with its audio, the movie.
	static void RegisterCoda()
	{
		// The builder runs when the coda scene loads. The root is kept inactive while components
		// are added and their fields set, and is switched on only at the end, so nothing on it is
		// enabled half-wired.
		Host.RegisterScene("coda", 40, () =>
		{
			GameObject go = new GameObject("coda");
			go.SetActive(false);
			Scene.Make<finalScript>("coda", null, f =>
			{
				f.numeroElementi = 2;
				f.objStndAlone.AddComponent<SpriteRenderer>();
				f.objStndAlone.AddComponent<AudioSource>().clip = new AudioClip();
				f.objStndAlone.SetActive(false);
				f.handVideo.BlankLength = 4f;
				GameObject art = Scene.Sprite("fine", f.transform);
				art.SetActive(false);
				art.AddComponent<centerMeOnTitle>();
				GameObject credits = Scene.Sprite("endscredits", f.transform);
				credits.SetActive(false);
				credits.AddComponent<centerMeOnTitle>();
				// The credits component goes on the credits sprite itself. E1 later finds it with
				// GetComponentsInChildren(true) and requires exactly one.
				Scene.Make<endcreditslista>("endscredits", null, c =>
				{
					// Music and scroll last far longer than the few seconds E1 waits, so both are
					// still playing when it checks them.
					c.musica.clip = new AudioClip { length = 120f };
					c.scroll.clipLength = 60f;
				}, credits);
			}, go);
			go.SetActive(true);
			// The true flag includes inactive objects, so the title art and the credits, both
			// switched off when they were made, are switched back on here after the root is
			// active.
			foreach (centerMeOnTitle c in go.GetComponentsInChildren<centerMeOnTitle>(true)) c.gameObject.SetActive(true);
		});
	}

	/// <summary>
	/// This returns null until the coda scene has loaded, which is why E1 calls it only after
	/// waiting for that level name.
	/// </summary>
	static finalScript Coda() { return UnityEngine.Object.FindObjectOfType<finalScript>(); }

	// The last game scene's animation reaches its clip event toolScript.cambiaScena("coda"). The ending leaves
	// docet.Tutorlist and guidoGuidi.Guidelist set (only the other lists are nulled): the next game's loader loads them
	// again into the same objects, which LoadFile replaces, so nothing is doubled.
	[Fact]
	public void E1_the_ending_plays_the_movie_clears_the_game_rolls_the_credits_and_a_tap_returns_to_the_title()
	{
		World.NewGame();
		RegisterCoda();
		toolScript tool = null;
		World.EnterLarge("Finale_Test", plane => tool = Scene.Make<toolScript>("finale", plane));
		// The tutorial and guide lists are captured before the ending, together with their counts.
		// Both must be non-empty, so the identity and count checks after the next game loads
		// actually mean something.
		CML tuto = docet.Tutorlist;
		int nTuto = tuto.Count, nGuide = guidoGuidi.Guidelist.Count;
		Assert.True(nTuto > 0 && nGuide > 0);
		tool.cambiaScena("coda");
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "coda", 10f));
		MobileMovieTexture movie = Coda().handVideo;
		// The test waits for playback first, so the teardown checks below describe the state while
		// the movie plays.
		Assert.True(Host.RunUntil(() => movie.IsPlaying, 5f));
		Assert.Contains(UnityAnalytics.Events, e => e.Key == "EndGame");
		Assert.Null(GameObject.Find("UI Root"));
		Assert.Null(GameObject.Find("occluder"));
		Assert.Null(sC.cameraMain.GetComponent<sC>());
		// Game keys are still present when the movie starts and must be gone within 6 s. The game
		// state is therefore cleared during the movie, not before it.
		Assert.NotNull(UDEA.GameKeys);
		Assert.True(Host.RunUntil(() => UDEA.GameKeys == null, 6f));
		Assert.Null(aK.Actions);
		Assert.Null(CMB.Combiner);
		Assert.Null(HelpManager.Hints);
		Assert.Null(babel.Traduzione);
		// Single throws, failing the test, if the coda holds no credits component or more than
		// one.
		endcreditslista credits = Coda().GetComponentsInChildren<endcreditslista>(true).Single();
		Assert.True(Host.RunUntil(() => credits.gameObject.activeInHierarchy, 3f));
		Assert.True(credits.musica.isPlaying);
		Assert.True(credits.scroll.isPlaying);
		// A tap at this screen point ends the credits and must bring back the preloader within 4
		// s, with no game keys left.
		Host.Tap(new Vector2(500, 400));
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "preloader", 4f));
		Assert.Null(UDEA.GameKeys);
		Scene.PressStart();
		// The result of this wait is not asserted. The test then skips the intro and requires
		// Due_Canti_01 to load and start within 10 s.
		Host.RunUntil(() => Application.loadedLevelName != "preloader", 5f);
		Scene.SkipIntro();
		Assert.True(Host.RunUntil(() => sC.started && Application.loadedLevelName == "Due_Canti_01", 10f));
		// The same list object with the same counts shows that loading the new game replaced the
		// entries instead of appending to them.
		Assert.Same(tuto, docet.Tutorlist);
		Assert.Equal(nTuto, docet.Tutorlist.Count);
		Assert.Equal(nGuide, guidoGuidi.Guidelist.Count);
		Assert.Empty(Host.Errors);
	}

	// The end-of-demo scene: the questionnaire page, its picture carousel (three pictures) and its button.
	static surveyMasterCycler cycler;
	static surveyButton button;
	static void EnterSurvey()
	{
		World.NewGame();
		World.EnterLarge("Questionario_Test", plane =>
		{
			Scene.Make<surveyPage>("survey", plane);
			Scene.Make<UnityAnalitycsEvent>("surveyEvent", plane);
			GameObject go = new GameObject("pictures");
			go.SetActive(false);
			go.transform.parent = plane;
			// The inactive pictures root is passed as the cycler's object, so the cycler wakes
			// only when that root is activated below, by which time elementi already holds all
			// three cyclers.
			cycler = Scene.Make<surveyMasterCycler>("pictures", null, m =>
			{
				// Front, middle and back sorting orders are 10, 5 and 1. Pictures move from x = -3
				// to x = 3 at unchanged scale, and the second carousel test compares against
				// exactly these fields.
				m.orderAvanti = 10; m.orderMezzo = 5; m.orderDietro = 1;
				m.orgPos = new Vector3(-3f, 0f, 0f); m.destPos = new Vector3(3f, 0f, 0f);
				m.orgScale = m.destScale = Vector3.one;
				m.elementi = new System.Collections.Generic.List<surveyCycler>();
				for (int i = 0; i < 3; i++)
				{
					GameObject pic = Scene.Sprite("pic" + i, go.transform);
					// Each picture gets a collider so that World.Tap can hit it.
					pic.AddComponent<BoxCollider2D>();
					m.elementi.Add(pic.AddComponent<surveyCycler>());
				}
			}, go);
			go.SetActive(true);
			GameObject b = Scene.Sprite("fine_demo", plane);
			// The button sits at y = -5, clear of the empty spot at y = 5 that E2 taps.
			b.transform.localPosition = new Vector3(0f, -5f, 0f);
			b.AddComponent<BoxCollider2D>();
			button = b.AddComponent<surveyButton>();
		});
	}

	/// <summary>
	/// Entering the scene alone must block input, hide and disable the game GUI panels and send
	/// exactly two SurveyEnd events. Only the button then requests quit.
	/// </summary>
	[Fact]
	public void E2_the_questionnaire_hides_the_game_gui_blocks_input_reports_and_its_button_quits()
	{
		EnterSurvey();
		Assert.Equal(1, UDEA.GameKeys.Valuei("noinput"));
		Assert.False(GameObject.Find("UI Root/panel_sx").GetComponent<dfPanel>().IsVisible);
		Assert.False(GameObject.Find("UI Root/Panel_centro").GetComponent<dfPanel>().IsEnabled);
		Assert.Equal(2, UnityAnalytics.Events.Count(e => e.Key == "SurveyEnd"));
		// Neither empty space nor a picture counts as the quit button.
		Host.TapWorld(new Vector3(0f, 5f, 0f));	// empty space
		World.Tap(cycler.elementi[2]);
		Assert.False(Host.QuitRequested);
		World.Tap(button);
		Assert.True(Host.QuitRequested);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// Timeline traced from the first tap, t = 0: the last picture goes front and the first goes
	/// middle. At t = 4 the first is front at destPos and the last is back. At t = 5 the second
	/// pulses and a tap brings it front, sending the first back. It is still front at t = 14, and
	/// at t = 15 the last is front.
	/// </summary>
	[Fact]
	public void E2_the_pictures_cycle_every_five_seconds_and_a_tap_on_the_pulsing_one_brings_it_forward()
	{
		EnterSurvey();
		surveyCycler first = cycler.elementi[0], second = cycler.elementi[1], last = cycler.elementi[2];
		// The sorting order of a picture's SpriteRenderer shows its place in the stack.
		Func<surveyCycler, int> order = c => c.GetComponent<SpriteRenderer>().sortingOrder;
		World.Tap(last);
		Assert.Equal(cycler.orderAvanti, order(last));
		Assert.Equal(cycler.orderMezzo, order(first));
		Host.RunSeconds(4f);
		Assert.Equal(cycler.orderAvanti, order(first));
		Assert.Equal(cycler.destPos, first.transform.localPosition);
		Assert.Equal(cycler.orderDietro, order(last));
		Host.RunSeconds(1f);
		Assert.True(second.doPulse);
		World.Tap(second);
		Assert.Equal(cycler.orderAvanti, order(second));
		Assert.Equal(cycler.orderDietro, order(first));
		Host.RunSeconds(9f);
		Assert.Equal(cycler.orderAvanti, order(second));
		Host.RunSeconds(1f);
		Assert.Equal(cycler.orderAvanti, order(last));
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// Starts from a fresh world, so the splash scene's first frame is what starts analytics. The
	/// diary and map buttons then each report their own event.
	/// </summary>
	[Fact]
	public void E3_analytics_starts_and_the_gui_reports_the_diary_and_the_task_list()
	{
		World.Fresh();
		Scene.Splash();
		Host.Frame();
		// After one frame of the splash, analytics must already carry this configured app id.
		Assert.Equal("YOUR_UNITY_ANALYTICS_APP_ID", UnityAnalytics.AppId);
		World.NewGame();
		Assert.True(Host.Click(gC.gControl.diaryBtn));
		// Opening the diary reports ShowDiary with its par value set to 1.
		Assert.Contains(UnityAnalytics.Events, e => e.Key == "ShowDiary" && (int)e.Value["par"] == 1);
		Host.RunSeconds(2f);
		Assert.True(Host.Click(gC.gControl.mapBtn));
		Assert.Contains(UnityAnalytics.Events, e => e.Key == "TaskListShow");
		Assert.Empty(Host.Errors);
	}
}
