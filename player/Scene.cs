// The scenes the start-up passes through, built in code as the scene files would hold them: each script's
// inspector references get blank objects, and the host adds only what the code fetches itself. An object
// handed to Make stays inactive until its caller has added every script, as a scene activates them together.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Scene
{
	public static readonly string[] GameScenes = { "Due_Canti_01", "Antiquario_ho1", "Carrozza_01", "Inframondo_ingresso_01",
		"Stanza_Letto", "Laboratorio_devela_01", "Biblioteca_01" };

	public static void RegisterAll()
	{
		Host.RegisterScene("splash", 0, Splash);
		Host.RegisterScene("preloader", 1, Title);
		Host.RegisterScene("testa", 2, Intro);
		Host.RegisterScene("loader", 3, Loader);
		Host.RegisterScene("vuota", 4, () => Make<loadavuoto>("vuota", null));
		Host.RegisterScene("loadmain", 5, () => Make<mainmenuLoader>("loadmain", null));
		for (int i = 0; i < GameScenes.Length; i++) Host.RegisterScene(GameScenes[i], 20 + i, GameScene);
	}

	// A bare game scene under another name (scenes named by the data).
	public static void Register(string name) { Host.RegisterScene(name, 30, GameScene); }

	// Adds T to a new object (or to go), fills its unassigned inspector references, lets setup finish the
	// scene's data, then activates it so that Awake sees a complete object, as in a loaded scene.
	public static T Make<T>(string name, Transform parent, Action<T> setup = null, GameObject go = null, Action<T> pre = null) where T : Component
	{
		bool created = go == null;
		if (created)
		{
			go = new GameObject(name);
			go.SetActive(false);
			if (parent != null) go.transform.parent = parent;
		}
		T c = go.AddComponent<T>();
		if (pre != null) pre(c);
		Host.FillInspector(c);
		Dress(go);
		if (setup != null) setup(c);
		if (created) go.SetActive(true);
		return c;
	}

	// What the scripts fetch from their own object with GetComponent, as their scene objects carry it.
	static readonly Dictionary<Type, Type[]> Needs = new Dictionary<Type, Type[]>
	{
		{ typeof(standOutP), new[] { typeof(ParticleSystem) } },
		{ typeof(partTravel), new[] { typeof(ParticleSystem) } },
		{ typeof(textMe), new[] { typeof(dfLabel), typeof(dfTweenVector3), typeof(dfTweenFloat) } },
		{ typeof(dialogueMe), new[] { typeof(dfLabel), typeof(dfTweenFloat) } },
		{ typeof(canvasGroupFader), new[] { typeof(CanvasGroup), typeof(RectTransform) } },
	};

	// The blanks of the game's own scripts get their inspector references too, two levels deep.
	public static void Dress(GameObject root)
	{
		HashSet<Component> done = new HashSet<Component>();
		for (int pass = 0; pass < 3; pass++)
			foreach (Component c in root.GetComponentsInChildren<Component>(true))
			{
				if (c == null || !done.Add(c)) continue;
				Type[] need;
				if (Needs.TryGetValue(c.GetType(), out need))
					foreach (Type t in need)
						if (c.GetComponent(t) == null) c.gameObject.AddComponent(t);
				if (c.GetType().Assembly == typeof(gC).Assembly) Host.FillInspector(c);
			}
	}

	public static GameObject Sprite(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.AddComponent<SpriteRenderer>();
		return go;
	}

	public static Camera MakeCamera(string name)
	{
		GameObject go = new GameObject(name);
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0, 0, -10);
		Camera cam = go.AddComponent<Camera>();
		go.AddComponent<AudioListener>();
		return cam;
	}

	// The splash scene (build index 0).
	public static void Splash()
	{
		MakeCamera("Main Camera");
		Make<loadsplash>("splash", null);
		Make<UnityAnalyticsIntegration>("UnityAnalytics", null);
	}

	public static musicManager Music()
	{
		GameObject go = new GameObject("managerMusica");
		go.SetActive(false);
		// Music channels loop; musicManager keeps the last one, for comments, to one play.
		for (int i = 0; i < 3; i++) go.AddComponent<AudioSource>().loop = true;
		Make<musicManager>("managerMusica", null, m =>
		{
			m.clips = new musicManager.brani[4];
			for (int i = 0; i < m.clips.Length; i++)
				m.clips[i] = new musicManager.brani { clip = new AudioClip(), bpm = 120, misura = 4, percVolume = 1f };
			m.firstStart = 0;
		}, go);
		go.SetActive(true);
		return go.GetComponent<musicManager>();
	}

	// Title-scene art that reports ready() to its parent controller.
	static void TitleArt(Transform parent, int n)
	{
		for (int i = 0; i < n; i++)
		{
			GameObject art = Sprite("art" + i, parent);
			art.SetActive(false);
			art.AddComponent<centerMeOnTitle>();
		}
	}

	// "preloader": the title with its music manager.
	public static void Title()
	{
		if (GameObject.Find("managerMusica") == null) Music();
		if (Camera.main == null) MakeCamera("Main Camera");
		GameObject go = new GameObject("title");
		go.SetActive(false);
		go.AddComponent<Animation>();
		Make<mainTitle>("title", null, t =>
		{
			t.numeroElementi = 1;
			t.langFlags = new Sprite[6];
			TitleArt(t.transform, 1);
			new GameObject("Label").AddComponent<UnityEngine.UI.Text>().transform.SetParent(t.toggleBase.transform);
			t.toggleBase.gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>();
		}, go, t => t.musicM = GameObject.Find("managerMusica").GetComponent<musicManager>());
		go.SetActive(true);
		foreach (centerMeOnTitle c in go.GetComponentsInChildren<centerMeOnTitle>(true)) c.gameObject.SetActive(true);
	}

	// Clip events of the title's animation, then the title's Start button; on a first run the name panel's
	// OK and the options panel's OK come first, as a player presses them.
	public static void PressStart()
	{
		mainTitle t = UnityEngine.Object.FindObjectOfType<mainTitle>();
		Host.RunUntil(() => t.GetComponent<Animation>().isPlaying || t.mainDock.interactable, 5f);
		t.letSkip();
		t.appearMain();
		Host.RunSeconds(0.5f);
		if (t.inputPlayerPanel.GetComponent<CanvasGroup>().alpha > 0f) t.setUserByOkBtn();
		t.playGame();
		Host.RunSeconds(0.5f);
		if (Application.loadedLevelName == "preloader" && t != null && t.gameOptionsPanel.GetComponent<CanvasGroup>().alpha > 0f)
			t.okOptionsPanel();
	}

	// "testa": the intro movie and the letter.
	public static void Intro()
	{
		Camera cam = MakeCamera("Main Camera");
		cam.gameObject.AddComponent<TapRecognizer>();
		GameObject go = new GameObject("intro");
		go.SetActive(false);
		AudioSource voce = go.AddComponent<AudioSource>();
		voce.clip = new AudioClip();
		voce.clip.length = 30f;
		Make<introPlayer>("intro", null, p =>
		{
			p.numeroElementi = 1;
			TitleArt(p.transform, 1);
			foreach (GameObject o in new[] { p.objPaginaLettura, p.objLetteraChiusa, p.objLetteraAperta, p.objLetteraHires, p.objBustaTerra, p.objData })
				o.AddComponent<SpriteRenderer>();
			p.objHandheld.AddComponent<AudioSource>();
			p.handVideo.BlankLength = 60f;
		}, go);
		go.SetActive(true);
		foreach (centerMeOnTitle c in go.GetComponentsInChildren<centerMeOnTitle>(true)) c.gameObject.SetActive(true);
	}

	// Taps through the intro: one tap skips the movie, the next the letter.
	public static void SkipIntro()
	{
		for (int i = 0; i < 20 && Application.loadedLevelName == "testa"; i++)
		{
			Host.RunUntil(() => Application.loadedLevelName != "testa", 1f);
			if (Application.loadedLevelName == "testa") Host.Tap(new Vector2(Screen.width / 2f, Screen.height / 2f));
		}
	}

	// "loader": the persistent GUI ("UI Root" with gC, inGameMode and partTravel), the main camera with sC,
	// eC, suggeRandom and the gesture recognizers, the occluder, and the loader itself.
	public static void Loader()
	{
		Make<loader>("loader", null);
		if (GameObject.FindWithTag("occluder") == null)
		{
			GameObject occ = Sprite("occluder", null);
			occ.tag = "occluder";
			occ.AddComponent<noDestrpy>();
		}
		if (sC.screenController == null) MainCamera();
		if (gC.gControl == null) Gui();
	}

	public static gC Gui()
	{
		GameObject root = new GameObject("UI Root");
		root.SetActive(false);
		foreach (string n in new[] { "panel_sx", "panel_dx", "Panel_centro", "Hidden_Panel" })
		{
			GameObject p = new GameObject(n);
			p.transform.parent = root.transform;
			p.AddComponent<dfPanel>();
		}
		root.AddComponent<ParticleSystem>();
		// The GUI's own camera, Camera.allCameras[1] after the scene camera.
		GameObject guiCam = new GameObject("Camera");
		guiCam.transform.parent = root.transform;
		root.AddComponent<dfGUIManager>().RenderCamera = guiCam.AddComponent<Camera>();
		inGameMode mode = null;
		gC g = Make<gC>("UI Root", null, c =>
		{
			// The slot prefab: an asset in Unity, here a kept object outside the GUI.
			GameObject prefab = new GameObject("slotBase");
			UnityEngine.Object.DontDestroyOnLoad(prefab);
			prefab.AddComponent<dfPanel>();
			GameObject icon = new GameObject("icona");
			icon.transform.parent = prefab.transform;
			icon.AddComponent<dfSprite>();
			prefab.AddComponent<slot>();
			c.slotBase = prefab.transform;
			c.maskCongiuObj.AddComponent<dfTextureSprite>();
			c.maskCongiuObj.AddComponent<dfTweenFloat>();
			c.braccioPlayer.AddComponent<dfTextureSprite>();
			c.braccioPlayer.AddComponent<dfTweenFloat>();
			// The diary's fade, bound to its panel.
			c.diaryTwn.Target = c.panDiary;
			c.diaryTwn.PropertyName = "Opacity";
			c.diaryTwn.EndValue = 1f;
		}, root, c => mode = c.gestGameMode = Make<inGameMode>("UI Root", null, null, root));
		Make<partTravel>("UI Root", null, null, root);
		// A game scene's own antiTap registers itself with gC in its Awake: no inspector reference.
		g.antiTapScript.gameObject.SetActive(false);
		g.antiTapScript = null;
		root.SetActive(true);
		return g;
	}

	public static sC MainCamera()
	{
		Camera cam = MakeCamera("Main Camera");
		GameObject go = cam.gameObject;
		go.SetActive(false);
		go.AddComponent<TapRecognizer>();
		go.AddComponent<DragRecognizer>();
		go.AddComponent<PinchRecognizer>();
		go.AddComponent<FingerDownDetector>();
		go.AddComponent<FingerUpDetector>();
		Make<suggeRandom>("Main Camera", null, null, go);
		sC s = Make<sC>("Main Camera", null, null, go, c =>
		{
			c.suggeHandler = go.GetComponent<suggeRandom>();
			c.DefaultLanguage = SystemLanguage.English;
		});
		Make<eC>("Main Camera", null, null, go);
		go.SetActive(true);
		return s;
	}

	// A bare game scene: the "plane" that holds the scene's objects.
	public static void GameScene()
	{
		GameObject plane = Sprite("plane", null);
		plane.tag = "plane";
	}
}
