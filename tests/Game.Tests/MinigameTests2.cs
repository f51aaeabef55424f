using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// Minigames M13 to M25, built as their scenes hold them and played through their entry points.
public class MinigameTests2
{
	static CMLGameKeys GK { get { return UDEA.GameKeys; } }

	// Key values (field "value"), as the data would hold them: key, value, key, value...
	static void Keys(params object[] kv) { for (int i = 0; i < kv.Length; i += 2) GK.Set((string)kv[i], kv[i + 1].ToString()); }
	static void Is(int v, string key, string field = "value") { Assert.Equal(v, GK.Valuei(key, field)); }
	static void Run(float s) { Host.RunSeconds(s); }

	// Script T on an inactive object (a new one under parent, or go) with the inspector references refs sets.
	static T Add<T>(GameObject go, Action<T> refs = null) where T : Component
	{
		T c = go.AddComponent<T>();
		if (refs != null) refs(c);
		return c;
	}
	static T Add<T>(Transform parent, string name, Action<T> refs = null) where T : Component { return Add(Child(parent, name), refs); }
	static GameObject Child(Transform parent, string name, params Type[] comps)
	{
		GameObject go = new GameObject(name, comps);
		go.SetActive(false);
		go.transform.parent = parent;
		return go;
	}

	// The other inspector references get blanks (Scene.Make's way), then the objects wake together. Wake leaves the
	// unset references empty, as optional ones are in the scene.
	static void Activate(params Component[] cs) { foreach (Component c in cs) Scene.Dress(c.gameObject); Wake(cs); }
	static void Wake(params Component[] cs) { foreach (Component c in cs) c.gameObject.SetActive(true); }

	static Vector2 Scr(Vector3 world) { Vector3 s = Camera.main.WorldToScreenPoint(world); return new Vector2(s.x, s.y); }
	// The finger where the carried thing's point (sC: 10 mm above the finger) is over the world point.
	static Vector2 Under(Vector3 world) { return Scr(world) - new Vector2(0, 10f * Screen.dpi / 25.4f); }

	static void DragOnto(Component item, Component target)
	{
		Vector2 from = Scr(item.transform.position), to = Under(target.transform.position);
		Host.Drag(0, from, Vector2.Lerp(from, to, 0.5f), to);
		Run(0.5f);
	}

	// A close-up: a closed pop-up ente (value 0: sC parks it) opened by its door, an OBJCOMB ente with dest = its id.
	static ente CloseUp(Transform plane, string id, out ente door)
	{
		GK.Seti(id, 0);
		door = World.Ente(plane, id + "_porta", dt.tp.temaPannello, -0.45f, -0.3f, 3, size: 0.08f);
		GK.Set(door.id, id, "dest");
		return World.Ente(plane, id, dt.tp.soldi, 0, 0, 50, size: 0.08f);
	}
	// Taps the door and waits for the fade, at whose end the close-up sends popUpIn.
	static void Open(ente door) { World.Tap(door); Run(1f); }

	// ---- M13 pedestal figures ----

	class Basamento { public Dictionary<string, ente> fig = new Dictionary<string, ente>(), area = new Dictionary<string, ente>(); public piolino[] pins = new piolino[6]; public basamentoReset reset; public basamentoSkip skip; }
	static readonly string[] Areas = { "area_u_1", "area_u_2", "area_u_3", "area_v_1", "area_v_2", "area_v_3" };
	static readonly string[] Figs = { "drago_u", "gallo_u", "grifone_u", "gallo_d", "gallo_d2", "drago_d" };

	static Basamento BuildBasamento()
	{
		World.NewGame();
		Keys("minigame_basamento_completato", 0, "clup_basamento", 1, "gomma", 1);
		// Front side crd, back side crdb; gallo_u shows its right side until flipped.
		string[] crd = { "drago_u_right", "gallo_u_right", "grifone_u_right", "gallo_d_right", "gallo_d_left", "drago_d_right" };
		for (int i = 0; i < 6; i++) { GK.Set(Figs[i], crd[i], "crd"); GK.Set(Figs[i], crd[i].EndsWith("right") ? crd[i].Replace("right", "left") : crd[i].Replace("left", "right"), "crdb"); }
		Basamento b = new Basamento();
		World.Enter("Basamento_Test", plane =>
		{
			ente clup = World.Ente(plane, "clup_basamento", dt.tp.none, 0.45f, 0.45f, size: 0.08f);
			for (int i = 0; i < 6; i++)
			{
				ente area = b.area[Areas[i]] = World.Ente(plane, Areas[i], dt.tp.guiPack, -0.3f + 0.12f * i, 0.1f, size: 0.08f);
				b.fig[Figs[i]] = World.Ente(plane, Figs[i], dt.tp.none, -0.3f + 0.12f * i, -0.2f, 2, e => e.draggable = true, 0.08f);
				b.pins[i] = World.Piece<piolino>(plane, "pin" + i, -0.3f + 0.12f * i, 0.25f, null, p => { p.casella = area; p.id = p.name; }, 0.08f, wake: false);
			}
			glowReward glow = World.Piece<glowReward>(plane, "glow", 0, 0.4f, null, g => g.gameObject.AddComponent<AudioSource>(), 0.08f, order: 0, wake: false);
			b.reset = World.Piece<basamentoReset>(plane, "reset", 0.4f, -0.4f, null, r => r.tiles = new List<ente>(b.fig.Values).ToArray(), 0.08f, wake: false);
			b.skip = World.Piece<basamentoSkip>(plane, "skip", 0.3f, -0.4f, size: 0.08f, wake: false);
			b.skip.game = Add<minigameBasamento>(plane, "basamento", m => { m.rewardo = glow; m.closeme = clup; m.breset = b.reset; m.skip = b.skip; });
			Activate(glow, b.reset, b.skip, b.skip.game);
			Activate(b.pins);
		});
		gC.gControl.inventoryCreate(GK.GetFirstNodeOfType("gomma"));
		return b;
	}

	[Fact]
	public void M13_the_six_figures_on_their_sides_complete_the_pedestal()
	{
		Basamento b = BuildBasamento();
		for (int i = 0; i < 6; i++) DragOnto(b.fig[Figs[i]], b.area[Areas[i]]);
		Assert.Equal("gallo_d_left", GK.Value("area_v_2_contained"));
		// gallo_u shows its wrong side: nothing happens until its pin flips it.
		Run(1.5f);
		Is(0, "minigame_basamento_completato");
		World.Tap(b.pins[1]);
		Assert.Equal("gallo_u_left", GK.Value("area_u_2_contained"));
		Run(1.5f);
		Is(1, "minigame_basamento_completato");
		Is(0, "gomma");
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void M13_reset_puts_the_figures_home_and_skip_completes()
	{
		Basamento b = BuildBasamento();
		Vector2 home = b.fig["drago_u"].transform.localPosition, home2 = b.fig["drago_d"].transform.localPosition;
		DragOnto(b.fig["drago_u"], b.area["area_u_1"]);
		// A second figure on an occupied area goes back.
		DragOnto(b.fig["drago_d"], b.area["area_u_1"]);
		Assert.Equal(home2, (Vector2)b.fig["drago_d"].transform.localPosition);
		Assert.Equal("drago_u_right", GK.Value("area_u_1_contained"));
		World.Tap(b.reset);
		Run(1f);
		Assert.Equal("", GK.Value("area_u_1_contained"));
		Assert.Equal(home, (Vector2)b.fig["drago_u"].transform.localPosition);
		World.Tap(b.skip);
		Run(1.5f);
		Is(1, "minigame_basamento_completato");
		Assert.Empty(Host.Errors);
	}

	// ---- M14 the fight ----

	// Master > enemy (one tentacle with its glow), gems and skip in a group (they find the master two levels up),
	// cosmetics; 2 attacks, the last one on gem 0.
	static fightMaster BuildFight()
	{
		World.NewGame();
		Keys("mostro_sveglio", 1, "minigame_mostro_completo", 0);
		fightMaster m = null;
		World.Enter("Mostro_Test", plane =>
		{
			m = Add<fightMaster>(plane, "fight", f =>
			{
				f.tokenAttivatore = "mostro_sveglio"; f.valoreAtteso = 1; f.tokenCompletato = "minigame_mostro_completo";
				f.numeroAttacchi = 2; f.numeroAttacchiRicaricaEnemy = 3; f.durataAttaccoMinima = 5f; f.seqScarica = new[] { new Sprite() };
				f.musicIntro = f.gameObject.AddComponent<AudioSource>();
				f.musicIntro.clip = new AudioClip { length = 3f };
			});
			GameObject tenta = Child(m.transform, "tentacolo", typeof(Animation), typeof(MeshRenderer), typeof(Medvedya.SpriteDeformerTools.SpriteDeformerAnimation));
			Add<fightTentacles>(tenta, t => t.seq = new Texture[] { new Texture2D(), new Texture2D() });
			GameObject glow = Child(m.transform, "glow", typeof(Animation), typeof(MeshRenderer)), enemy = Child(m.transform, "enemy", typeof(Animation));
			m.enemy = Add<fightEnemy>(enemy, e =>
			{
				e.master = m;
				e.tentas.Add(tenta.GetComponent<Animation>());
				e.glows.Add(glow.GetComponent<Animation>());
				e.enemyHit = new[] { enemy.AddComponent<AudioSource>(), enemy.AddComponent<AudioSource>(), enemy.AddComponent<AudioSource>() };
			});
			Transform group = Child(m.transform, "gemme").transform;
			foreach (Color c in new[] { Color.red, Color.green, Color.blue })
			{
				fightPuls g = World.Piece<fightPuls>(group, "gemma" + m.gemme.Count, -0.2f + 0.2f * m.gemme.Count, -0.3f, null, p => p.colore = c, 0.08f, wake: false);
				Scene.Sprite("click", g.transform);
				Scene.Sprite("glow", g.transform);
				m.gemme.Add(g);
			}
			World.Piece<fightSkip>(group, "skip", 0.4f, 0.4f, size: 0.08f, wake: false);
			Add<fightCosmetics>(Child(m.transform, "cosmetics", typeof(Animation)), c => { c.animIn = "gems_in"; c.animOut = "gems_out"; c.animEnd = "gems_end"; });
			foreach (Transform t in m.GetComponentsInChildren<Transform>(true)) if (t != m.transform) t.gameObject.SetActive(true);
			Activate(m);
		});
		return m;
	}

	// The gem whose colour the attacking tentacle's glow shows.
	static fightPuls Attacked(fightMaster m)
	{
		Color g = m.enemy.glows[0].GetComponent<MeshRenderer>().material.color;
		return m.gemme.Find(p => p.colore.r == g.r && p.colore.g == g.g && p.colore.b == g.b);
	}
	static string Clip(Component c) { return c.GetComponent<Animation>().playingClip; }
	static float Energy(fightMaster m) { return m.enemy.barra.material.GetFloat("_Progress"); }

	[Fact]
	public void M14_two_parried_attacks_kill_the_monster_and_its_end_clip_sets_the_token()
	{
		fightMaster m = BuildFight();
		Assert.Equal("enemy_primo", Clip(m.enemy));
		m.enemy.mostraPreAttaccoCompletato();
		World.Tap(Attacked(m));
		Run(3f);
		Assert.Equal("enemy_lose", Clip(m.enemy));
		Assert.Equal(0.5f, Energy(m));
		m.enemy.hitEnd();
		m.enemy.reAttack();
		m.enemy.mostraPreAttaccoCompletato();
		World.Tap(m.gemme[0]);
		Run(3f);
		Assert.Equal("enemy_death", Clip(m.enemy));
		m.enemy.morteEnd();
		fightCosmetics cosm = m.GetComponentInChildren<fightCosmetics>();
		Assert.Equal("gems_end", Clip(cosm));
		typeof(fightCosmetics).GetMethod("settaToken", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(cosm, new object[] { "minigame_mostro_completo" });
		Is(1, "minigame_mostro_completo");
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void M14_a_wrong_gem_lets_the_monster_win_and_skip_kills_it()
	{
		fightMaster m = BuildFight();
		m.enemy.mostraPreAttaccoCompletato();
		World.Tap(m.gemme.Find(p => p != Attacked(m)));
		Run(3f);
		Assert.Equal("enemy_win", Clip(m.enemy));
		Assert.Equal(1f, Energy(m));
		m.enemy.winEnd();
		m.enemy.reAttack();
		World.Tap(m.GetComponentInChildren<fightSkip>());
		Assert.Equal("enemy_death", Clip(m.enemy));
		m.enemy.morteEnd();
		Assert.False(m.enemy.gameObject.activeSelf);
		Assert.Empty(Host.Errors);
	}

	// ---- M15 drawing the symbols ----

	static readonly Vector2[] Triangolo = { new Vector2(0, 0), new Vector2(50, 100), new Vector2(100, 0), new Vector2(0, 0) };
	static readonly Vector2[] Zeta = { new Vector2(0, 100), new Vector2(100, 100), new Vector2(0, 0), new Vector2(100, 0) };

	// The minigame's object under the close-up: the point-cloud recognizer with the symbols' templates, and a trail prefab.
	static GameObject Drawing(Transform clup, string name, out GameObject dito)
	{
		GameObject go = Child(clup, name);
		PointCloudRegognizer r = go.AddComponent<PointCloudRegognizer>();
		r.Templates.Add(new PointCloudGestureTemplate("fuoco", Triangolo));
		r.Templates.Add(new PointCloudGestureTemplate("acqua", Zeta));
		dito = new GameObject("dito", typeof(TrailRenderer));
		dito.SetActive(false);
		return go;
	}

	// One finger draws the shape around the screen centre.
	static void Draw(Vector2[] shape)
	{
		List<Vector2> pts = new List<Vector2>();
		Vector2 o = new Vector2(Screen.width / 2f - 100, Screen.height / 2f - 100);
		for (int i = 1; i < shape.Length; i++)
			for (int k = 0; k < 6; k++) pts.Add(o + 2f * Vector2.Lerp(shape[i - 1], shape[i], k / 6f));
		pts.Add(o + 2f * shape[shape.Length - 1]);
		Host.Drag(0, pts.ToArray());
		Run(0.1f);
	}

	class Specchio { public gestureMinigame game; public ente door; public gestureMinigameReset reset; public gestureMinigameSkip skip; }

	static Specchio BuildSpecchio()
	{
		World.NewGame();
		Keys("specchio_pronto", 1, "minigame_specchio_completo", 0);
		Specchio sp = new Specchio();
		World.Enter("Specchio_Test", plane =>
		{
			ente clup = CloseUp(plane, "clup_specchio", out sp.door);
			GameObject dito, go = Drawing(clup.transform, "specchio", out dito);
			sp.game = Add<gestureMinigame>(go, g =>
			{
				g.gameToken = "minigame_specchio_completo"; g.setupToken = "specchio_pronto"; g.dito = dito;
				g.seqSimboli = new List<ghostFX> { World.Piece<ghostFX>(clup.transform, "s_fuoco", 0, 0.2f, null, f => f.id = "fuoco", 0.08f, order: 100, wake: false), World.Piece<ghostFX>(clup.transform, "s_acqua", 0, 0.2f, null, f => f.id = "acqua", 0.08f, order: 100, wake: false) };
				g.seqCorretta = new List<string> { "fuoco", "acqua", "fuoco" };
				g.contatori = new List<SpriteRenderer>();
				for (int i = 0; i < 3; i++) g.contatori.Add(Scene.Sprite("n" + i, go.transform).GetComponent<SpriteRenderer>());
			});
			sp.reset = World.Piece<gestureMinigameReset>(go.transform, "reset", -0.3f, -0.3f, size: 0.08f, order: 110, wake: false);
			sp.skip = World.Piece<gestureMinigameSkip>(go.transform, "skip", 0.3f, -0.3f, size: 0.08f, order: 110, wake: false);
			Activate(sp.game.seqSimboli[0], sp.game.seqSimboli[1], sp.game, sp.reset, sp.skip);
		});
		Open(sp.door);
		return sp;
	}

	// Waits until the guide shows the symbol (fully faded in), then draws it.
	static void DrawWhenShown(Specchio sp, string id)
	{
		ghostFX g = sp.game.seqSimboli.Find(f => f.id == id);
		Assert.True(Host.RunUntil(() => g.getFloat() >= 1f, 6f));
		Draw(id == "fuoco" ? Triangolo : Zeta);
	}
	static int Counters(gestureMinigame g) { return g.contatori.FindAll(c => c.enabled).Count; }

	[Fact]
	public void M15_the_symbols_drawn_in_the_right_order_complete_the_mirror()
	{
		Specchio sp = BuildSpecchio();
		DrawWhenShown(sp, "fuoco");
		Assert.Equal(1, Counters(sp.game));
		DrawWhenShown(sp, "acqua");
		DrawWhenShown(sp, "fuoco");
		Run(1f);
		Is(1, "minigame_specchio_completo");
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void M15_a_wrong_sequence_and_the_reset_start_over_and_skip_completes()
	{
		Specchio sp = BuildSpecchio();
		// A tap between the buttons, on nothing, is ignored.
		Host.TapWorld(Vector3.Lerp(sp.reset.transform.position, sp.skip.transform.position, 0.5f));
		Run(0.2f);
		Assert.Empty(Host.Errors);
		// A symbol not on show counts for nothing.
		Assert.True(Host.RunUntil(() => sp.game.seqSimboli[0].getFloat() >= 1f, 6f));
		Draw(Zeta);
		Assert.Equal(0, Counters(sp.game));
		foreach (string s in new[] { "fuoco", "acqua", "acqua" }) DrawWhenShown(sp, s);
		Assert.Equal(3, Counters(sp.game));
		Run(1.5f);
		Assert.Equal(0, Counters(sp.game));
		DrawWhenShown(sp, "fuoco");
		World.Tap(sp.reset);
		Run(1.5f);
		Assert.Equal(0, Counters(sp.game));
		Is(0, "minigame_specchio_completo");
		World.Tap(sp.skip);
		Run(1f);
		Is(1, "minigame_specchio_completo");
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void M15_the_single_symbol_variant_completes_on_its_symbol_only()
	{
		World.NewGame();
		Keys("capricorno_pronto", 1, "minigame_capricorno_completo", 0);
		ente door = null;
		gestureSimpleMinigameSkip skip = null;
		World.Enter("Capricorno_Test", plane =>
		{
			GameObject dito, go = Drawing(CloseUp(plane, "clup_capricorno", out door).transform, "capricorno", out dito);
			Activate(Add<gestureSimpleMinigame>(go, m => { m.gameToken = "minigame_capricorno_completo"; m.setupToken = "capricorno_pronto"; m.nomeSimbolo = "acqua"; m.dito = dito; }));
			skip = World.Piece<gestureSimpleMinigameSkip>(go.transform, "skip", 0.3f, -0.3f, size: 0.08f, order: 110, wake: false);
			Activate(skip);
		});
		Open(door);
		// A tap beside the skip, on nothing, is ignored.
		Host.TapWorld(Vector3.Lerp(skip.transform.position, door.transform.position, 0.5f));
		Run(0.2f);
		Assert.Empty(Host.Errors);
		Draw(Triangolo);
		Is(0, "minigame_capricorno_completo");
		Draw(Zeta);
		Is(1, "minigame_capricorno_completo");
		Assert.Empty(Host.Errors);
	}

	// ---- M16 pipes ----

	class Tubi { public ente door; public pelem start, sw, dead, right; public pelemSkip skip; }

	// Source -> pressure pipe -> switch -> (goal branch -> goal | dead end); the goal drains from the source.
	static Tubi BuildTubi()
	{
		World.NewGame();
		Keys("capattrezzi_acqua_partita", 1, "minigame_tubi_completo", 0);
		Tubi t = new Tubi();
		World.Enter("Tubi_Test", plane =>
		{
			ente clup = CloseUp(plane, "clup_tubi", out t.door);
			Transform tubi = Child(clup.transform, "tubi").transform;
			List<pelem> all = new List<pelem>();
			Func<string, float, float, pelem> pipe = (n, x, y) =>
			{
				GameObject go = Scene.Sprite(n, tubi);
				go.SetActive(false);
				go.transform.localPosition = new Vector3(x, y, 0);
				all.Add(go.AddComponent<pelem>());
				return all[all.Count - 1];
			};
			t.start = pipe("sorgente", -0.3f, 0); t.start.isStarter = true;
			pelem pressure = pipe("pressione", -0.2f, 0); pressure.isPressure = true;
			t.sw = pipe("scambio", -0.1f, 0); t.sw.isDeriv = true; t.sw.derivScale = 0.1f; t.sw.derivOrder = 60;
			t.right = pipe("ramo", 0, 0.1f);
			t.dead = pipe("cieco", 0, -0.1f);
			pelem goal = pipe("meta", 0.1f, 0.1f); goal.isGoal = true; goal.isLast = true; goal.deFlate = t.start;
			t.start.linked.Add(pressure); pressure.linked.Add(t.sw); t.sw.linked.Add(t.right); t.sw.linked.Add(t.dead); t.right.linked.Add(goal);
			t.skip = World.Piece<pelemSkip>(clup.transform, "skip", 0.3f, -0.3f, null, k => k.deFlate = goal, 0.08f, order: 60, wake: false);
			Activate(Add<pelemM>(clup.transform, "tubiMaster", mm => mm.flowFather = tubi));
			Wake(tubi, t.skip);
			Wake(all.ToArray());
		});
		return t;
	}

	[Fact]
	public void M16_turning_the_switch_to_the_goal_branch_completes_the_pipes()
	{
		Tubi t = BuildTubi();
		Open(t.door);
		Assert.True(t.sw.walked > 0f);
		Is(1, "agoB_grafica");
		// The first turn sends the water into the dead end.
		World.Tap(t.sw);
		Assert.True(t.dead.walked > 0f);
		Assert.Equal(0f, t.right.walked);
		World.Tap(t.sw);
		Run(1f);
		Is(1, "minigame_tubi_completo");
		Is(1, "valvolina_tubi");
		Assert.Equal(0f, t.dead.walked);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void M16_the_valve_starts_the_water_the_first_time_and_skip_completes()
	{
		Tubi t = BuildTubi();
		GK.Seti("capattrezzi_acqua_partita", 0);
		Activate(Add<gametubi_valvolaaperta>(t.door.transform.parent, "valvola", v => v.master = pelemM.pelMaster));
		Run(0.5f);
		Is(1, "capattrezzi_acqua_partita");
		Assert.True(t.sw.walked > 0f);
		Open(t.door);
		World.Tap(t.skip);
		Run(0.5f);
		Is(1, "minigame_tubi_completo");
		Assert.Empty(Host.Errors);
	}

	// ---- M17 animus letter dial ----

	[Fact]
	public void M17_the_six_turns_light_ANIMUS_and_a_wrong_turn_starts_over()
	{
		World.NewGame();
		Keys("minigame_animus_completato", 0, "bastonedapasseggio_inserito", 0, "partenza_grafica", 1);
		animus_button cw = null, ccw = null;
		World.Enter("Animus_Test", plane =>
		{
			animus_master m = Add<animus_master>(plane, "animus");
			cw = World.Piece<animus_button>(plane, "orario", 0.2f, 0, null, b => { b.master = m; b.sonoOrario = true; b.graphicToken = "orario_grafica"; }, 0.08f, wake: false);
			ccw = World.Piece<animus_button>(plane, "antiorario", -0.2f, 0, null, b => { b.master = m; b.graphicToken = "antiorario_grafica"; }, 0.08f, wake: false);
			Activate(m, cw, ccw);
		});
		// Locked until the walking stick is in.
		World.Tap(cw);
		Is(0, "lettera_A_grafica");
		GK.Seti("bastonedapasseggio_inserito", 1);
		World.Tap(cw);
		Is(1, "A_grafica");
		Is(1, "lettera_A_grafica");
		World.Tap(ccw);
		Run(1f);
		Is(0, "A_grafica");
		Is(1, "partenza_grafica");
		foreach (int n in new[] { 1, 12, -4, 3, 8, -2 })
			for (int i = 0; i < Math.Abs(n); i++) World.Tap(n > 0 ? cw : ccw);
		foreach (string l in new[] { "A", "N", "I", "M", "U", "S" }) Assert.Equal(1, GK.Valuei(l + "_grafica"));
		Is(1, "lettera_S_grafica");
		Is(1, "minigame_animus_completato");
		Assert.Empty(Host.Errors);
	}

	// ---- M18 altar walkers ----

	class Altare { public ente door; public wpWalker[] w = new wpWalker[4]; public wpstarter start; public wpreset reset; public wpskip skip; }

	// Four symbols on paths into the altar (a trigger tagged "minigameSpecial" at the centre); the fourth path is
	// one node longer, so from the start its symbol arrives a second late.
	static Altare BuildAltare(int completato = 0)
	{
		World.NewGame();
		GK.Seti("minigame_altare_completato", completato);
		Altare a = new Altare();
		World.Enter("Altare_Test", plane =>
		{
			wpMaster m = Add<wpMaster>(CloseUp(plane, "clup_altare", out a.door).transform, "altare", mm => mm.tempoMinimo = 0.5f);
			BoxCollider2D centro = Child(m.transform, "centro", typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
			centro.tag = "minigameSpecial";
			centro.size = new Vector2(0.08f, 0.08f);
			centro.isTrigger = true;
			Wake(centro);
			Vector2[] dirs = { new Vector2(-1, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(0, -1) };
			for (int i = 0; i < 4; i++)
			{
				wpoint path = Add<wpoint>(m.transform, "path" + i, p => p.wp = new List<Transform>());
				for (int k = 0, n = i == 3 ? 5 : 4; k < n; k++)
				{
					path.wp.Add(Child(path.transform, "n" + k).transform);
					path.wp[k].localPosition = (Vector3)(dirs[i] * 0.08f * (n - 1 - k));
				}
				Wake(path);
				a.w[i] = World.Piece<wpWalker>(m.transform, "simbolo" + i, 0, 0, null, w => w.waypath = path, 0.04f, order: 20, wake: false);
				a.w[i].gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
			}
			a.start = World.Piece<wpstarter>(m.transform, "start", 0.3f, -0.3f, null, s => { s.walkers = a.w; s.master = m; }, 0.08f, order: 20, wake: false);
			m.startButton = a.start.GetComponent<SpriteRenderer>();
			a.reset = World.Piece<wpreset>(m.transform, "reset", 0.3f, -0.2f, null, r => r.walkers = a.w, 0.08f, order: 20, wake: false);
			a.skip = World.Piece<wpskip>(m.transform, "skip", 0.3f, -0.1f, null, s => s.walkers = a.w, 0.08f, order: 20, wake: false);
			Activate(m);
			Activate(a.w);
			Activate(a.start, a.reset, a.skip);
		});
		Open(a.door);
		return a;
	}

	// The path node a symbol stands at (or nearest to).
	static int Node(wpWalker w) { return w.waypath.wp.IndexOf(w.waypath.findNearestNode(w.transform.position)); }

	[Fact]
	public void M18_the_symbols_set_to_arrive_together_complete_the_altar()
	{
		Altare a = BuildAltare();
		// The fourth symbol is late: all walk back and the start button returns.
		World.Tap(a.start);
		Run(4f);
		Is(0, "minigame_altare_completato");
		Assert.True(Host.RunUntil(() => a.start.GetComponent<SpriteRenderer>().enabled, 3f));
		Assert.Equal(0, Node(a.w[3]));
		// Dragged one node on, it arrives with the others.
		Vector2 from = Scr(a.w[3].transform.position), to = Scr(a.w[3].waypath.wp[1].position);
		Host.Drag(0, from, Vector2.Lerp(from, to, 0.5f), to);
		Assert.Equal(1, Node(a.w[3]));
		World.Tap(a.start);
		Run(3f);
		Is(1, "minigame_altare_completato");
		// They stopped on the altar, short of their paths' last node.
		Assert.Equal(2, Node(a.w[0]));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void M18_reset_walks_the_symbols_back_and_skip_completes()
	{
		Altare a = BuildAltare();
		World.Tap(a.start);
		Run(0.5f);
		Assert.Equal(1, Node(a.w[0]));
		World.Tap(a.reset);
		Run(1.5f);
		Assert.Equal(0, Node(a.w[0]));
		World.Tap(a.skip);
		Is(1, "minigame_altare_completato");
		Assert.Equal(4, Node(a.w[3]));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void M18_the_completed_altar_opens_with_its_symbols_at_their_start()
	{
		Altare a = BuildAltare(1);
		Assert.Equal(0, Node(a.w[3]));
		Assert.Empty(Host.Errors);
	}

	// ---- M19 stained-glass rings ----

	// Taps the outer ring dx plane units right (or left) of its centre, beyond the inner ring.
	static void TapRing(vetratacircle r, float dx)
	{
		Host.TapWorld(r.transform.parent.TransformPoint(r.transform.localPosition + new Vector3(dx, 0, 0)));
		Run(1.5f);
	}

	[Fact]
	public void M19_the_outer_ring_turns_the_inner_one_back_onto_their_solutions_and_skip_sets_them()
	{
		World.NewGame();
		Keys("minigame_vetrata_completato", 0, "cerchivetrata_inseriti", 0);
		vetratacircle[] r = new vetratacircle[2];
		skip_vetrata skip = null;
		World.Enter("Vetrata_Test", plane =>
		{
			for (int i = 0; i < 2; i++)
			{
				GameObject go = Scene.Sprite(i == 0 ? "cerchio_esterno" : "cerchio_interno", plane);
				go.SetActive(false);
				go.GetComponent<SpriteRenderer>().sortingOrder = 5 + i;
				go.AddComponent<CircleCollider2D>().radius = i == 0 ? 0.2f : 0.08f;
				r[i] = Add<vetratacircle>(go, c => { c.id = go.name; c.step = 1; c.solution = 90f + 180f * i; });
			}
			r[0].slave = r[1];
			skip = World.Piece<skip_vetrata>(plane, "skip", 0.4f, -0.4f, null, v => v.minigameObj = new[] { r[0].gameObject, r[1].gameObject }, 0.08f, wake: false);
			Wake(r);
			Activate(skip);
		});
		for (int i = 0; i < 3; i++) TapRing(r[0], 0.15f);
		Assert.Equal(225f, r[1].transform.eulerAngles.z, 3);
		Is(0, "cerchio_esterno");
		TapRing(r[0], -0.15f);
		Is(1, "cerchio_esterno");
		Is(1, "cerchio_interno");
		// A solution given a full turn on is the same angle.
		r[0].solution += 360f;
		TapRing(r[0], 0.15f);
		TapRing(r[0], -0.15f);
		Is(1, "cerchio_esterno");
		// Off again; the skip works once the rings are in.
		TapRing(r[0], 0.15f);
		World.Tap(skip);
		Is(0, "cerchio_esterno");
		GK.Seti("cerchivetrata_inseriti", 1);
		World.Tap(skip);
		Run(1.5f);
		Is(1, "cerchio_esterno");
		Is(1, "cerchio_interno");
		Assert.Empty(Host.Errors);
	}

	// ---- M20 melody repeat ----

	class Melodia { public ente door; public noteDispatcher d; public Dictionary<dt.nota, noteReceiver> keys = new Dictionary<dt.nota, noteReceiver>(); public skip_generic skip; public Animation anim; }

	// An organ of two melodies (clips seq_0, seq_1) and three keys; skip_generic unlocked by the dispatcher.
	static Melodia BuildMelodia()
	{
		World.NewGame();
		Keys("organo_aperto", 1, "minigame_organo_completo", 0, "organo_skip_attivo", 0);
		Melodia m = new Melodia();
		World.Enter("Organo_Test", plane =>
		{
			ente clup = CloseUp(plane, "clup_organo", out m.door);
			GameObject go = Child(clup.transform, "organo", typeof(AudioSource), typeof(Animation));
			m.anim = go.GetComponent<Animation>();
			m.anim.clipCount = 2;
			m.d = Add<noteDispatcher>(go, d =>
			{
				d.starterId = "organo_aperto"; d.starterValue = 1; d.gameComplete = "minigame_organo_completo"; d.tokenSkipButtonActive = "organo_skip_attivo";
				d.levelStatus = new[] { new Sprite(), new Sprite(), new Sprite() };
			});
			foreach (dt.nota n in new[] { dt.nota.do1, dt.nota.mi1, dt.nota.sol1 })
				m.keys[n] = World.Piece<noteReceiver>(go.transform, "tasto" + n, -0.2f + 0.2f * m.keys.Count, -0.2f, null, k => k.id = n, 0.08f, order: 60, wake: false);
			m.skip = World.Piece<skip_generic>(clup.transform, "skip", 0.3f, 0.3f, null, k => { k.myTokenName = "organo_skip_attivo"; k.gameTokenName = "minigame_organo_completo"; k.minigameObj = new[] { go }; }, 0.08f, order: 60, wake: false);
			Activate(m.d, m.skip);
			Wake(new List<noteReceiver>(m.keys.Values).ToArray());
		});
		return m;
	}

	// The clip "seq_N" plays its melody: its events call esegui for each note, then playback; the player repeats it.
	static void Melody(Melodia m, dt.nota[] clip, params dt.nota[] played)
	{
		foreach (dt.nota n in clip) m.d.esegui(n);
		m.d.esegui(dt.nota.playback);
		foreach (dt.nota n in played) World.Tap(m.keys[n]);
	}

	[Fact]
	public void M20_repeating_both_melodies_completes_the_organ_and_a_wrong_note_replays()
	{
		Melodia m = BuildMelodia();
		// A clip's note before the first melody is set up (a clip that plays on its own) is heard.
		m.d.esegui(dt.nota.mi1);
		Open(m.door);
		Is(1, "organo_skip_attivo");
		Assert.True(Host.RunUntil(() => m.anim.IsPlaying("seq_0"), 3f));
		dt.nota[] first = { dt.nota.do1, dt.nota.sol1 };
		Melody(m, first, dt.nota.do1, dt.nota.mi1);
		Run(0.5f);
		Assert.Equal(2, m.anim.played.FindAll(c => c == "seq_0").Count);
		Melody(m, first, first);
		Assert.True(Host.RunUntil(() => m.anim.IsPlaying("seq_1"), 3f));
		Assert.Same(m.d.levelStatus[1], m.d.levelIndicator.sprite);
		dt.nota[] second = { dt.nota.mi1, dt.nota.mi1, dt.nota.do1 };
		Melody(m, second, second);
		Run(2.5f);
		Is(1, "minigame_organo_completo");
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void M20_the_skip_unlocked_by_the_opened_organ_completes_it()
	{
		Melodia m = BuildMelodia();
		World.Tap(m.skip);
		Is(0, "minigame_organo_completo");
		Open(m.door);
		World.Tap(m.skip);
		Is(1, "minigame_organo_completo");
		Assert.Empty(Host.Errors);
	}

	// ---- M21 rubbing on a relief ----

	// An item held in the inventory, its slot laid out in the strip along the bottom of the screen (100 px high,
	// slots of 80 px from x = 300), as the GUI's layout places them.
	static slot Hold(string item, int place)
	{
		GK.Seti(item, 1);
		gC.gControl.inventoryCreate(GK.GetFirstNodeOfType(item));
		gC.gControl.invScrl.RelativePosition = new Vector3(0, Screen.height - 100, 0);
		gC.gControl.invScrl.Size = new Vector2(Screen.width, 100);
		slot s = Array.Find(gC.gControl.invScrl.GetComponentsInChildren<slot>(), x => x.id == item);
		s.me.RelativePosition = new Vector3(300 + 100 * place, 10, 0);
		s.me.Size = new Vector2(80, 80);
		return s;
	}

	// Drags the item out of its slot and through the world points, one frame at each.
	static void DragItem(slot s, params Vector3[] path)
	{
		Rect r = s.me.GetScreenRect();
		Vector2 c = new Vector2(r.x + r.width / 2f, r.y + r.height / 2f);
		List<Vector2> pts = new List<Vector2> { c, c + new Vector2(0, 20) };
		foreach (Vector3 w in path) pts.Add(Under(w));
		Host.Drag(0, pts.ToArray());
		Run(0.5f);
	}

	// Points over a quad (a MeshCollider's unit square) on an n × n grid.
	static Vector3[] Grid(Transform quad, int n)
	{
		List<Vector3> pts = new List<Vector3>();
		for (int j = 0; j < n; j++)
			for (int i = 0; i < n; i++) pts.Add(quad.TransformPoint(new Vector3((i + 0.5f) / n - 0.5f, (j + 0.5f) / n - 0.5f, 0)));
		return pts.ToArray();
	}

	// A rubbing surface: a MeshCollider quad with the script (and its renderer), inactive until woken.
	static GameObject Quad(Transform plane, string name, float x, float y, float size)
	{
		GameObject go = Scene.Sprite(name, plane);
		go.SetActive(false);
		go.transform.localPosition = new Vector3(x, y, 0);
		go.transform.localScale = new Vector3(size, size, 1);
		go.AddComponent<MeshCollider>();
		return go;
	}

	[Fact]
	public void M21_a_sheet_rubbed_with_the_pencil_over_the_relief_becomes_its_rubbing()
	{
		World.NewGame();
		GK.Seti("foglio_1", 0);
		GK.Seti("fogli", 0, "usi");
		GK.Seti("basamappunti_0", -1, "sprt");
		sagrato_00 m = null;
		sagrato_carboncino foglio = null;
		ente rilievo = null;
		World.Enter("Sagrato_Test", plane =>
		{
			Texture2D leone = new Texture2D(), drago = new Texture2D();
			leone.name = "leone"; drago.name = "drago";
			m = Add<sagrato_00>(plane, "sagrato", s =>
			{
				s.gesso = new Texture2D(32, 32); s.gomma = new Texture2D(32, 32); s.limite = 50f; s.bassoPic = new[] { leone, drago };
				s.spriteAppunto = new[] { new Sprite { name = "drago" } };
				s.basAppunto = new[] { Scene.Sprite("appunto", plane).GetComponent<SpriteRenderer>() };
			});
			// The sheet waits off screen; the relief is an ente whose id names its picture.
			foglio = World.Ente(plane, "foglio_1", dt.tp.none, 100, 100, 30, e =>
			{
				e.GetComponent<BoxCollider2D>().enabled = false;
				e.gameObject.AddComponent<MeshCollider>();
				Host.FillInspector(e.gameObject.AddComponent<sagrato_carboncino>());
			}).GetComponent<sagrato_carboncino>();
			m.fogli = new[] { foglio };
			rilievo = World.Ente(plane, "rilievo_drago", dt.tp.none, 0, 0.1f, 2, e =>
			{
				e.transform.localScale = Vector3.one * 0.05f;
				e.gameObject.AddComponent<sagrato_01>().m = m;
			});
			Activate(m);
		});
		slot fogli = Hold("fogli", 0), matita = Hold("matita_01", 1);
		// Without the eraser the sheet is refused.
		DragItem(fogli, rilievo.transform.position);
		Assert.Equal(-1, foglio.attivo);
		Hold("gomma", 2);
		DragItem(fogli, rilievo.transform.position);
		Assert.Equal(0, foglio.attivo);
		Assert.Same(rilievo.transform, foglio.transform.parent);
		DragItem(matita, Grid(foglio.transform, 4));
		Assert.Equal(1, foglio.attivo);
		// Held on the finished sheet for a second, then released: it is taken as the relief's rubbing.
		Vector2 c = Scr(foglio.transform.position);
		Host.PointerDown(0, c);
		Run(1.2f);
		Host.PointerUp(0, c);
		Run(0.5f);
		Is(1, "foglio_1");
		Assert.Equal("icona_drago", GK.Value("foglio_1", "icon"));
		Is(0, "basamappunti_0", "sprt");
		Assert.Equal("drago", m.basAppunto[0].sprite.name);
		Is(-1, "fogli", "usi");
		Assert.Empty(Host.Errors);
	}

	// ---- M22 sponge and chalk reveal ----

	static effettoSolvente BuildArazzo(string scene, out ente pezzo, out chalk lavagna, int brushW = 32)
	{
		ente p = null;
		chalk l = null;
		effettoSolvente eff = null;
		World.Enter(scene, plane =>
		{
			p = World.Ente(plane, "pezzo_arazzo", dt.tp.ITEMTAKE, 0.3f, 0.3f, 5, size: 0.08f);
			eff = Add<effettoSolvente>(Quad(plane, "arazzo", -0.1f, 0.1f, 0.2f), e =>
			{
				e.token = "arazzo_pulito"; e.itemSpugna = "spugna"; e.limite = 50f; e.gesso = new Texture2D(brushW, 32);
				e.entePezzoArazzo = p; e.entePezzoArazzoTipo = dt.tp.ITEMTAKE;
			});
			l = Add<chalk>(Quad(plane, "lavagna", 0.3f, -0.1f, 0.1f), c => { c.gesso = new Texture2D(32, 32); c.limite = 50f; });
			Activate(eff, l);
		});
		pezzo = p;
		lavagna = l;
		return eff;
	}

	static Texture2D Mask(Component c) { return (Texture2D)c.GetComponent<Renderer>().material.GetTexture("_DissolveTex"); }

	[Fact]
	public void M22_the_sponge_reveals_the_tapestry_piece_and_a_half_rub_is_kept_across_scenes()
	{
		World.NewGame();
		GK.Seti("arazzo_pulito", 0);
		ente pezzo;
		chalk lavagna;
		effettoSolvente eff = BuildArazzo("Arazzo_Test", out pezzo, out lavagna);
		Assert.Equal(dt.tp.coperchiomorto, pezzo.tipo);
		slot spugna = Hold("spugna", 0);
		Vector3[] grid = Grid(eff.transform, 4);
		// A quarter of the picture, then away through a gate's load: the mask is saved with the key.
		DragItem(spugna, grid[0], grid[1], grid[2], grid[3]);
		Is(0, "arazzo_pulito");
		Scene.Register("Altrove_Test");
		gC.gControl.load("Altrove_Test");
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Altrove_Test" && sC.started, 5f));
		Assert.NotEqual("", GK.Value("arazzo_pulito", "pic"));
		eff = BuildArazzo("Arazzo_Test2", out pezzo, out lavagna);
		Assert.Equal(Color.white, Mask(eff).GetPixel(2, 2));
		DragItem(spugna, grid);
		Is(1, "arazzo_pulito");
		Assert.Equal(dt.tp.ITEMTAKE, pezzo.tipo);
		// The chalk board uncovers under a bare finger.
		Host.Drag(0, Array.ConvertAll(Grid(lavagna.transform, 4), Scr));
		Assert.Equal(Color.white, Mask(lavagna).GetPixel(63, 63));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void M22_a_sponge_narrower_than_tall_rubs_the_tapestry_clean()
	{
		World.NewGame();
		GK.Seti("arazzo_pulito", 0);
		ente pezzo;
		chalk lavagna;
		effettoSolvente eff = BuildArazzo("Arazzo_Test", out pezzo, out lavagna, 16);
		DragItem(Hold("spugna", 0), Grid(eff.transform, 4));
		Is(1, "arazzo_pulito");
		Assert.Empty(Host.Errors);
	}

	// ---- M23 light rays and mirrors ----

	// What a scene's receiver of the ray messages would count (RayLog only prints them).
	public class RaySeen : MonoBehaviour
	{
		public int enter, exit;
		public RayInfo last;
		void OnRayEnter(RayInfo ray) { enter++; last = ray; }
		void OnRayExit(RayInfo ray) { exit++; }
	}

	[Fact]
	public void M23_the_emitter_lights_the_listener_while_open_and_a_mirror_turns_5_degrees_a_tap_until_solved()
	{
		World.NewGame();
		Keys("minigame_specchi_completo", 0, "specchi_montati", 1);
		ente door = null;
		RayEmitter em = null;
		RaySeen seen = null;
		RayTap mirror = null;
		World.Enter("Specchi_Test", plane =>
		{
			ente clup = CloseUp(plane, "clup_specchi", out door);
			RayMaster m = Add<RayMaster>(clup.transform, "specchi", r => { r.token = "minigame_specchi_completo"; r.tokenCheck = "specchi_montati"; r.tokenCheckValue = 1; });
			mirror = World.Piece<RayTap>(m.transform, "specchio", 0.2f, -0.3f, size: 0.08f, order: 60, wake: false);
			em = Add<RayEmitter>(clup.transform, "sorgente", e => e.range = 8f);
			em.transform.localPosition = new Vector3(-0.3f, 0.1f, 0);
			// Turned about y, so the light runs in the scene plane.
			em.transform.localEulerAngles = new Vector3(0, 90, 0);
			Vector3 f = em.transform.forward;
			RayListener l = World.Piece<RayListener>(clup.transform, "bersaglio", -0.3f + 0.4f * f.x, 0.1f + 0.4f * f.y, size: 0.08f, order: 60, wake: false);
			l.gameObject.AddComponent<RayLog>();
			seen = l.gameObject.AddComponent<RaySeen>();
			Activate(m, mirror, em, l);
		});
		Run(0.5f);
		Assert.Equal(0, seen.enter);
		Open(door);
		Assert.Equal(1, seen.enter);
		Assert.Same(em.transform, seen.last.emitter);
		World.Tap(mirror);
		World.Tap(mirror);
		Assert.Equal(10f, mirror.transform.localEulerAngles.z, 3);
		// Once the mirrors' key is solved they stay put.
		GK.Seti("minigame_specchi_completo", 1);
		World.Tap(mirror);
		Assert.Equal(10f, mirror.transform.localEulerAngles.z, 3);
		// Closed, the emitter stops: the light has left the listener.
		World.Tap(door);
		Run(1f);
		Assert.True(seen.exit > 0);
		Assert.Equal(seen.enter, seen.exit);
		Assert.Empty(Host.Errors);
	}

	// ---- M24 generic buttons ----

	[Fact]
	public void M24_a_button_sets_its_fields_after_its_delay_once_its_check_holds()
	{
		World.NewGame();
		Keys("leva_abbassata", 0, "pannello_aperto", 0);
		minigameGenericButton b = null;
		pushmeMG006 sel = null;
		World.Enter("Pulsanti_Test", plane =>
		{
			b = World.Piece<minigameGenericButton>(plane, "pulsante", -0.2f, 0, null, g =>
			{
				g.setToken = true; g.token = "pannello_aperto"; g.tokenCheck = "leva_abbassata"; g.tokenCheckVal = 1; g.ritardo = 1f;
				g.nome = new[] { "sportello", "sportello" }; g.campo = new[] { "value", "spos" }; g.valore = new[] { "1", "0,1,0" };
			}, 0.08f, wake: false);
			sel = World.Piece<pushmeMG006>(plane, "selettore", 0.2f, 0, null, p => { p.seq = new[] { "luce_0", "luce_1", "luce_2" }; p.startPos = 2; p.id = "selettore"; }, 0.08f, wake: false);
			Activate(b, sel);
		});
		World.Tap(b);
		Run(1f);
		Is(0, "sportello");
		GK.Seti("leva_abbassata", 1);
		World.Tap(b);
		Is(0, "sportello");
		Run(0.6f);
		Is(1, "sportello");
		Assert.Equal("0,1,0", GK.Value("sportello", "spos"));
		Is(1, "pannello_aperto");
		// The selector's keys are one-hot and wrap around.
		Is(1, "luce_2");
		World.Tap(sel);
		Is(1, "luce_0");
		Is(0, "luce_2");
		Assert.Empty(Host.Errors);
	}

	// ---- M25 ordered stack (PILA) ----

	// The clockmaker's stack: three levels (tstk 2); two pieces fit the middle level, only one is right. The pieces
	// are draggable scene pieces that hide at value 0 (SWAP_ROTA: a tap only shows their text).
	static Dictionary<string, ente> BuildPila(out ente pila)
	{
		World.NewGame();
		Keys("minigame_orologiaio_completo", 0, "minigame_orologio_pila", 1);
		string[] f = { "poc", "-1", "tstk", "2", "sol", "base_su,ruota_su,lancette_su", "compltok", "minigame_orologiaio_completo", "complelem", "orologio_chiuso", "bckelem", "perno_su" };
		for (int i = 0; i < f.Length; i += 2) GK.Set("minigame_orologio_pila", f[i + 1], f[i]);
		string[] pz = { "base", "ruota", "molla", "lancette" };
		for (int i = 0; i < 4; i++) { Keys(pz[i], 1, pz[i] + "_su", 0); GK.Seti(pz[i], (i + 1) / 2, "post"); GK.Set(pz[i], pz[i] + "_su", "dest"); }
		Dictionary<string, ente> p = new Dictionary<string, ente>();
		ente st = null;
		World.Enter("Orologiaio_Test", plane =>
		{
			st = World.Ente(plane, "minigame_orologio_pila", dt.tp.faim, 0, 0.2f, 1, size: 0.08f);
			for (int i = 0; i < 4; i++) p[pz[i]] = World.Ente(plane, pz[i], dt.tp.SWAP_ROTA, -0.3f + 0.2f * i, -0.2f, 2, e => e.draggable = true, 0.08f);
		});
		pila = st;
		return p;
	}

	[Fact]
	public void M25_the_pieces_stacked_in_order_complete_the_clock()
	{
		ente pila;
		Dictionary<string, ente> p = BuildPila(out pila);
		// Out of order: back home, nothing stacked.
		DragOnto(p["ruota"], pila);
		Is(-1, "minigame_orologio_pila", "poc");
		Is(1, "ruota");
		foreach (string id in new[] { "base", "ruota", "lancette" }) DragOnto(p[id], pila);
		Is(1, "perno_su");
		Is(0, "base");
		Is(1, "lancette_su");
		Is(1, "minigame_orologiaio_completo");
		Is(1, "orologio_chiuso");
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void M25_a_wrong_piece_undoes_the_stack_and_a_save_resets_a_half_stack()
	{
		ente pila;
		Dictionary<string, ente> p = BuildPila(out pila);
		foreach (string id in new[] { "base", "molla", "lancette" }) DragOnto(p[id], pila);
		Is(0, "minigame_orologiaio_completo");
		Is(-1, "minigame_orologio_pila", "poc");
		Is(1, "molla");
		Is(0, "molla_su");
		Is(0, "perno_su");
		DragOnto(p["base"], pila);
		Is(0, "minigame_orologio_pila", "poc");
		gC.gControl.salvaDati();
		Is(-1, "minigame_orologio_pila", "poc");
		Is(1, "base");
		Assert.Empty(Host.Errors);
	}
}
