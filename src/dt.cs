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

		// "no kind": sC skips none in its visibility pass (sC:202, :589); NA is the empty first case of dragIn
		// (ente:515) and has no case in tapped.
		none = NA,
		// Close-ups: gC shuts the open ones on load and save (gC:2493, :2542, :2845) with quickCloseDown, which
		// parks them at 100*Vector3.one (ente:1512), as sC parks a piece at value 0 (sC:211, :598); a closed
		// close-up must stay active for its fade coroutine (ente:974, :1338), so it cannot be a hidden kind.
		soldi = piece,
		// Objects to take: Hint.Sparkle (Hint:135) spares the help cooldown for inventory items, i.e. ITEMTAKE
		// (ente:923, itemTake).
		ITM = ITEMTAKE,
		// sC's six drop targets (sC:542-547) are the only kinds dragIn is called on, so they are its six cases with
		// behaviour (ente:521, 557, 603, 642, 725, 794):
		// temaPannello also zooms out before its tap (sC:272): OBJCOMB, whose tap opens a close-up placed from the
		// scene's position (ente:939-970); drops on it fail (ente:521-549).
		temaPannello = OBJCOMB,
		// ingranaggio and movingControl light the dragged inventory slot (sC:476-497): the two cases that accept
		// an item from a slot, OBJREQ (ente:642, "<item>_dropped", one-shot parts like "bolt_3") and ITEMREQ
		// (ente:603; its tap alone runs act when no item is required, ente:1000-1007). The other cases send a slot
		// back (ente:587, 728, 797).
		ingranaggio = OBJREQ,
		movingControl = ITEMREQ,
		// guiPack, clue, dialog: the three scene-piece cases. guiPack (a pack) is the container,
		// ITEMCONTAINERREQ (ente:725); clue and dialog follow in the order of both lists (no other evidence).
		guiPack = ITEMCONTAINERREQ,
		clue = SWAP_ROTA_ROT,
		dialog = PILA,
		// Swap-and-rotate pieces: minigamePiramide (:38) and tunnelCheckTile (:60, :83) collect them and get
		// swapDone / checkROTSWAP, which only SWAP_ROTA_ROT sends (ente:576, :1107, :1238).
		rotswap = SWAP_ROTA_ROT,
		rotaswap = SWAP_ROTA_ROT,
		// The clockmaker's stack: gC (:2942) calls resetPila on it, whose list exists only for PILA (ente:105).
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
