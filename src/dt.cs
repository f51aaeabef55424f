/// <summary>
/// Data types shared by the scene objects: dt.tp is the kind of an ente, dt.nota a note of the melody minigame.
/// </summary>
public static class dt {

	/// <summary>
	/// The scripts name kinds in two dialects, ente's upper-case one and the lower-case one of sC, gC and the
	/// minigames. A lower-case name that the code shows to be the same kind as another is an alias (same value),
	/// so the two sides meet; the names of one switch (ente.dragIn, ente.tapped) stay distinct values.
	/// </summary>
	public enum tp {
		NA, ITEMTAKE, OBJCOMB, GATE, URLOPEN, SWAP_ROTA_ROT, ITEMREQ, SWAP_ROTA, OBJREQ, ITEMCONTAINERREQ, PILA, SPRITEICON,
		// Kinds read by one script only, with no case in ente's switches: they act through trqr/tact alone.
		piece, temaMarker, temaNota, questionmark, ennepiesse, buono, coperchiomorto,

		// "no kind": sC skips none in its visibility pass; NA is the empty first case of dragIn and has no case in
		// tapped.
		none = NA,
		// Close-ups: gC shuts the open ones on load and save with quickCloseDown, which parks them at
		// 100*Vector3.one, as sC parks a piece at value 0; a closed close-up must stay active for its fade
		// coroutine, so it cannot be a hidden kind.
		soldi = piece,
		// Objects to take: Hint.Sparkle spares the help cooldown for inventory items, i.e. ITEMTAKE (ente.itemTake).
		ITM = ITEMTAKE,
		// sC's six drop targets are the only kinds dragIn is called on, so they are its six cases with behaviour:
		// temaPannello also zooms out before its tap: OBJCOMB, whose tap opens a close-up placed from the scene's
		// position; drops on it fail.
		temaPannello = OBJCOMB,
		// ingranaggio and movingControl light the dragged inventory slot: the two cases that accept an item from a
		// slot, OBJREQ ("<item>_dropped", one-shot parts like "bolt_3") and ITEMREQ (its tap alone runs act when no
		// item is required). The other cases send a slot back.
		ingranaggio = OBJREQ,
		movingControl = ITEMREQ,
		// guiPack, clue, dialog: the three scene-piece cases. guiPack (a pack) is the container,
		// ITEMCONTAINERREQ; clue and dialog follow in the order of both lists (no other evidence).
		guiPack = ITEMCONTAINERREQ,
		clue = SWAP_ROTA_ROT,
		dialog = PILA,
		// Swap-and-rotate pieces: minigamePiramide and tunnelCheckTile collect them and get swapDone /
		// checkROTSWAP, which only SWAP_ROTA_ROT sends.
		rotswap = SWAP_ROTA_ROT,
		rotaswap = SWAP_ROTA_ROT,
		// The clockmaker's stack: gC calls resetPila on it, whose list exists only for PILA.
		faim = PILA
	}

	/// <summary>
	/// Notes: the value is the semitone above the base clip (noteDispatcher pitch = 1.05946^n, sweep 16..0);
	/// off and playback are commands, outside 0..16.
	/// </summary>
	public enum nota {
		do1, dod1, re1, red1, mi1, fa1, fad1, sol1, sold1, la1, lad1, si1, do2, dod2, re2, red2, mi2,
		off = -1,
		playback = -2
	}
}
