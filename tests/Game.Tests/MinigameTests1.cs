using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Minigames M1 to M12, each built under the plane as its close-up holds it and played through its taps and drags.
public class MinigameTests1 : IDisposable
{
	// Every test: no script exception on the way.
	public void Dispose() { Assert.Empty(Host.Errors); }

	/// <summary>
	/// Every key read and set in these tests goes through the game-key table of the game that
	/// World.NewGame started.
	/// </summary>
	static CMLGameKeys GK { get { return UDEA.GameKeys; } }

	/// <summary>
	/// Set on each Visit, so after a second visit it is the second scene's board; Broadcast and the
	/// empty-space taps go through it.
	/// </summary>
	Transform board;
	/// <summary>
	/// Filled by the builders; a test may tap reset or skip only after a builder that assigns them
	/// has run.
	/// </summary>
	Component reset, skip;

	// A new game (keys set after it), then a game scene with the minigame on a board under the plane. The board is
	// built at scale 1, then shrunk by the plane's fit (a 1-unit plane over 1024 px: ×13.33): a board unit is a world unit.
	T Play<T>(Func<Transform, T> build, Action keys = null)
	{
		// Keys set by the callback are written after the new game begins and before the scene is
		// built, so the scene's scripts find them on their first run.
		World.NewGame();
		if (keys != null) keys();
		return Visit("Mini_Test", build);
	}

	// The scene holding the minigame, entered under that name (another name for a second visit).
	T Visit<T>(string scene, Func<Transform, T> build)
	{
		T game = default(T);
		// The callback gets the plane that the scene holds the close-up under; game is assigned
		// inside it and returned after World.Enter comes back.
		World.Enter(scene, plane =>
		{
			board = new GameObject("board").transform;
			board.parent = plane;
			game = build(board);
			// 0.075 is the inverse of the plane's 13.33 fit (0.075 × 13.33 ≈ 1.0), and it is set
			// after build so every position the builder gave stays in board units.
			board.localScale = Vector3.one * 0.075f;
		});
		return game;
	}

	/// <summary>
	/// size scales the whole sprite uniformly; a collider type, when given, is added after the
	/// scale and sorting order are set.
	/// </summary>
	static GameObject Sprite(Transform parent, string name, float x, float y, float size = 1f, Type col = null)
	{
		GameObject go = Scene.Sprite(name, parent);
		go.transform.localPosition = new Vector3(x, y, 0);
		go.transform.localScale = Vector3.one * size;
		go.GetComponent<SpriteRenderer>().sortingOrder = 5;
		if (col != null) go.AddComponent(col);
		return go;
	}

	/// <summary>
	/// The master object is named after its script type, for example "sokobanMaster".
	/// </summary>
	static T Master<T>(Transform parent, Action<T> setup = null) where T : Component { return Scene.Make<T>(typeof(T).Name, parent, setup); }

	// Reset and Skip buttons below the game.
	void Buttons<TR, TS>(Transform parent, Action<TR> r = null, Action<TS> s = null) where TR : Component where TS : Component
	{
		// Both sit 2.5 board units below the centre, 4 units apart; r and s configure the pieces
		// when a minigame's buttons need a link to the master.
		reset = World.Piece(parent, "reset", -2, -2.5f, null, r);
		skip = World.Piece(parent, "skip", 2, -2.5f, null, s);
	}

	static void Tap(Component c, float wait = 0.5f)
	{
		// The tap lands on the piece's pivot, so the piece's collider must cover that point for
		// the tap to reach it.
		Host.TapWorld(c.transform.position);
		Host.RunSeconds(wait);
	}

	// A drag whose Started comes 8 px along the way, so the piece moves by exactly to - from.
	static void Drag(Vector3 from, Vector3 to, float wait = 0.5f)
	{
		// Both ends go through the main camera into screen pixels; the z of the screen point is
		// dropped.
		Vector2 a = Camera.main.WorldToScreenPoint(from), b = Camera.main.WorldToScreenPoint(to);
		// For a drag of 100 px to the right, d is (8, 0): the finger goes a, a + 8, b + 8, and
		// from the Started point a + 8 to b + 8 the piece moves 100 px, the same as b − a.
		Vector2 d = (b - a).normalized * 8f;
		Host.Drag(0, a, a + d, b + d);
		Host.RunSeconds(wait);
	}

	// A scene drag of ente a dropped on b: sC carries the piece, and tests the drop, toccoOff above the finger.
	static void Swap(ente a, ente b) { Drag(a.transform.position, b.transform.position - sC.screenController.toccoOff); }

	// A close-up's message to its children (ente.fader / the OBJCOMB tap broadcast them).
	void Broadcast(string message)
	{
		// Sent to every object under the board, including the master, then 0.2 s run so the
		// receivers' timed reactions can start.
		board.BroadcastMessage(message, SendMessageOptions.DontRequireReceiver);
		Host.RunSeconds(0.2f);
	}

	/// <summary>
	/// Reads a key's integer through GK; the field defaults to "value", and callers name another
	/// field such as "psz".
	/// </summary>
	static int Key(string key, string field = "value") { return GK.Valuei(key, field); }

	/// <summary>
	/// Local x, in the parent's space, which for pieces placed directly under the board or master
	/// is in board units.
	/// </summary>
	static float X(Component c) { return c.transform.localPosition.x; }

	// ---- M1 sokoban blocks ----

	// A horizontal key block (2 cells) on row 0, a vertical block (2 cells) across its way, walls on layer 8 round the
	// 11-point grid with room past x 3.5; the casts ignore the Default layer, where a dragged block goes.
	sokobanElem[] Sokoban(Transform b)
	{
		// The master sets "blocchi_ok" once the key block is out.
		sokobanMaster m = Master<sokobanMaster>(b, x => x.token = "blocchi_ok");
		Func<string, float, float, bool, sokobanElem> block = (n, x, y, vert) => World.Piece<sokobanElem>(m.transform, n, x, y, e =>
		{
			e.gameObject.layer = 8;
			// A mask of 1 selects only layer 0, the Default layer, which is what the builder's
			// comment says the casts ignore.
			e.ignoraLayers = 1;
			e.isVertical = vert;
			e.isKey = !vert;
			// A 1.4 × 0.7 key block at x −2.8 spans x −3.5 to −2.1; the 0.7 × 1.4 blocker at (0,
			// 0.35) spans y −0.35 to 1.05 and so stands across row 0.
			e.transform.localScale = vert ? new Vector3(0.7f, 1.4f, 1) : new Vector3(1.4f, 0.7f, 1);
		});
		sokobanElem[] blocks = { block("chiave", -2.8f, 0, false), block("blocco", 0, 0.35f, true) };
		// Each Vector4 is a wall's x, y and its x, y scale: two 10-unit-tall walls at x −4.5 and
		// 5, and two 10-unit-wide walls at y ±4.5.
		foreach (Vector4 w in new[] { new Vector4(-4.5f, 0, 1, 10), new Vector4(5, 0, 1, 10), new Vector4(0, 4.5f, 10, 1), new Vector4(0, -4.5f, 10, 1) })
		{
			GameObject wall = Sprite(m.transform, "muro", w.x, w.y, 1, typeof(BoxCollider2D));
			wall.transform.localScale = new Vector3(w.z, w.w, 1);
			wall.layer = 8;
		}
		reset = World.Piece<sokobanReset>(m.transform, "reset", 6.5f, -3);
		skip = World.Piece<sokobanSkip>(m.transform, "skip", 6.5f, 3);
		return blocks;
	}

	[Fact]
	public void M1_sliding_the_blocker_away_and_the_key_block_out_completes_the_puzzle()
	{
		sokobanElem[] k = Play(Sokoban);
		// A drag of 1.75 upward takes the blocker from 0.35 to 2.1, clearing row 0.
		Drag(k[1].transform.position, k[1].transform.position + Vector3.up * 1.75f);
		Assert.Equal(2.1f, k[1].transform.localPosition.y, 3);
		// A drag that starts on empty space at board (2, −2) must move nothing, so the blocker
		// stays at 2.1.
		Drag(board.TransformPoint(new Vector3(2, -2, 0)), board.TransformPoint(new Vector3(2, -3, 0)));
		Assert.Equal(2.1f, k[1].transform.localPosition.y, 3);
		// The key block ends at 5.6, twelve 0.7 steps right of −2.8.
		Drag(k[0].transform.position, k[0].transform.position + Vector3.right * 7f);
		Assert.Equal(1, Key("blocchi_ok"));
		Assert.Equal(5.6f, X(k[0]), 3);
	}

	[Fact]
	public void M1_a_blocked_key_stops_at_the_block_and_reset_puts_the_blocks_back()
	{
		sokobanElem[] k = Play(Sokoban);
		// With the blocker still across row 0, the key stops at −1.4, two 0.7 steps right of its
		// start.
		Drag(k[0].transform.position, k[0].transform.position + Vector3.right * 7f);
		Assert.Equal(-1.4f, X(k[0]), 3);
		Assert.Equal(0, Key("blocchi_ok"));
		Tap(reset);
		Assert.Equal(-2.8f, X(k[0]), 3);
		Drag(k[0].transform.position, k[0].transform.position + Vector3.right * 7f);
		// After the key is blocked again, a tap on empty space must not move it.
		Host.TapWorld(board.TransformPoint(new Vector3(2, -2, 0)));
		Host.RunSeconds(0.5f);
		Assert.Equal(-1.4f, X(k[0]), 3);
	}

	[Fact]
	public void M1_skip_completes_the_puzzle_unless_the_difficulty_forbids_skips()
	{
		// Skip is forbidden here by the difficulty key skipminis_0 being −1, so the tap leaves
		// "blocchi_ok" at 0.
		Play(Sokoban, () => GK.Seti("difficulty", -1, "skipminis_0"));
		Tap(skip);
		Assert.Equal(0, Key("blocchi_ok"));
		// A second Play starts a new game, so the forbidding difficulty key from the first no
		// longer applies and skip completes.
		sokobanElem[] k = Play(Sokoban);
		Tap(skip);
		Assert.Equal(1, Key("blocchi_ok"));
		Assert.Equal(5.6f, X(k[0]), 3);
	}

	// ---- M2 memory pairs ----

	// Tiles 0/1 hide figure 1, tiles 2/3 figure 2; a tile's first child is its figure.
	minigameMemoryPuls[] Memory(Transform b)
	{
		minigameMemoryMaster m = Master<minigameMemoryMaster>(b, x => x.token = "memoria_ok");
		minigameMemoryPuls[] t = new minigameMemoryPuls[4];
		for (int i = 0; i < 4; i++)
			t[i] = World.Piece<minigameMemoryPuls>(m.transform, "tessera" + i, i * 1.2f - 2, 0, x => { x.id = 1 + i / 2; Scene.Sprite("figura", x.transform); x.gameObject.AddComponent<persistentMe>(); }, null, 1, typeof(PolygonCollider2D));
		Buttons<minigameMemoryReset, minigameMemorySkip>(m.transform);
		return t;
	}

	static bool Open(Component c) { return c.GetComponent<Collider2D>().enabled; }

	[Fact]
	public void M2_matching_both_pairs_completes_and_a_mismatch_hides_again()
	{
		minigameMemoryPuls[] t = Play(Memory);
		Broadcast("popped");
		// Tiles 0 and 2 hold figures 1 and 2: a mismatch, after which tile 0 is fully opaque again
		// and the master's gameTiles list is empty.
		Tap(t[0]); Tap(t[2]);
		Assert.Equal(1f, t[0].GetComponent<SpriteRenderer>().color.a);
		Assert.Empty(board.GetComponentInChildren<minigameMemoryMaster>().gameTiles);
		// Tiles 0 and 1 share figure 1, so the pair is taken and tile 1's collider goes off.
		Tap(t[0]); Tap(t[1]);
		Assert.False(Open(t[1]));
		Assert.Equal(0, Key("memoria_ok"));
		// The second pair, tapped in reverse order, still matches and sets "memoria_ok".
		Tap(t[3]); Tap(t[2]);
		Assert.Equal(1, Key("memoria_ok"));
	}

	[Fact]
	public void M2_reset_deals_the_tiles_again_and_skip_takes_them_all()
	{
		minigameMemoryPuls[] t = Play(Memory);
		Broadcast("popped");
		// A matched pair is taken first so reset has something to give back: tile 0 is tappable
		// and opaque again afterwards.
		Tap(t[0]); Tap(t[1]);
		Tap(reset);
		Assert.True(Open(t[0]));
		Assert.Equal(1f, t[0].GetComponent<SpriteRenderer>().color.a);
		// Skip gets 1 s instead of 0.5 s; afterwards no tile's collider is still enabled.
		Tap(skip, 1f);
		Assert.Equal(1, Key("memoria_ok"));
		Assert.DoesNotContain(t, Open);
	}

	// ---- M3 safe dials ----

	// One dial two levels under the master; its handle slides right to escurz (2 units), an entry counts past confine.
	minigameCassafortePuls Safe(Transform b)
	{
		minigameCassaforteMaster m = Master<minigameCassaforteMaster>(b, x => { x.token = "cassaforte_ok"; x.setupToken = "cassaforte_pronta"; });
		Transform g = Scene.Sprite("rotelle", m.transform).transform;
		Transform esc = Scene.Sprite("escurz", g).transform, con = Scene.Sprite("confine", g).transform;
		esc.localPosition = new Vector3(2, 0, 0);
		con.localPosition = new Vector3(1, 0, 0);
		Buttons<minigameCassaforteReset, minigameCassaforteSkip>(m.transform);
		return World.Piece<minigameCassafortePuls>(g, "rotella", 0, 0, x =>
		{
			// statoStep holds three marker objects, one per entry of the three-number solution.
			x.statoStep = new[] { new GameObject("step0"), new GameObject("step1"), new GameObject("step2") };
			x.soluzione = new[] { 2, 11, 1 };
		}, x => { x.escurz = esc; x.confine = con; });
	}

	// Taps turning the dial one notch each, then a pull of the handle past confine.
	static void Dial(minigameCassafortePuls d, int taps)
	{
		for (int i = 0; i < taps; i++) Tap(d);
		// The handle is pulled 2 units right, the full escurz, passing confine at 1, and 1 s is
		// let run so the entry is recorded.
		Drag(d.transform.position, d.transform.position + Vector3.right * 2f, 1f);
	}

	[Fact]
	public void M3_dialling_the_three_numbers_opens_the_safe()
	{
		minigameCassafortePuls d = Play(Safe, () => GK.Seti("cassaforte_pronta", 1));
		// The dial is only set up because the callback set "cassaforte_pronta" to 1 before the
		// scene was built.
		Dial(d, 2);
		Assert.True(d.statoStep[0].activeSelf);
		Drag(d.transform.position + Vector3.up * 1.5f, d.transform.position + new Vector3(2f, 1.5f, 0f), 1f); // empty space: no entry
		Assert.False(d.statoStep[1].activeSelf);
		// With 30-degree notches (the 330 assertion below is one notch back from 0), the entries
		// read 2, then 2 − 3 = −1, that is 11 on twelve numbers, then 11 + 2 = 13, that is 1,
		// matching soluzione {2, 11, 1}.
		Dial(d, 3);
		Dial(d, 2);
		Assert.Equal(1, Key("cassaforte_ok"));
		Assert.True(d.statoOpen.activeSelf);
	}

	[Fact]
	public void M3_the_dial_turns_only_once_set_up_a_wrong_entry_or_reset_clears_it_and_skip_opens_the_safe()
	{
		minigameCassafortePuls d = Play(Safe);
		// Before "cassaforte_pronta" is set the tap leaves the number ring at 0 degrees.
		Tap(d);
		Assert.Equal(0f, d.numeri.eulerAngles.z, 3);
		GK.Seti("cassaforte_pronta", 1);
		// Two entries of 0 are both recorded, lighting the second step marker even though they do
		// not match the solution.
		Dial(d, 0); Dial(d, 0);
		Assert.True(d.statoStep[1].activeSelf);
		// The third entry completes a wrong code, so all step markers go dark and the safe stays
		// shut.
		Dial(d, 0);
		Assert.False(d.statoStep[0].activeSelf);
		Assert.Equal(0, Key("cassaforte_ok"));
		Dial(d, 1);
		Assert.Equal(330f, d.numeri.eulerAngles.z, 3); // each entry turns the other way
		Tap(reset);
		Assert.Equal(0f, d.numeri.eulerAngles.z, 3);
		Assert.False(d.statoStep[0].activeSelf);
		Tap(skip);
		Assert.Equal(1, Key("cassaforte_ok"));
		Assert.True(d.statoOpen.activeSelf);
	}

	// ---- M4 pyramid pegs ----

	// Three pegs left of three holes (x -1.5 to 1.5, 0.6 apart), all swap pieces that may swap with one another.
	ente[] Pyramid(Transform b)
	{
		minigamePiramide m = Master<minigamePiramide>(b, x => { x.tokenCompletato = "piramide_ok"; x.valoreCompletato = 2; x.tokenAttivatore = "piramide_attiva"; x.valoreAttivatore = 1; });
		ente[] e = new ente[6];
		for (int i = 0; i < 6; i++)
		{
			// Indices 0 to 2 become piolo0 to piolo2 and 3 to 5 buco0 to buco2; every one lists
			// all six ids under "itr".
			string id = (i < 3 ? "piolo" : "buco") + i % 3;
			GK.Set(id, "piolo0,piolo1,piolo2,buco0,buco1,buco2", "itr");
			// x runs −1.5, −0.9, −0.3, 0.3, 0.9, 1.5: pegs on the left, holes on the right.
			e[i] = World.Ente(m.transform, id, dt.tp.rotswap, i * 0.6f - 1.5f, 0, 5, x => { x.draggable = true; x.rotaswapNoRot = true; }, 0.5f, typeof(CircleCollider2D));
		}
		// The master keeps pegs and holes in two lists of the same order, peg i paired with hole i
		// + 3 by the tests.
		m.pioli.AddRange(e.Take(3));
		m.buchi.AddRange(e.Skip(3));
		Buttons<minigamePiramideReset, minigamePiramideSkip>(m.transform);
		return e;
	}

	[Fact]
	public void M4_three_swaps_putting_the_pegs_in_the_holes_complete_the_pyramid()
	{
		ente[] e = Play(Pyramid, () => GK.Seti("piramide_attiva", 1));
		Broadcast("popUpIn");
		// Peg i is dropped on hole i + 3, so peg 0 ends at buco0's x of 0.3.
		for (int i = 0; i < 3; i++) Swap(e[i], e[i + 3]);
		Assert.Equal(0.3f, X(e[0]), 3);
		Assert.Equal(2, Key("piramide_ok"));
	}

	[Fact]
	public void M4_pegs_wait_for_the_activator_three_wrong_moves_or_reset_send_them_home_and_skip_completes()
	{
		ente[] e = Play(Pyramid);
		Assert.False(e[0].rende.enabled);
		GK.Seti("piramide_attiva", 1);
		Assert.True(e[0].rende.enabled && Open(e[0]));
		Broadcast("popUpIn");
		// Two peg-on-hole moves followed by a peg on a peg make three moves; after the extra 0.5 s
		// every piece is back at its starting x.
		Swap(e[0], e[3]); Swap(e[1], e[4]); Swap(e[2], e[0]);
		Host.RunSeconds(0.5f);
		for (int i = 0; i < 6; i++) Assert.Equal(i * 0.6f - 1.5f, X(e[i]), 3);
		Assert.Equal(0, Key("piramide_ok"));
		Swap(e[0], e[3]);
		Tap(reset);
		Assert.Equal(-1.5f, X(e[0]), 3);
		Tap(skip);
		Assert.Equal(2, Key("piramide_ok"));
	}

	// ---- M5 globe route ----

	// Route markers roma, parigi, londra, the left turning area (next page) and Reset/Skip under the master.
	mappamondoPushme[] Globe(Transform b)
	{
		mappamondoMaster m = Master<mappamondoMaster>(b, x =>
		{
			x.minigameToken = "mappamondo_ok";
			// The route has a space after the first comma; the first test still completes with the
			// markers tapped in the listed order.
			x.seq = "roma, parigi,londra";
			x.pages = new[] { "globo_0", "globo_1" };
			x.pagesSmall = new[] { "globino_0", "globino_1" };
		});
		string[] ids = { "roma", "parigi", "londra" };
		World.Piece<mappamondoPushRuota>(m.transform, "ruota", -3, 0, null, x => x.master = m, 1, typeof(PolygonCollider2D));
		Buttons<mappamondoReset, mappamondoSkip>(m.transform);
		// Markers roma, parigi and londra stand at x −1, 0 and 1; each gets the master and its id
		// after its setup.
		return ids.Select((id, i) => World.Piece<mappamondoPushme>(m.transform, id, i - 1, 0, null, x => { x.master = m; x.id = id; })).ToArray();
	}

	[Fact]
	public void M5_turning_the_globe_and_marking_the_route_in_order_completes()
	{
		mappamondoPushme[] p = Play(Globe, () => GK.Seti("globo_0", 1));
		mappamondoPushRuota ruota = board.GetComponentInChildren<mappamondoPushRuota>();
		Broadcast("popped");
		// A tap on the turning area moves from page 0 to page 1: "globo_0" goes to 0, "globo_1"
		// and "globino_1" to 1.
		Tap(ruota);
		Assert.Equal(new[] { 0, 1, 1 }, new[] { Key("globo_0"), Key("globo_1"), Key("globino_1") });
		foreach (mappamondoPushme x in p) Tap(x);
		Assert.Equal(1, Key("mappamondo_ok"));
		Assert.False(Open(ruota));
	}

	[Fact]
	public void M5_a_wrong_route_releases_the_markers_reset_releases_them_and_skip_completes()
	{
		mappamondoPushme[] p = Play(Globe);
		Host.TapWorld(board.TransformPoint(new Vector3(0, 2, 0)));
		// roma then londra is off the route order, yet londra is marked with key 1; the third
		// marker then releases all three.
		Tap(p[0]); Tap(p[2]);
		Assert.Equal(1, Key("londra"));
		Tap(p[1]);
		Assert.Equal(new[] { 0, 0, 0 }, p.Select(x => Key(x.id)).ToArray());
		Tap(p[0]);
		Tap(reset);
		Assert.Equal(0, Key("roma"));
		Assert.True(p[0].pulsante.enabled);
		Tap(skip);
		Assert.Equal(1, Key("mappamondo_ok"));
	}

	// ---- M6 wine mixing ----

	// The jug: a draggable swap piece carrying the pouring script, under tap B (x 0); an empty spot under tap A (x -1.5)
	// takes it in a swap. The mix wanted: 30% A, 70% B.
	vinaiogamePuls Wine(Transform b)
	{
		GK.Set("posto_a", "brocca", "itr");
		// The empty spot at x −1.5, whose "itr" list names "brocca", is the swap target under tap
		// A.
		World.Ente(b, "posto_a", dt.tp.SWAP_ROTA_ROT, -1.5f, 0, 5, x => x.rotaswapNoRot = true, 0.5f);
		GK.Seti("brocca", 1);
		GameObject go = Sprite(b, "brocca", 0, 0, 0.5f, typeof(BoxCollider2D));
		// The jug stays inactive while its ente and pouring script are added and their fields set,
		// and is activated only once both are ready.
		go.SetActive(false);
		Scene.Make<ente>("brocca", null, e => { e.tipo = dt.tp.SWAP_ROTA_ROT; e.draggable = true; e.rotaswapNoRot = true; }, go, e => e.id = "brocca");
		vinaiogamePuls v = Scene.Make<vinaiogamePuls>("brocca", null, x =>
		{
			x.token = "vino_ok";
			x.percA = 0.3f;
			x.percB = 0.7f;
			x.flusso.gameObject.AddComponent<LineRenderer>();
			x.riemp.gameObject.AddComponent<LineRenderer>();
			x.fondo.localPosition = Vector3.down;
			x.cima.localPosition = Vector3.up;
		}, go);
		go.SetActive(true);
		// Reset and skip are given the pouring script as their master.
		Buttons<vinaiogameReset, vinaiogameSkip>(b, x => x.master = v, x => x.master = v);
		return v;
	}

	/// <summary>
	/// Each tap pours one portion and waits 0.8 s; the tests treat ten portions as a full jug.
	/// </summary>
	static void Pour(vinaiogamePuls v, int n) { for (int i = 0; i < n; i++) Tap(v, 0.8f); }

	[Fact]
	public void M6_pouring_three_tenths_from_A_and_seven_from_B_fills_the_jug_right()
	{
		vinaiogamePuls v = Play(Wine);
		// Seven portions under tap B, then three under tap A after the swap: 70% B and 30% A, the
		// wanted mix.
		Pour(v, 7);
		Swap(v.GetComponent<ente>(), board.GetComponentsInChildren<ente>().First(e => e.id == "posto_a"));
		Assert.Equal(-1.5f, X(v), 3);
		Pour(v, 3);
		Assert.Equal(1, Key("vino_ok"));
		Assert.Equal(dt.tp.buono, v.GetComponent<ente>().tipo);
	}

	[Fact]
	public void M6_a_full_jug_of_the_wrong_mix_and_reset_empty_it_and_skip_fills_it_with_the_mix()
	{
		vinaiogamePuls v = Play(Wine);
		// Ten portions all from B fill the jug to cima at y 1; 3 s later the wrong mix has drained
		// it back to fondo at y −1.
		Pour(v, 10);
		Assert.Equal(1f, v.livello.localPosition.y, 3);
		Host.RunSeconds(3f);
		Assert.Equal(-1f, v.livello.localPosition.y, 3);
		Assert.Equal(0, Key("vino_ok"));
		Pour(v, 2);
		Tap(reset, 3f);
		Assert.Equal(-1f, v.livello.localPosition.y, 3);
		Tap(skip, 1f);
		Assert.Equal(1, Key("vino_ok"));
		// Skip fills the jug to between 0.9 and 1; one more pour does not push the level out of
		// that range.
		Assert.InRange(v.livello.localPosition.y, 0.9f, 1f);
		Pour(v, 1);
		Assert.InRange(v.livello.localPosition.y, 0.9f, 1f);
	}

	// ---- M7 scales ----

	// Five cups (swap pieces pesocalice_0..4) on the beam, 0 and 1 in each other's slot; the wheel holds the scale's
	// bodies (beam, two pans) and five weights, each with its hinge.
	pesiRotella Scales(Transform b)
	{
		pesiBilancia bil = Master<pesiBilancia>(b);
		string all = string.Join(",", Enumerable.Range(0, 5).Select(i => "pesocalice_" + i));
		ente[] c = Enumerable.Range(0, 5).Select(i =>
		{
			string id = "pesocalice_" + i;
			// slot is 1 for cup 0, 0 for cup 1 and i for the rest, so only cups 0 and 1 start out
			// of place; x runs −1.6 to 1.6 in 0.8 steps.
			int slot = i < 2 ? 1 - i : i;
			GK.Set(id, all, "itr");
			GK.Seti(id, slot, "pszd");
			GK.Seti(id, 10 + i, "pso");
			// Each cup's "pso" field is 10 + i, from 10 for cup 0 to 14 for cup 4.
			return World.Ente(bil.transform, id, dt.tp.SWAP_ROTA_ROT, slot * 0.8f - 1.6f, 1, 5, x => { x.draggable = true; x.rotaswapNoRot = true; }, 0.5f);
		}).ToArray();
		pesiRotella w = World.Piece<pesiRotella>(b, "rotella", 0, -1.5f, x =>
		{
			x.gameToken = "pesi_ok";
			x.setupToken = "pesi_pronti";
			x.minmax = new Vector2(0, 1);
			x.Calici.AddRange(c);
			// Eight bodies, each with its own Rigidbody2D and HingeJoint2D, matching the beam, two
			// pans and five weights.
			for (int i = 0; i < 8; i++)
			{
				GameObject body = new GameObject("corpo" + i);
				x.rgdBodies.Add(body.AddComponent<Rigidbody2D>());
				x.hngBodies.Add(body.AddComponent<HingeJoint2D>());
			}
		});
		skip = World.Piece<skip_pesi>(b, "skip", 2, -2.5f, null, x => x.master = w);
		return w;
	}

	[Fact]
	public void M7_weighing_with_every_cup_in_its_slot_completes()
	{
		pesiRotella w = Play(Scales, () => GK.Seti("pesi_pronti", 1));
		Assert.Equal(1, Key("pesocalice_0", "psz"));
		Swap(w.Calici[0], w.Calici[1]);
		Assert.Equal(0, Key("pesocalice_0", "psz"));
		Assert.Equal(-1.6f, X(w.Calici[0]), 3);
		Tap(w, 1f);
		// Body 3, the first weight after the three scale bodies, takes cup 0's "pso" of 10 as its
		// mass and becomes non-kinematic.
		Assert.Equal(10f, w.rgdBodies[3].mass);
		Assert.False(w.rgdBodies[3].isKinematic);
		Assert.Equal(1, Key("pesi_ok"));
		// Back once solved: closing the close-up leaves the scale Start never set up alone.
		w = Visit("Mini_Test2", Scales);
		// The popUpOutBegin message on this second visit must leave all eight hinges in place.
		Broadcast("popUpOutBegin");
		Assert.Equal(8, w.hngBodies.Count);
	}

	[Fact]
	public void M7_the_wheel_waits_for_setup_a_wrong_weighing_stays_open_the_wheel_relocks_and_skip_completes()
	{
		pesiRotella w = Play(Scales);
		Tap(w);
		Assert.Equal(0f, w.transform.localEulerAngles.z, 3);
		GK.Seti("pesi_pronti", 1);
		Tap(w, 1f);
		// Once set up, a tap turns the wheel to 90 degrees and locks the cups against dragging.
		Assert.Equal(90f, w.transform.localEulerAngles.z, 3);
		Assert.False(w.Calici[0].draggable);
		Assert.Equal(0, Key("pesi_ok"));
		// A second tap turns the wheel back to 0 and frees the cups, with every hinge still there.
		Tap(w, 1f);
		Assert.Equal(0f, w.transform.localEulerAngles.z, 3);
		Assert.True(w.Calici[0].draggable);
		Assert.Equal(8, w.hngBodies.Count);
		Tap(skip);
		Assert.Equal(1, Key("pesi_ok"));
	}

	// ---- M8 walking-stick code ----

	pushme[] Stick(Transform b)
	{
		// The code is c, a, b; the buttons' ids are a, b and c from left to right, so the right
		// order is k[2], k[0], k[1].
		bastoneGame g = Master<bastoneGame>(b, x => x.sequenza = "c,a,b");
		skip = World.Piece<skip_bastone>(b, "skip_bastone", 0, -2, x => x.minigameObj = new[] { g.gameObject });
		// Buttons stand at x −1, 0 and 1 and get the master and a one-letter id after their setup.
		return Enumerable.Range(0, 3).Select(i => World.Piece<pushme>(b, "bt" + i, i - 1, 0, null, x => { x.manager = g; x.id = "abc".Substring(i, 1); })).ToArray();
	}

	static readonly string[] Opened = { "bastone_aperto", "minigame_bastone_risolto", "pulsanti_bastone", "pizzino_bastone_visto", "insegnavista", "minigame_bastoneskip_tappo", "minigame_bastonehelp_tappo", "bastone_scatto_2" };

	[Fact]
	public void M8_the_three_buttons_in_order_open_the_stick_and_a_wrong_code_starts_over()
	{
		pushme[] k = Play(Stick);
		// c then b departs from the code at its second entry.
		Tap(k[2]); Tap(k[1]);
		Assert.Equal(1, Key("bastone_scatto_2"));
		Tap(k[0]);
		Assert.Equal(1, Key("bastone_scatto_0"));
		Assert.Equal(0, Key("minigame_bastone_risolto"));
		// The right order c, a, b sets every key in Opened and clears "bastone_scatto_0" again.
		Tap(k[2]); Tap(k[0]); Tap(k[1]);
		Assert.All(Opened, x => Assert.Equal(1, Key(x)));
		Assert.Equal(0, Key("bastone_scatto_0"));
	}

	[Fact]
	public void M8_skip_opens_the_stick()
	{
		Play(Stick);
		Tap(skip);
		Assert.All(Opened, x => Assert.Equal(1, Key(x)));
	}

	// ---- M9 courtyard tiles ----

	// Three swap-and-turn tiles at x -1, 0, 1; tile_0 is the one the player puts in (never dealt).
	ente[] Tiles(Transform b)
	{
		tunnelCheckTile m = Master<tunnelCheckTile>(b, x => { x.tokenGameCompleto = "cortile_ok"; x.tileMancante = "tile_0"; });
		skip = World.Piece<tunnelCheckSkip>(m.transform, "skip", 2, -2);
		return Enumerable.Range(0, 3).Select(i =>
		{
			GK.Set("tile_" + i, "tile_0,tile_1,tile_2", "itr");
			// Tiles stand at x −1, 0 and 1 with 0.8 scale, and each lists all three tile ids under
			// "itr".
			return World.Ente(m.transform, "tile_" + i, dt.tp.rotaswap, i - 1, 0, 5, x => x.draggable = true, 0.8f);
		}).ToArray();
	}

	[Fact]
	public void M9_once_the_tile_is_in_swapping_and_turning_the_tiles_home_completes()
	{
		// Seed 4 deals tile_1 to tile_2's spot, both turned.
		ente[] t = Play(Tiles, () => { GK.Seti("mattonellacortileinserita", 0); UnityEngine.Random.seed = 4; });
		GK.Seti("mattonellacortileinserita", 1);
		Broadcast("popped");
		Swap(t[1], t[2]);
		Assert.Equal(0f, X(t[1]), 3);
		Assert.Equal(0, Key("cortile_ok"));
		foreach (ente e in t)
			for (int n = (360 - Mathf.RoundToInt(e.transform.localEulerAngles.z)) / 90 % 4; n > 0; n--) Tap(e);
		Assert.Equal(1, Key("cortile_ok"));
	}

	[Fact]
	public void M9_tiles_are_locked_until_the_tile_is_in_and_skip_then_lays_them()
	{
		ente[] t = Play(Tiles, () => GK.Seti("mattonellacortileinserita", 0));
		float z = t[1].transform.localEulerAngles.z;
		Tap(t[1]);
		Assert.Equal(z, t[1].transform.localEulerAngles.z);
		Assert.False(t[1].draggable);
		Tap(skip);
		Assert.Equal(0, Key("cortile_ok"));
		GK.Seti("mattonellacortileinserita", 1);
		// A tap on empty space followed by 1.5 s must not complete the courtyard on its own.
		Host.TapWorld(board.TransformPoint(new Vector3(0, -2, 0)));
		Host.RunSeconds(1.5f);
		Assert.Equal(0, Key("cortile_ok"));
		Tap(skip, 1.5f);
		Assert.Equal(1, Key("cortile_ok"));
		// After skip each tile stands at its home x of i − 1 and at 0 degrees.
		for (int i = 0; i < 3; i++) Assert.Equal(new Vector2(i - 1, 0), new Vector2(X(t[i]), t[i].transform.localEulerAngles.z));
	}

	// ---- M10 lights-out cube ----

	[Fact]
	public void M10_lighting_every_tile_turns_the_cube_page()
	{
		damChina[] t = Play(b =>
		{
			damChinaMaster m = Master<damChinaMaster>(b, x => { x.tokenPage = "cubo_p1"; x.tokenNextPage = "cubo_p2"; });
			damChina[] d = Enumerable.Range(0, 3).Select(i => World.Piece<damChina>(m.transform, "tile" + i, i - 1, 0)).ToArray();
			// Tile 1 is linked to both others, tiles 0 and 2 only to tile 1.
			d[0].linked.Add(d[1]);
			d[1].linked.AddRange(new[] { d[0], d[2] });
			d[2].linked.Add(d[1]);
			return d;
		}, () => { GK.Seti("minigame_cubo_completo", 0); GK.Seti("cubo_p1", 1); });
		// Tapping tile 0 toggles tiles 0 and 1: on, on, off.
		Tap(t[0]);
		Assert.True(t[0].iam && t[1].iam && !t[2].iam);
		Assert.Equal(1, Key("cubo_p1"));
		// Tile 0 again turns tiles 0 and 1 off; tile 1 then toggles all three on, which passes the
		// page from "cubo_p1" to "cubo_p2".
		Tap(t[0]);
		Tap(t[1]);
		Assert.Equal(0, Key("cubo_p1"));
		Assert.Equal(1, Key("cubo_p2"));
	}

	// ---- M11 fountain switches ----

	[Fact]
	public void M11_switches_with_no_three_alike_in_a_line_set_the_token()
	{
		vucciriaFontanaGamePuls[] s = Play(b =>
		{
			// Names in a line are split at commas and spaces alike; sw9 has no switch of its own.
			vucciriaFontanaGameMaster m = Master<vucciriaFontanaGameMaster>(b, x => { x.token = "fontana_ok"; x.linee = new[] { "sw0, sw1,sw2 sw3", "sw1 sw9 sw2" }; });
			return Enumerable.Range(0, 4).Select(i => World.Piece<vucciriaFontanaGamePuls>(m.transform, "sw" + i, i - 1, 0, null, x => { x.master = m; x.id = x.name; })).ToArray();
		});
		Tap(s[0]);
		Assert.Equal(1, Key("sw0"));
		Assert.True(s[0].stato);
		Assert.Equal(0, Key("fontana_ok"));
		// With sw0 and sw3 on, the master sets "fontana_ok".
		Tap(s[3]);
		Assert.Equal(1, Key("fontana_ok"));
		// The tap on sw1 after completion leaves its key at 0.
		Tap(s[1]);
		Assert.Equal(0, Key("sw1"));
	}

	// ---- M12 satyr dials ----

	// Two linked dials of four positions each (child entes satA_0..3, satB_0..3 shown by their keys); A starts at 1,
	// B at 2; Skip turns them to 3 and 0.
	satiroPushme[] Satyrs(Transform b)
	{
		satiroSkip sk = World.Piece<satiroSkip>(b, "skip", 2, -2);
		satiroPushme[] d = new satiroPushme[2];
		for (int n = 0; n < 2; n++)
		{
			// n 0 gives dial "satA" at x −1, n 1 gives "satB" at x 1.
			string id = "sat" + "AB"[n];
			d[n] = World.Piece<satiroPushme>(b, id, n * 2 - 1, 0, x =>
			{
				x.gameObject.AddComponent<persistentMe>();
				for (int i = 0; i < 4; i++)
				{
					string cid = id + "_" + i;
					// Only position n + 1 starts with key 1: A at position 1, B at position 2.
					GK.Seti(cid, i == n + 1 ? 1 : 0);
					GameObject go = Sprite(x.transform, cid, 0, 0.3f * i);
					// Each position's ente and satiroNotify are added while the object is
					// inactive, so their fields are set before it is activated.
					go.SetActive(false);
					ente e = Scene.Make<ente>(cid, null, en => en.tipo = dt.tp.SPRITEICON, go, en => en.id = cid);
					Scene.Make<satiroNotify>(cid, null, null, go, no => { no.padre = x; no.me = e; });
					go.SetActive(true);
				}
			}, x => { x.id = id; x.skipManager = sk; x.collegato = n == 0 ? x : d[0]; }, 1, typeof(PolygonCollider2D));
		}
		// While dial A was built, dial B did not exist yet, so A was first linked to itself; the
		// link to B is made here, and B already links to A.
		d[0].collegato = d[1];
		sk.satiri = d;
		sk.skipPos = new[] { 3, 0 };
		reset = World.Piece<satiroReset>(b, "reset", -2, -2, x => x.satiri = d);
		skip = sk;
		return d;
	}

	/// <summary>
	/// For each dial, the first position whose key is 1, giving an array of two positions.
	/// </summary>
	static int[] Dials() { return new[] { "satA_", "satB_" }.Select(p => Enumerable.Range(0, 4).First(i => Key(p + i) == 1)).ToArray(); }

	[Fact]
	public void M12_skip_turns_the_dials_to_their_skip_positions_and_completion_turns_their_colliders_off()
	{
		satiroPushme[] d = Play(Satyrs);
		Assert.Equal(new[] { 1, 2 }, Dials());
		// Skip turns A to 3 and B to 0 from skipPos.
		Tap(skip, 1f);
		Assert.Equal(new[] { 3, 0 }, Dials());
		// Children are read including inactive ones, in child order, so a[i] is satA_i.
		ente[] a = d[0].GetComponentsInChildren<ente>(true);
		Assert.True(a[3].gameObject.activeSelf);
		Assert.False(a[1].gameObject.activeSelf);
		GK.Seti("minigame_satiri_completo", 1);
		Assert.False(Open(d[1]));
	}

	[Fact]
	public void M12_a_tap_turns_a_dial_and_its_linked_one_back_reset_returns_them_and_the_missing_satyr_blocks_taps()
	{
		satiroPushme[] d = Play(Satyrs);
		Host.TapWorld(board.TransformPoint(new Vector3(0, -2, 0)));
		// A tap on A turns it forward to 2 and its linked dial B back to 1.
		Tap(d[0]);
		Assert.Equal(new[] { 2, 1 }, Dials());
		// A tap on B turns it forward to 2 and A back to 1, undoing the previous tap.
		Tap(d[1]);
		Assert.Equal(new[] { 1, 2 }, Dials());
		Tap(d[0]);
		Tap(reset, 1f);
		Assert.Equal(new[] { 1, 2 }, Dials());
		// A second visit: reset turns the dials to the start stored on the first.
		d = Visit("Mini_Test2", Satyrs);
		Tap(d[0]);
		Tap(reset, 1f);
		Assert.Equal(new[] { 1, 2 }, Dials());
		// The starting position of dial A was stored as "satiroorgpos_satA" on the first visit.
		Assert.Equal(1, Key("satiroorgpos_satA"));
		// With "satiromancante_trigger" set, taps on the dials no longer change them.
		GK.Seti("satiromancante_trigger", 1);
		Tap(d[0]);
		Assert.Equal(new[] { 1, 2 }, Dials());
	}
}
