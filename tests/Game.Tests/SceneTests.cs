/*
 * Drives the game's in-scene jobs through xUnit facts. Each fact starts a new game, declares key
 * nodes with World.Node or World.Fill, and builds a room with World.EnterLarge, whose callback
 * places entities under the room's parent. It then feeds input through Host (taps, drags, pinches,
 * GUI clicks and elapsed time) and reads back key values, GUI state and Host.Errors. The helpers
 * turn world points into screen points, seed inventory and combiner slots, and read private fields
 * by reflection. A static constructor hooks scene loads once, and Loads() makes a fresh list so
 * that only loads after that call are recorded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// In-scene jobs S2..S16, each entered as the player does: a tap, a drag, a pinch, a GUI click,
// a timer. Then the rules they rest on.
public class SceneTests
{
	/// <summary>
	/// Projects a world point through Camera.main and drops the depth, giving the pixel point that
	/// Host's input calls take. It needs a main camera, so it can only be used after a room is
	/// entered.
	/// </summary>
	static Vector2 Screen(Vector3 world)
	{
		Vector3 s = Camera.main.WorldToScreenPoint(world);
		return new Vector2(s.x, s.y);
	}
	// Where a finger lets go for the dragged item, drawn toccoOff above the finger, to land on c.
	static Vector2 DropOn(Component c) { return Screen(c.transform.position - sC.screenController.toccoOff); }

	// An inventory slot of the item, laid in the strip at the screen's top-left corner, as a saved game rebuilds it.
	static slot InInventory(string id)
	{
		// The item's zord is the inventory count read before the next line raises it by one. With
		// two items already held, the new item gets zord=2.
		World.Node(id, "type=item", "value=1", "zord=" + World.K("inventory"));
		UDEA.GameKeys.Add("inventory", 1);
		// A fixed 630 by 63 strip holds ten 63-pixel slots in a row, so the layout does not depend
		// on the screen size.
		gC.gControl.invScrl.Size = new Vector2(630, 63);
		// The slot is built from the item's node as fetched back from the key store, not from the
		// string id.
		gC.gControl.inventoryCreate(UDEA.GameKeys.GetFirstNodeOfType(id));
		slot s = Slot(id);
		// Every slot is sized 63 square before Layout places it. Host.Frame then runs one frame so
		// that screen rects are current when Centre reads them.
		s.me.Size = new Vector2(63, 63);
		gC.gControl.invScrl.Layout();
		Host.Frame();
		return s;
	}
	/// <summary>
	/// Midpoint of the control's screen rect. A rect at (10, 20) sized 63 by 63 gives (41.5, 51.5).
	/// </summary>
	static Vector2 Centre(dfControl c) { Rect r = c.GetScreenRect(); return new Vector2(r.x + r.width / 2f, r.y + r.height / 2f); }

	/// <summary>
	/// Returns null when no slot with that id is in the strip. The facts use null to show that an
	/// item has left the inventory.
	/// </summary>
	static slot Slot(string id) { return gC.gControl.invScrl.GetComponentsInChildren<slot>().FirstOrDefault(s => s.id == id); }
	static string Caption() { return gC.gControl.ttx.GetComponent<dfLabel>().Text; }
	static object Private(object o, string name)
	{
		// Only fields declared on the runtime type are searched. If the name is not found,
		// GetField returns null and the GetValue call throws, which fails the fact.
		return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).GetValue(o);
	}
	// The scenes loaded from now on.
	static List<string> loads;
	/// <summary>
	/// Runs once, when the type is first used. While loads is null the handler records nothing, so
	/// loads before the first Loads() call are dropped.
	/// </summary>
	static SceneTests() { Host.OnSceneLoaded += n => { if (loads != null) loads.Add(n); }; }
	/// <summary>
	/// The list becomes the handler's target and is returned to the caller, so a fact sees only the
	/// loads that follow this call.
	/// </summary>
	static List<string> Loads() { return loads = new List<string>(); }

	[Fact]
	public void S2_tapping_an_item_takes_it_into_the_inventory()
	{
		World.NewGame();
		// The item's dest names the key it becomes: taking chiave should zero chiave and set
		// chiave_oro to 1.
		World.Node("chiave", "value=1", "dest=chiave_oro");
		ente item = null;
		World.EnterLarge("Stanza_S2", p => item = World.Ente(p, "chiave", dt.tp.ITEMTAKE, 0, 0));
		// The inventory count before the tap, so the check below can expect exactly one more.
		int inv = World.K("inventory");
		World.Tap(item);
		Assert.Equal(0, World.K("chiave"));
		// The taken entity's object must be hidden.
		Assert.False(item.gameObject.activeSelf);
		Assert.Equal(1, World.K("chiave_oro"));
		Assert.Equal(inv + 1, World.K("inventory"));
		Assert.NotNull(Slot("chiave_oro"));
		Assert.Empty(Host.Errors);
	}

	// Children of a close-up that listen to its broadcasts.
	class Spia : MonoBehaviour
	{
		/// <summary>
		/// Each counter goes up once per message of that method name that reaches the spy.
		/// </summary>
		public int ins, outs, pops;
		void popUpIn() { ins++; }
		void popUpOut() { outs++; }
		void popped() { pops++; }
	}

	[Fact]
	public void S3_a_tap_opens_a_close_up_and_area_chiusura_closes_it()
	{
		World.NewGame();
		World.Node("cassetto", "value=1", "dest=clup_cassetto");
		World.Node("clup_cassetto", "value=0");
		ente mobile = null;
		Spia spia = null;
		GameObject area = null;
		World.EnterLarge("Stanza_S3", p =>
		{
			mobile = World.Ente(p, "cassetto", dt.tp.OBJCOMB, 0, 0);
			// The close-up starts closed because its key is 0.
			ente clup = World.Ente(p, "clup_cassetto", dt.tp.soldi, 0, 0, 50);
			spia = new GameObject("spia").AddComponent<Spia>();
			spia.transform.parent = clup.transform;
			// The closing area is a sprite named area_chiusura under the close-up. Its 2D collider
			// lets a tap hit it.
			area = Scene.Sprite("area_chiusura", clup.transform);
			area.AddComponent<BoxCollider2D>();
			area.GetComponent<SpriteRenderer>().sortingOrder = 60;
		});
		World.Tap(mobile);
		// One second lets the opening run before the key and the spy's counts are read.
		Host.RunSeconds(1f);
		Assert.Equal(1, World.K("clup_cassetto"));
		Assert.Equal(1, spia.ins);
		Assert.Equal(1, spia.pops);
		World.Tap(area.transform);
		Host.RunSeconds(1f);
		// Closing sets the key back to 0, sends popUpOut once and clears the last selection.
		Assert.Equal(0, World.K("clup_cassetto"));
		Assert.Equal(1, spia.outs);
		Assert.Null(sC.lastSelection);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void S4_a_gate_goes_through_vuota_to_its_destination()
	{
		World.NewGame();
		// Registers the destination so that it can be loaded by name.
		Scene.Register("Stanza_S4b");
		World.Node("porta", "value=1", "dest=Stanza_S4b");
		ente porta = null;
		World.EnterLarge("Stanza_S4", p => porta = World.Ente(p, "porta", dt.tp.GATE, 0, 0));
		// Taken right before the tap, so only the gate's loads are recorded.
		List<string> seen = Loads();
		World.Tap(porta);
		// Steps frames until the level name matches; false after 5 seconds fails the fact.
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Stanza_S4b", 5f));
		// The gate passes through vuota first, and the destination waits in vuotadest.
		Assert.Equal(new[] { "vuota", "Stanza_S4b" }, seen);
		Assert.Equal("Stanza_S4b", World.V("vuotadest"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void S4_a_3D_gate_goes_into_the_tunnel_towards_its_destination()
	{
		World.NewGame();
		World.Tunnel();
		World.Node("galleria", "value=1", "dest=Stanza_S4b");
		ente galleria = null;
		// The final callback sets isGate3D on the entity. With it set, the gate goes to the tunnel
		// scene and keeps its destination in tunneldest.
		World.EnterLarge("Stanza_S4", p => galleria = World.Ente(p, "galleria", dt.tp.GATE, 0, 0, 1, e => e.isGate3D = true));
		World.Tap(galleria);
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "tunnel", 5f));
		Assert.Equal("Stanza_S4b", World.V("tunneldest"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void S5_tapping_an_object_that_wants_an_item_shows_its_caption()
	{
		World.NewGame();
		World.Node("statua", "value=1", "txttap=l000034");
		ente statua = null;
		World.EnterLarge("Stanza_S5", p => statua = World.Ente(p, "statua", dt.tp.OBJREQ, 0, 0));
		World.Tap(statua);
		// The caption is the translated txttap text. The next check stops two blank texts from
		// passing as a match.
		Assert.Equal(babel.trd("l000034"), Caption());
		Assert.NotEqual("", Caption());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void S6_an_inventory_item_dragged_onto_the_object_that_wants_it_runs_its_actions()
	{
		World.NewGame();
		// itr names the accepted item. act holds comma-separated actions run on a good drop: set
		// porta_aperta to 1, then take one chiave.
		World.Node("serratura", "value=1", "itr=chiave", "act== porta_aperta 1,- chiave 1");
		ente serratura = null;
		World.EnterLarge("Stanza_S6", p => serratura = World.Ente(p, "serratura", dt.tp.movingControl, 0, 0));
		slot s = InInventory("chiave");
		// The press on the slot first moves by (40, -40) so it becomes a drag, then lets go where
		// the drawn item lands on the lock.
		Host.Drag(0, Centre(s.me), Centre(s.me) + new Vector2(40, -40), DropOn(serratura));
		Host.RunSeconds(0.5f);
		Assert.Equal(1, World.K("porta_aperta"));
		Assert.Equal(0, World.K("chiave"));
		Assert.Null(Slot("chiave"));
		// carrier is emptied after the drop, so no item stays marked as held.
		Assert.Equal("", World.V("carrier"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void S7_a_scene_piece_dropped_on_an_empty_container_stays_in_it()
	{
		World.NewGame();
		// crd is the value the piece writes into a container; dropped in scatola, it makes
		// scatola_contained read up.
		World.Node("pezzo", "value=1", "crd=up");
		ente pezzo = null, scatola = null;
		World.EnterLarge("Stanza_S7", p =>
		{
			pezzo = World.Ente(p, "pezzo", dt.tp.NA, -3, 0, 2, e => e.draggable = true);
			scatola = World.Ente(p, "scatola", dt.tp.guiPack, 3, 0);
		});
		// Let go where only the piece itself is under it: it goes home, can be carried again and taps count again.
		Vector3 casa = pezzo.transform.localPosition;
		// Releases below the piece, on no target, at world (-3, -4).
		Host.Drag(0, Screen(pezzo.transform.position), Screen(new Vector3(-3f, -4f, 0f)));
		Host.RunSeconds(0.5f);
		Assert.Equal("", World.V("carrier"));
		Assert.Equal(casa, pezzo.transform.localPosition);
		Assert.False(sC.enteInDrag);
		// The drag passes over the world origin, then releases where the drawn piece lands on the
		// box.
		Host.Drag(0, Screen(pezzo.transform.position), Screen(Vector3.zero), DropOn(scatola));
		Host.RunSeconds(0.5f);
		// A drop links both ways: the container key gets crd and bring=pezzo, the piece gets cont,
		// and the piece snaps to the box.
		Assert.Equal("up", World.V("scatola_contained"));
		Assert.Equal("pezzo", World.V("scatola_contained", "bring"));
		Assert.Equal("scatola_contained", World.V("pezzo", "cont"));
		Assert.Equal(scatola.transform.localPosition, pezzo.transform.localPosition);
		Assert.Equal("", World.V("carrier"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void S8_a_spread_zooms_the_scene_in_a_close_out_and_not_while_pinch_is_off()
	{
		World.NewGame();
		GameObject blocco = null;
		World.EnterLarge("Stanza_S8", p =>
		{
			blocco = new GameObject("blocco");
			blocco.SetActive(false);
			// The blocker stays inactive, so pinching works until SetActive(true) below.
			blocco.AddComponent<noPinchOnEnable>();
		});
		Transform scena = sC.screenController.scenaBase;
		// The fitted scale before any pinch, which a close-out must restore.
		float fit = scena.localScale.x;
		Vector2 c = new Vector2(600, 400);
		// Fingers spread from 100 to 300 pixels apart around (600, 400). The scale should reach
		// maxscale, compared to three decimals.
		Host.Pinch(c, 100, 300);
		Host.RunSeconds(1f);
		Assert.Equal(sC.screenController.maxscale, scena.localScale.x, 3);
		Host.Pinch(c, 300, 100);
		Host.RunSeconds(1f);
		Assert.Equal(fit, scena.localScale.x, 3);
		// From here the pinch must leave the scale at fit.
		blocco.SetActive(true);
		Host.Pinch(c, 100, 300);
		Host.RunSeconds(1f);
		Assert.Equal(fit, scena.localScale.x, 3);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void S9_finding_every_hidden_object_completes_the_scene()
	{
		// The panel's rows, as the loader scene holds them (gC.Start lists them).
		World.NewGame(g => { for (int i = 0; i < 2; i++) new GameObject("riga" + i).AddComponent<dfLabel>().transform.parent = g.hScrl.transform; });
		// The room's ho value names a type. Each object has that type, starts at 0 with max 1, and
		// an icon whose dest points to it.
		World.Node("Stanza_S9", "ho=ho_s9");
		foreach (string o in new[] { "ho_a", "ho_b" })
		{
			World.Node(o, "type=ho_s9", "name=l000034", "value=0", "max=1");
			World.Node("ico_" + o, "value=1", "dest=" + o);
		}
		ente a = null, b = null;
		World.EnterLarge("Stanza_S9", p =>
		{
			a = World.Ente(p, "ico_ho_a", dt.tp.SPRITEICON, -3, 0);
			b = World.Ente(p, "ico_ho_b", dt.tp.SPRITEICON, 3, 0);
		});
		Assert.True(gC.gControl.hPanel.gameObject.activeSelf);
		World.Tap(a);
		Host.RunSeconds(1f);
		Assert.Equal(1, World.K("ho_a"));
		// With one of the two found, the completion key stays 0.
		Assert.Equal(0, World.K("ho_s9_completed"));
		World.Tap(b);
		Host.RunSeconds(1f);
		Assert.Equal(1, World.K("ho_s9_completed"));
		// With both found, the completion key becomes 1 and the panel hides.
		Assert.False(gC.gControl.hPanel.gameObject.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void S10_the_inventory_button_slides_the_panel_in_and_out()
	{
		World.NewGame();
		World.EnterLarge("Stanza_S10", p => { });
		slot lente = InInventory("lente");
		// Clicking a slot zooms it while the panel stays closed.
		Host.Click(lente.me);
		Assert.True(lente.zoomed);
		// invOpen is private, so it is read through reflection.
		Assert.False((bool)Private(gC.gControl, "invOpen"));
		Host.Click(gC.gControl.invbtn);
		Assert.True((bool)Private(gC.gControl, "invOpen"));
		// Opening the panel also unzooms the slot.
		Assert.False(lente.zoomed);
		// 1.5 seconds let the slide end before the next click.
		Host.RunSeconds(1.5f);
		Host.Click(gC.gControl.invbtn);
		Assert.False((bool)Private(gC.gControl, "invOpen"));
		Host.Click(gC.gControl.scrlDx);
		Host.RunSeconds(0.5f);
		// One click on scrlDx moves the strip by one 63-pixel slot.
		Assert.Equal(63f, gC.gControl.invScrl.ScrollPosition.x);
		Assert.Empty(Host.Errors);
	}

	// The combiner's slots, as the GUI holds them under combBase (gC.Start lists them).
	static slotComb[] Combiner(int n)
	{
		// Makes n objects comb0, comb1 and so on under combBase, each with a dfPanel to drop on
		// and a slotComb whose idx is its loop index.
		for (int i = 0; i < n; i++)
		{
			GameObject go = new GameObject("comb" + i);
			go.transform.parent = gC.gControl.combBase;
			go.AddComponent<dfPanel>();
			go.AddComponent<slotComb>().idx = i;
		}
		// Holds every slotComb found under combBase, not only the ones just made.
		gC.combSlots = gC.gControl.combBase.GetComponentsInChildren<slotComb>();
		return gC.combSlots;
	}

	[Fact]
	public void S11_two_pieces_in_the_combiner_become_the_recipe_result()
	{
		World.NewGame();
		// Recipe node: the ingredients vetro and cornice give lente.
		World.Fill(CMB.Combiner.AddNode("lente"), "ingr=vetro,cornice", "ris=lente");
		World.EnterLarge("Stanza_S11", p => { });
		slotComb[] comb = Combiner(3);
		slot vetro = InInventory("vetro"), cornice = InInventory("cornice");
		Host.Click(gC.gControl.cmbbtn);
		Assert.True(Host.GuiDrag(vetro.me, comb[0].GetComponent<dfPanel>()));
		Assert.True(Host.GuiDrag(cornice.me, comb[1].GetComponent<dfPanel>()));
		Assert.Same(cornice, comb[1].droppedSlot);
		// The action click is handled with both slots filled. With none filled, the last rules
		// fact shows it returning false.
		Assert.True(Host.Click(gC.gControl.cmbactbtn));
		Host.RunSeconds(1f);
		// Ingredients are used up and their slots removed, the result is added, and the combiner
		// slots are emptied.
		Assert.Equal(0, World.K("vetro"));
		Assert.Equal(0, World.K("cornice"));
		Assert.Equal(1, World.K("lente"));
		Assert.Null(Slot("vetro"));
		Assert.NotNull(Slot("lente"));
		Assert.Null(comb[0].droppedSlot);
		Assert.Empty(Host.Errors);
	}

	static bool Sparkles(ente e)
	{
		// True when any live standOutP has its private eFrom set to this very entity.
		// ReferenceEquals compares identity, so another entity does not count.
		return UnityEngine.Object.FindObjectsOfType(typeof(standOutP)).Any(p => ReferenceEquals(Private(p, "eFrom"), e));
	}

	[Fact]
	public void S12_the_hint_button_sparkles_the_object_of_the_open_hint()
	{
		World.NewGame();
		World.Node("vaso_rotto", "value=0");
		// One open hint for this room, valid while vaso_rotto is 0. It sparkles vaso and has its
		// rloc text as the caption.
		World.Fill(HelpManager.Hints.AddNode("Hint"), "hId=1", "value=open", "loc=Stanza_S12", "rqr=vaso_rotto=0", "sprk=vaso", "rloc=l000034");
		ente vaso = null;
		World.EnterLarge("Stanza_S12", p => vaso = World.Ente(p, "vaso", dt.tp.NA, 0, 0));
		Host.Click(gC.gControl.helpBtn);
		Host.RunSeconds(0.5f);
		Assert.True(Sparkles(vaso));
		Assert.Equal(babel.trd("l000034"), Caption());
		// The help button turns off once used.
		Assert.False(gC.gControl.helpBtn.IsEnabled);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void S12_rules_the_current_hint_reads_back_as_its_node()
	{
		World.NewGame();
		World.Node("vaso_rotto", "value=0");
		World.Fill(HelpManager.Hints.AddNode("Hint"), "hId=0", "value=open", "loc=Stanza_S12", "rqr=vaso_rotto=0");
		World.Enter("Stanza_S12");
		// The current hint reads back as a node whose loc is its room.
		Assert.Equal("Stanza_S12", HelpManager.GetHintAsCML().String("loc"));
	}

	[Fact]
	public void S13_the_hint_button_comes_back_after_the_cooldown_and_a_hint_elsewhere_teleports()
	{
		World.NewGame();
		// A 2-second cooldown: the button is off 1 second after the click and on again by 2.5
		// seconds.
		World.Node("difficulty", "helpcooldown_0=2");
		World.Node("vaso_rotto", "value=0");
		// The other room is marked visited and isinday 0. After the teleport, daystate reads 0.
		World.Node("Stanza_S13b", "visitata=1", "isinday=0");
		Scene.Register("Stanza_S13b");
		World.Fill(HelpManager.Hints.AddNode("Hint"), "hId=1", "value=open", "loc=Stanza_S13", "rqr=vaso_rotto=0", "sprk=vaso", "nextHintId=2");
		// Hint 1 leads to hint 2, which lies in another room.
		World.Fill(HelpManager.Hints.AddNode("Hint"), "hId=2", "value=close", "loc=Stanza_S13b", "rqr=x=0");
		ente vaso = null;
		World.EnterLarge("Stanza_S13", p => vaso = World.Ente(p, "vaso", dt.tp.NA, 0, 0));
		Host.Click(gC.gControl.helpBtn);
		Host.RunSeconds(1f);
		Assert.False(gC.gControl.helpBtn.IsEnabled);
		Host.RunSeconds(1.5f);
		Assert.True(gC.gControl.helpBtn.IsEnabled);
		// The first hint is done: the next one is in another scene, whose picture zooms in.
		UDEA.GameKeys.Seti("vaso_rotto", 1);
		Host.Click(gC.gControl.helpBtn);
		Host.RunSeconds(1.5f);
		Assert.True(gC.helpZoomed);
		// The teleport button's background sprite is named after the target room.
		Assert.Equal("Stanza_S13b", gC.gControl.teleButton.BackgroundSprite);
		List<string> seen = Loads();
		Host.Click(gC.gControl.teleButton);
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Stanza_S13b", 5f));
		Assert.Equal(new[] { "vuota", "Stanza_S13b" }, seen);
		Assert.Equal(0, World.K("daystate"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void S14_after_a_quiet_while_a_ring_shows_on_an_object_then_goes()
	{
		World.NewGame();
		World.Node("difficulty", "suggedurata_0=1");
		// The ring carries ringAutoDesctruct, so a ring under the object can be found by that
		// component.
		gC.gControl.ring.gameObject.AddComponent<ringAutoDesctruct>();
		ente vaso = null;
		World.EnterLarge("Stanza_S14", p => vaso = World.Ente(p, "vaso", dt.tp.NA, 0, 0, 1, e => e.showPersistent = true));
		// Waits up to 16 seconds of idle play for a ring under the showPersistent object. After
		// 3.5 more seconds it must be gone.
		Assert.True(Host.RunUntil(() => vaso.GetComponentInChildren<ringAutoDesctruct>() != null, 16f));
		Host.RunSeconds(3.5f);
		Assert.Null(vaso.GetComponentInChildren<ringAutoDesctruct>());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void S15_three_taps_in_a_row_on_bare_ground_crack_the_screen_for_a_while()
	{
		World.NewGame();
		GameObject terra = null;
		World.EnterLarge("Stanza_S15", p =>
		{
			terra = Scene.Sprite("terra", p);
			// The ground is built inactive and given its collider and an antiTap with a 1-second
			// durataPenale before activation. Its activation code then sees both already set.
			terra.SetActive(false);
			terra.AddComponent<BoxCollider2D>();
			Scene.Make<antiTap>("terra", null, a => a.durataPenale = 1f, terra);
			terra.SetActive(true);
		});
		// A tap on nothing, first or after taps on the ground, is no tap on the ground.
		Host.TapWorld(new Vector3(6f, 6f, 0f));
		World.Tap(terra.transform);
		World.Tap(terra.transform);
		Assert.Equal(0, World.K("noinput"));
		// Third ground tap in a row: noinput becomes 1 and sC.noInput turns on.
		Host.TapWorld(terra.transform.position);
		Assert.Equal(1, World.K("noinput"));
		Assert.True(sC.noInput);
		// 1.2 seconds outlast the 1-second penalty.
		Host.RunSeconds(1.2f);
		Assert.Equal(0, World.K("noinput"));
		Assert.False(sC.noInput);
		World.Tap(terra.transform);
		World.Tap(terra.transform);
		// A miss after two ground taps breaks the run, so no penalty follows.
		Host.TapWorld(new Vector3(6f, 6f, 0f));
		Assert.Equal(0, World.K("noinput"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void S16_an_action_adds_a_diary_page_and_the_diary_opens_on_it()
	{
		World.NewGame();
		// The act verb pdiario add 3 puts page 3 into the comma-separated diaryelems.
		World.Node("quaderno", "value=1", "act=pdiario add 3");
		ente quaderno = null;
		World.EnterLarge("Stanza_S16", p => quaderno = World.Ente(p, "quaderno", dt.tp.ITEMREQ, 0, 0));
		World.Tap(quaderno);
		Assert.Contains("3", World.V("diaryelems").Split(','));
		// The page notification: the pen writes, waits and leaves.
		Host.RunSeconds(2.5f);
		Host.Click(gC.gControl.diaryBtn);
		Host.RunSeconds(1.5f);
		// The open diary is fully opaque, sets overlayOps and shows page 3's English texture.
		Assert.Equal(1f, gC.gControl.panDiary.Opacity);
		Assert.True(gC.overlayOps);
		Assert.Equal("diario/English_3", gC.gControl.diaryPagB.Texture.name);
		Host.Click(gC.gControl.diaryBtn);
		Host.RunSeconds(1.5f);
		// A second click on the diary button hides the panel.
		Assert.False(gC.gControl.panDiary.gameObject.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void S3_a_close_up_with_an_auto_close_shuts_itself_after_its_delay()
	{
		World.NewGame();
		World.Node("vetrina", "value=1", "dest=clup_vetrina");
		World.Node("clup_vetrina", "value=0");
		ente vetrina = null;
		World.EnterLarge("Stanza_S3b", p =>
		{
			vetrina = World.Ente(p, "vetrina", dt.tp.OBJCOMB, 0, 0);
			ente clup = World.Ente(p, "clup_vetrina", dt.tp.soldi, 0, 0, 50);
			clupAutoCloseDelayed chiusura = new GameObject("chiusura").AddComponent<clupAutoCloseDelayed>();
			// A 3-second delay under the close-up: open at 1 second, shut by 5.
			chiusura.ritardo = 3f;
			chiusura.transform.parent = clup.transform;
		});
		World.Tap(vetrina);
		Host.RunSeconds(1f);
		Assert.Equal(1, World.K("clup_vetrina"));
		Host.RunSeconds(4f);
		Assert.Equal(0, World.K("clup_vetrina"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void S16_a_token_gives_its_diary_page_once_across_visits()
	{
		World.NewGame();
		World.Node("lettera", "value=1", "letta=si");
		World.Node("diario_lettera", "value=1", "dato=0");
		// Each visit rebuilds the room with a new diaryByToken from the same builder.
		Action<Transform> room = p => Scene.Make<diaryByToken>("pagine", p, d =>
		{
			// The page is due when lettera's letta is si. diario_lettera's dato marks it given,
			// going from 0 to 1.
			d.chiave = "lettera"; d.campo = "letta"; d.valore = "si";
			d.chiaveControllo = "diario_lettera"; d.campoControllo = "dato";
			d.pagDiarioA = "7"; d.delay = 0.5f;
		});
		World.EnterLarge("Stanza_S16b", room);
		Assert.Equal("1", World.V("diario_lettera", "dato"));
		World.EnterLarge("Stanza_S16b", room);
		// After two visits, page 7 appears once.
		Assert.Equal(1, World.V("diaryelems").Split(',').Count(x => x == "7"));
		Assert.Empty(Host.Errors);
	}

	// ---- rules ----

	[Fact]
	public void Rules_action_verbs_of_an_object_and_a_broken_list_stopping()
	{
		World.NewGame();
		World.Node("monete", "value=1");
		World.Node("candele", "value=3");
		World.Node("porta", "value=0", "dsc=x");
		// Traced: monete 1+2=3, candele 3-1=2, porta set to 5, sasso removed to 0. In mfield
		// values the test expects a#b@c to read a b,c and * to empty the field.
		World.Node("cesto", "value=1", "act=+ monete 2,- candele 1,= porta 5,mfield porta@txt a#b@c,mfield porta@dsc *,itm rim sasso");
		// rotto is no verb: uno is set, the list stops there and due stays 0.
		World.Node("leva", "value=1", "act== uno 1,rotto,= due 1");
		ente cesto = null, leva = null;
		World.EnterLarge("Stanza_R1", p =>
		{
			cesto = World.Ente(p, "cesto", dt.tp.ITEMREQ, -3, 0);
			leva = World.Ente(p, "leva", dt.tp.ITEMREQ, 3, 0);
		});
		InInventory("sasso");
		World.Tap(cesto);
		Assert.Equal(new[] { 3, 2, 5, 0 }, new[] { World.K("monete"), World.K("candele"), World.K("porta"), World.K("sasso") });
		Assert.Equal("a b,c", World.V("porta", "txt"));
		Assert.Equal("", World.V("porta", "dsc"));
		Assert.Null(Slot("sasso"));
		World.Tap(leva);
		Assert.Equal(1, World.K("uno"));
		Assert.Equal(0, World.K("due"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Rules_key_conditions_bare_key_at_least_n_tap_requirement_and_alternative_text()
	{
		World.NewGame();
		// brqr needs chiavetta held and leva at 2 or more. leva 3 passes, and until then the
		// caption is the txt value as written.
		World.Node("cofanetto", "value=1", "dest=anello", "brqr=chiavetta,leva=2", "txt=l000261");
		// trqr gates tact: letto is set only once luce is held.
		World.Node("leggio", "value=1", "trqr=luce", "tact== letto 1");
		// txtalt shows while the txalrq key lume is missing, and txt shows once it is held.
		World.Node("uscio", "value=1", "itr=chiave", "txt=l000602", "txtalt=l000603", "txalrq=lume");
		ente cofanetto = null, leggio = null, uscio = null;
		World.EnterLarge("Stanza_R2", p =>
		{
			cofanetto = World.Ente(p, "cofanetto", dt.tp.ITEMTAKE, -4, 0);
			leggio = World.Ente(p, "leggio", dt.tp.NA, 0, 0);
			uscio = World.Ente(p, "uscio", dt.tp.ITEMREQ, 4, 0);
		});
		World.Tap(cofanetto);
		Assert.Equal("l000261", Caption());
		World.Node("chiavetta", "value=1");
		World.Tap(cofanetto);
		Assert.Equal(0, World.K("anello"));
		World.Node("leva", "value=3");
		World.Tap(cofanetto);
		Assert.Equal(1, World.K("anello"));
		World.Tap(leggio);
		Assert.Equal(0, World.K("letto"));
		World.Node("luce", "value=1");
		World.Tap(leggio);
		Assert.Equal(1, World.K("letto"));
		World.Tap(uscio);
		Assert.Equal("l000603", Caption());
		World.Node("lume", "value=1");
		World.Tap(uscio);
		Assert.Equal("l000602", Caption());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Rules_a_wrong_item_dropped_goes_back_and_a_listed_one_is_left_there()
	{
		World.NewGame();
		// A wrong item runs actfail, adding 1 to tentativi, and shows txtfail.
		World.Node("serratura", "value=1", "itr=chiave", "actfail=+ tentativi 1", "txtfail=l000604");
		// itr lists two accepted items. A listed item dropped here sets sasso_dropped and leaves
		// the inventory.
		World.Node("altare", "value=1", "itr=calice,sasso");
		ente serratura = null, altare = null;
		World.EnterLarge("Stanza_R3", p =>
		{
			serratura = World.Ente(p, "serratura", dt.tp.movingControl, -3, 0);
			altare = World.Ente(p, "altare", dt.tp.ingranaggio, 3, 0);
		});
		slot sasso = InInventory("sasso");
		Host.Drag(0, Centre(sasso.me), Centre(sasso.me) + new Vector2(40, -40), DropOn(serratura));
		Host.RunSeconds(0.5f);
		Assert.Equal(1, World.K("sasso"));
		Assert.NotNull(Slot("sasso"));
		// The slot is not dragging and its icon is back under it.
		Assert.False(sasso.isDrag);
		Assert.Same(sasso.transform, sasso.icnTrsn.parent);
		Assert.Equal("", World.V("carrier"));
		Assert.Equal(1, World.K("tentativi"));
		Assert.Equal("l000604", Caption());
		Host.Drag(0, Centre(sasso.me), Centre(sasso.me) + new Vector2(40, -40), DropOn(altare));
		Host.RunSeconds(0.5f);
		Assert.Equal(1, World.K("sasso_dropped"));
		Assert.Equal(0, World.K("sasso"));
		Assert.Null(Slot("sasso"));
		Assert.Empty(Host.Errors);
	}

	class Mosaico : MonoBehaviour
	{
		public ente[] scambiati;
		/// <summary>
		/// Keeps the entity pair sent with swapDone.
		/// </summary>
		void swapDone(ente[] e) { scambiati = e; }
	}

	[Fact]
	public void Rules_scene_pieces_swap_places_and_an_occupied_container_sends_one_back()
	{
		World.NewGame();
		World.Node("tessera_b", "value=1", "itr=tessera_a");
		// The box already holds up, so it is occupied and a dropped piece goes back home.
		World.Node("scatola_contained", "value=up");
		World.Node("pezzo", "value=1", "crd=up");
		ente a = null, b = null, pezzo = null, scatola = null;
		Mosaico m = null;
		World.EnterLarge("Stanza_R4", p =>
		{
			m = new GameObject("mosaico").AddComponent<Mosaico>();
			m.transform.parent = p;
			// Only a is draggable, and both tiles are moved under the mosaico to receive swapDone.
			a = World.Ente(p, "tessera_a", dt.tp.rotswap, -3, 2, 2, e => e.draggable = true);
			b = World.Ente(p, "tessera_b", dt.tp.rotswap, 3, 2);
			a.transform.parent = m.transform;
			b.transform.parent = m.transform;
			pezzo = World.Ente(p, "pezzo", dt.tp.NA, -3, -3, 2, e => e.draggable = true);
			scatola = World.Ente(p, "scatola", dt.tp.guiPack, 3, -3);
		});
		Vector3 pa = a.transform.localPosition, pb = b.transform.localPosition, pp = pezzo.transform.localPosition;
		Host.Drag(0, Screen(a.transform.position), Screen(Vector3.zero), DropOn(b));
		Host.RunSeconds(1f);
		// The Vector2 casts drop z, so depth does not affect the check.
		Assert.Equal((Vector2)pb, (Vector2)a.transform.localPosition);
		Assert.Equal((Vector2)pa, (Vector2)b.transform.localPosition);
		Assert.Equal(new[] { a, b }, m.scambiati);
		Host.Drag(0, Screen(pezzo.transform.position), Screen(Vector3.zero), DropOn(scatola));
		Host.RunSeconds(1f);
		Assert.Equal((Vector2)pp, (Vector2)pezzo.transform.localPosition);
		Assert.Equal("", World.V("pezzo", "cont"));
		Assert.Equal("", World.V("carrier"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Rules_an_empty_inventory_and_a_pair_that_is_no_recipe()
	{
		World.NewGame();
		World.Fill(CMB.Combiner.AddNode("lente"), "ingr=vetro,cornice", "ris=lente");
		// itm rim sasso with no sasso held leaves it at 0.
		World.Node("cesto", "value=1", "act=itm rim sasso");
		World.Node("mela", "value=1", "dest=mela_item");
		ente cesto = null, mela = null;
		World.EnterLarge("Stanza_R5", p =>
		{
			cesto = World.Ente(p, "cesto", dt.tp.ITEMREQ, -3, 0);
			mela = World.Ente(p, "mela", dt.tp.ITEMTAKE, 3, 0);
		});
		slotComb[] comb = Combiner(2);
		World.Tap(cesto);
		Assert.Equal(0, World.K("sasso"));
		World.Tap(mela);
		// Taken into an empty inventory, mela_item gets zord 0 and the inventory count becomes 1.
		Assert.Equal(0, World.K("mela_item", "zord"));
		Assert.Equal(1, World.K("inventory"));
		slot vetro = InInventory("vetro");
		Host.Click(gC.gControl.cmbbtn);
		// With no pieces placed, the action click returns false.
		Assert.False(Host.Click(gC.gControl.cmbactbtn));
		Assert.True(Host.GuiDrag(Slot("mela_item").me, comb[0].GetComponent<dfPanel>()));
		Assert.True(Host.GuiDrag(vetro.me, comb[1].GetComponent<dfPanel>()));
		Assert.True(Host.Click(gC.gControl.cmbactbtn));
		Host.RunSeconds(1f);
		// No recipe matches: both items stay at 1, lente stays 0, the slots are emptied and the
		// combiner button stays visible.
		Assert.Null(comb[0].droppedSlot);
		Assert.Equal(new[] { 1, 1, 0 }, new[] { World.K("mela_item"), World.K("vetro"), World.K("lente") });
		Assert.Same(vetro.transform, vetro.icnTrsn.parent);
		Assert.True(gC.gControl.cmbbtn.IsVisible);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Rules_hints_in_a_hidden_object_scene_pair_then_question_marks_then_the_back_button()
	{
		World.NewGame();
		World.Node("difficulty", "helpcooldown_0=0.5");
		// hlp pairs forbici>nastro, so the first hint sparkles from forbici to nastro.
		World.Node("Stanza_R6", "ho=ho_r6", "hlp=forbici>nastro");
		ente forbici = null, nastro = null, domanda = null;
		World.EnterLarge("Stanza_R6", p =>
		{
			forbici = World.Ente(p, "forbici", dt.tp.NA, -4, 0);
			nastro = World.Ente(p, "nastro", dt.tp.NA, 0, 0);
			domanda = World.Ente(p, "domanda", dt.tp.questionmark, 4, 0);
		});
		Host.Click(gC.gControl.helpBtn);
		Host.RunSeconds(1f);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType(typeof(standOutP)),
			o => ReferenceEquals(Private(o, "eFrom"), forbici) && ReferenceEquals(Private(o, "eTo"), nastro));
		// With nastro at 0 the pair is done, and the next hint goes to the question mark entity.
		UDEA.GameKeys.Seti("nastro", 0);
		Host.Click(gC.gControl.helpBtn);
		Host.RunSeconds(1f);
		Assert.True(Sparkles(domanda));
		UDEA.GameKeys.Seti("domanda", 0);
		// Starting at 1, the back button is faded to 0.05 once no question marks are left.
		gC.gControl.backBtn.Opacity = 1f;
		Host.Click(gC.gControl.helpBtn);
		Host.RunSeconds(4f);
		Assert.Equal(0.05f, gC.gControl.backBtn.Opacity);
		Assert.True(gC.gControl.helpBtn.IsEnabled);
		Assert.Empty(Host.Errors);
	}
}
