using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

// A fresh engine world for each test: statics of the game back at their initial values, a temporary data folder,
// the scenes of player/ registered.
public static class World
{
	static readonly List<KeyValuePair<FieldInfo, object>> initial = new List<KeyValuePair<FieldInfo, object>>();

	static World()
	{
		foreach (Type t in typeof(gC).Assembly.GetTypes())
		{
			if (t.IsGenericTypeDefinition) continue;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsLiteral && !f.IsInitOnly) initial.Add(new KeyValuePair<FieldInfo, object>(f, f.GetValue(null)));
		}
	}

	public static string Data;

	// keepData: the same data folder (saves, profiles, PlayerPrefs), as a second run of the game finds it.
	public static void Fresh(bool keepData = false)
	{
		Host.Reset();
		foreach (KeyValuePair<FieldInfo, object> kv in initial)
		{
			object v = kv.Value;
			if (v is IList || v is IDictionary) v = Activator.CreateInstance(v.GetType());
			kv.Key.SetValue(null, v);
		}
		if (!keepData) Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Data);
		Host.SetDataPath(Data);
		Environment.SetEnvironmentVariable("OBB_PATH", Path.Combine(Data, "obb"));
		Scene.RegisterAll();
	}

	// A new game for profile "Test" from the resources: the loader scene (dress finishes the GUI as the loader scene
	// holds it, before gC and the loader start), then frames until the first game scene (GameState's startscena) has
	// loaded.
	public static void NewGame(Action<gC> dress = null, bool keepData = false)
	{
		Fresh(keepData);
		// What the title leaves behind: its music manager, the translations and the profile.
		Scene.Music().beginPlay();
		babel.Traduzione = new CML(string.Empty);
		babel.Traduzione.LoadFile("indicelingue", false);
		saveopts.user = "Test";
		Action<string> hook = n => { if (n == "loader" && dress != null) dress(gC.gControl); };
		Host.OnSceneLoaded += hook;
		try
		{
			Host.LoadSceneNow("loader");
			Host.RunUntil(() => sC.started && Application.loadedLevelName != "loader", 10f);
		}
		finally { Host.OnSceneLoaded -= hook; }
		// The loader reads the language from the profile's prefs, which the title writes.
		sC.sysLang = "English";
	}

	// Enters a game scene built by the test (its entes under the "plane"), as a gate or the map would.
	public static void Enter(string name, Action<Transform> build = null)
	{
		Host.RegisterScene(name, 90, () =>
		{
			GameObject plane = Scene.Sprite("plane", null);
			plane.tag = "plane";
			if (build != null) build(plane.transform);
		});
		Application.LoadLevel(name);
		Host.RunUntil(() => sC.started && Application.loadedLevelName == name, 10f);
		Host.RunSeconds(1f);
	}

	// The same with scene art of 20 x 15 units, larger than the screen as the scenes' art is: its objects (1 unit) are a
	// twentieth of its width.
	public static void EnterLarge(string name, Action<Transform> build)
	{
		Enter(name, plane =>
		{
			plane.GetComponent<SpriteRenderer>().sprite = new Sprite { bounds = new Bounds(Vector3.zero, new Vector3(20f, 15f, 0f)) };
			build(plane);
		});
	}

	// A tappable piece: a sprite at a sorting order with a collider (a box unless given; size is a box's side, a circle's
	// diameter) carrying T, whose references pre sets. Woken, it is made Scene.Make's way (blanks, then setup); else it
	// stays bare and asleep, for the caller to dress and wake with the scene's other objects.
	public static T Piece<T>(Transform parent, string name, float x, float y, Action<T> setup = null, Action<T> pre = null, float size = 1f, Type col = null, int order = 5, bool wake = true) where T : Component
	{
		GameObject go = Scene.Sprite(name, parent);
		go.SetActive(false);
		go.transform.localPosition = new Vector3(x, y, 0);
		go.GetComponent<SpriteRenderer>().sortingOrder = order;
		Component c = go.AddComponent(col ?? typeof(BoxCollider2D));
		if (c is BoxCollider2D) ((BoxCollider2D)c).size = Vector2.one * size;
		if (c is CircleCollider2D) ((CircleCollider2D)c).radius = size / 2f;
		if (!wake)
		{
			T bare = go.AddComponent<T>();
			if (pre != null) pre(bare);
			return bare;
		}
		T made = Scene.Make<T>(name, null, setup, go, pre);
		go.SetActive(true);
		return made;
	}

	// A scene object: a piece carrying ente, with its GameState node (value 1 unless given).
	public static ente Ente(Transform plane, string id, dt.tp tipo, float x, float y, int order = 1, Action<ente> setup = null, float size = 1f, Type col = null)
	{
		if (V(id) == string.Empty) UDEA.GameKeys.Seti(id, 1, "value");
		return Piece<ente>(plane, id, x, y, e =>
		{
			e.tipo = tipo;
			if (setup != null) setup(e);
		}, e => e.id = id, size, col, order);
	}

	// A node of the game state from "field=value" pairs.
	public static void Node(string key, params string[] fields)
	{
		foreach (string f in fields)
		{
			int i = f.IndexOf('=');
			UDEA.GameKeys.Set(key, f.Substring(i + 1), f.Substring(0, i));
		}
	}

	// A key's field (value unless given), as a number or as text.
	public static int K(string key, string field = "value") { return UDEA.GameKeys.Valuei(key, field); }
	public static string V(string key, string field = "value") { return UDEA.GameKeys.Value(key, field); }

	// A node's fields from "field=value" pairs.
	public static cmlData Fill(cmlData n, params string[] fields)
	{
		foreach (string f in fields) { int i = f.IndexOf('='); n.Set(f.Substring(0, i), f.Substring(i + 1)); }
		return n;
	}

	// "tunnel": the 3D transit scene with its own camera (the Camera named "newCamera", swaying with fineTunnel) and a
	// light coloured by luceTunnel.
	public static void Tunnel()
	{
		Host.RegisterScene("tunnel", 40, () =>
		{
			GameObject cam = new GameObject("newCamera");
			cam.SetActive(false);
			Camera c = cam.AddComponent<Camera>();
			cam.AddComponent<AudioListener>();
			Scene.Make<fineTunnel>("newCamera", null, f => f.nuova = c, cam);
			cam.SetActive(true);
			GameObject luce = new GameObject("luce");
			luce.SetActive(false);
			luce.AddComponent<Light>();
			Scene.Make<luceTunnel>("luce", null, null, luce);
			luce.SetActive(true);
		});
	}

	public static string Save(string suffix) { return Path.Combine(Application.persistentDataPath, saveopts.user + suffix); }

	public static void Tap(Component c)
	{
		Host.TapWorld(c.transform.position);
		Host.RunSeconds(0.5f);
	}
}
