using UnityEngine;

/// <summary>
/// An inventory slot (the gC.slotBase prefab: a dfPanel with this script, the item's icon sprite as child). The
/// icon is dragged onto the scene or into a combiner slot; a click zooms it. While dragged the icon sits under
/// padreNew and follows the finger; sC and ente settle a drop on the scene, slotComb one in the combiner.
/// </summary>
public class slot : MonoBehaviour {

	public string id;
	public dfSprite icona;
	// Mark shown on the items that are part of a recipe while the combination aid is on (difficulty cmbaid).
	public dfSprite aiuto;
	public float zoomScala = 1.6f;
	public float hilightScala = 1.2f;

	[HideInInspector]
	public bool disableMe, isDrag, isCombDrop, zoomed, hilighted;

	// The slot's own panel: its ZOrder is the place in the inventory strip.
	public dfPanel me {
		get {
			if (_me == null) _me = GetComponent<dfPanel>();
			return _me;
		}
	}

	public Transform icnTrsn {
		get {
			return (icona != null) ? icona.transform : null;
		}
	}

	// Parent of the icon while it is dragged or flies: the GUI root, out of the clipped inventory strip.
	public Transform padreNew {
		get {
			return transform.root;
		}
	}

	dfPanel _me;
	Vector3 posCasa;
	bool pronto, inVolo;

	void Awake() {
		prepara();
	}

	void Start() {
		if (me != null) {
			me.Click -= OnSlotClick;
			me.Click += OnSlotClick;
		}
	}

	void OnDestroy() {
		if (me != null) me.Click -= OnSlotClick;
	}

	void prepara() {
		if (pronto) return;
		pronto = true;
		if (icona == null) icona = GetComponentInChildren<dfSprite>();
		if (icona == null) return;
		posCasa = icona.RelativePosition;
		// The pointer goes through the icon to the panel under it: this slot, a combiner slot, a drop target.
		icona.IsInteractive = false;
	}

	string nomeIcona() {
		string s = SYLADOR.GameKeys.Value(id, "icon");
		return (s == string.Empty) ? id : s;
	}

	/// <summary>
	/// A new pickup (gC.itemTake): the icon flies from the tap into its place in the strip. scnPos, the scene's
	/// position, is not needed: the flight runs in GUI pixels.
	/// </summary>
	public void canStart(Vector2 scrPos, Vector3 scnPos) {
		coldStart();
		if (icona == null || !gameObject.activeInHierarchy) return;
		StopAllCoroutines();
		StartCoroutine(vola(daSchermo(scrPos), .5f));
	}

	/// <summary>
	/// A slot rebuilt at load (gC.inventoryCreate): the icon at once in its place.
	/// </summary>
	public void coldStart() {
		prepara();
		if (icona != null) icona.SpriteName = nomeIcona();
		reSetDifficulty();
		aCasa();
	}

	/// <summary>
	/// The item is used up (a drop that consumes it, an action zeroing it, the combiner, "itm rim"): its key goes to
	/// 0, the carrier is cleared if it was this item, a drag of it ends, and the slot leaves the inventory.
	/// </summary>
	public void taken() {
		prepara();
		SYLADOR.GameKeys.Seti(id, 0);
		if (SYLADOR.GameKeys.Value("carrier") == id) SYLADOR.GameKeys.Set("carrier", string.Empty);
		if (isDrag || sC.currentSlot == this) liberaDrag();
		if (sC.currentSlot == this) sC.currentSlot = null;
		if (zoomed) gC.gControl.otherSlotDezoom(null);
		isDrag = false;
		zoomed = false;
		CancelInvoke();
		StopAllCoroutines();
		// The icon may lie outside the slot (dragged, flying, in the combiner): it goes too.
		if (icnTrsn != null && icnTrsn.parent != transform) Destroy(icnTrsn.gameObject);
		Destroy(gameObject);
	}

	/// <summary>
	/// slotComb.OnDragDrop: the icon now lies in a combiner slot.
	/// </summary>
	public void droppedInComb() {
		isCombDrop = true;
		CancelInvoke("fineDrag");
		if (hilighted) hilight(false);
		sC.iconaOff = Vector3.zero;
		sC.iconaPivotOff = Vector3.zero;
	}

	/// <summary>
	/// The icon goes back to its slot: at once with a delay of 0 or less, else flying there in delay seconds. It
	/// ends the drag: sC's drag flags and the carrier (when it is this item) are cleared.
	/// </summary>
	public void OnDragEnded(float delay) {
		prepara();
		bool eraDrag = isDrag;
		isDrag = false;
		isCombDrop = false;
		CancelInvoke("fineDrag");
		if (hilighted) hilight(false);
		if (eraDrag) liberaDrag();
		if (SYLADOR.GameKeys.Value("carrier") == id) SYLADOR.GameKeys.Set("carrier", string.Empty);
		StopAllCoroutines();
		if (delay > 0f && icona != null && gameObject.activeInHierarchy) {
			StartCoroutine(vola(guiAss(icona), delay));
		} else {
			aCasa();
		}
	}

	/// <summary>
	/// sC.OnDrag: the dragged item is over a gear or a moving control that takes it.
	/// </summary>
	public void hilight(bool on) {
		prepara();
		hilighted = on;
		if (icnTrsn != null) icnTrsn.localScale = Vector3.one * (on ? hilightScala : (zoomed ? zoomScala : 1f));
	}

	/// <summary>
	/// gC.utilizationSet: true while the game is locked (menu, overlays) for every slot, false again for the slots
	/// whose icon is not in the combiner. A locked slot is dimmed and can be neither dragged nor zoomed.
	/// </summary>
	public void setUsability(bool bloccato) {
		prepara();
		disableMe = bloccato;
		if (icona != null) icona.Opacity = bloccato ? 0.5f : 1f;
		if (bloccato && zoomed) startZoomOp();
	}

	/// <summary>
	/// Difficulty change: the combination aid (gC.cmbAid) marks the items that are part of a recipe.
	/// </summary>
	public void reSetDifficulty() {
		bool on = gC.gControl.cmbAid && CMB.inRicetta(id);
		if (aiuto != null) aiuto.IsVisible = on;
	}

	/// <summary>
	/// Zooms the icon in or out; gC.otherSlotDezoom keeps one slot zoomed.
	/// </summary>
	public void startZoomOp() {
		prepara();
		if (!zoomed) {
			gC.gControl.otherSlotDezoom(this);
			zoomed = true;
			if (icona != null) icona.BringToFront();
		} else {
			zoomed = false;
		}
		if (icnTrsn != null) icnTrsn.localScale = Vector3.one * (zoomed ? zoomScala : 1f);
	}

	void OnSlotClick(dfControl control, dfMouseEventArgs mouseEvent) {
		gC.guiOps = true;
		if (disableMe || isDrag || inVolo) return;
		startZoomOp();
	}

	/// <summary>
	/// Daikon Forge drag from the slot, as slotComb.OnDragStart does from a combiner slot: the item becomes the
	/// carrier and sC follows the drag on the scene.
	/// </summary>
	public void OnDragStart(dfControl control, dfDragEventArgs args) {
		prepara();
		if (disableMe || isDrag || inVolo || sC.noInput || Input.GetMouseButton(1)) return;
		if (!SYLADOR.GameKeys.isStringEmpty("carrier")) return;
		gC.gControl.otherSlotDezoom(null);
		args.State = dfDragDropState.Dragging;
		args.Data = this;
		args.Use();
		SYLADOR.GameKeys.Set("carrier", id);
		// The item's icon offsets, read as ente.setIconaOff reads them for a scene piece.
		cmlData dato = SYLADOR.GameKeys.GetFirstNodeOfType(id);
		sC.iconaOff = (dato != null && dato.String("posOff") != string.Empty) ? dato.Vector("posOff") : Vector3.zero;
		sC.iconaPivotOff = (dato != null && dato.String("posPOff") != string.Empty) ? dato.Vector("posPOff") : Vector3.zero;
		isDrag = true;
		isCombDrop = false;
		sC.inDragging = true;
		sC.isGuiDrag = true;
		sC.currentSlot = this;
		if (icnTrsn != null) {
			Vector3 g = guiAss(icona);
			icnTrsn.parent = padreNew;
			piazza(g);
			icona.BringToFront();
		}
	}

	/// <summary>
	/// End of the Daikon Forge drag. slotComb (combiner) or sC and ente (scene) settle the drop, sending the icon
	/// back or using the item up; a drop that does neither (an accepted item that stays, a drag the scene never
	/// saw) brings the icon home once they have run.
	/// </summary>
	public void OnDragEnd(dfControl source, dfDragEventArgs args) {
		if (isDrag) Invoke("fineDrag", 0.1f);
	}

	void fineDrag() {
		if (!isDrag) return;
		if (sC.currentSlot == this) sC.currentSlot = null;
		OnDragEnded(.35f);
	}

	void Update() {
		if (!isDrag || icona == null || !Input.GetMouseButton(0)) return;
		// Centred where sC tests the drop: the item's offset and toccoOff above the finger.
		Vector3 s = Input.mousePosition;
		Vector3 w = sC.cameraMain.ScreenToWorldPoint(s) + sC.iconaOff + sC.screenController.toccoOff;
		s = sC.cameraMain.WorldToScreenPoint(w);
		piazza(daSchermo(s));
	}

	// sC back to no drag: its flags and the icon offsets cleared.
	static void liberaDrag() {
		sC.inDragging = false;
		sC.isGuiDrag = false;
		sC.iconaOff = Vector3.zero;
		sC.iconaPivotOff = Vector3.zero;
	}

	// Top-left corner of a control in GUI pixels (screen top-left, y down): RelativePosition summed up the parents.
	static Vector3 guiAss(dfControl c) {
		Vector3 p = Vector3.zero;
		for (; c != null; c = c.Parent) p += c.RelativePosition;
		return p;
	}

	// The icon's top-left corner for the icon centred on a screen point.
	Vector3 daSchermo(Vector3 s) {
		return new Vector3(s.x - icona.Width / 2f, Screen.height - s.y - icona.Height / 2f, 0f);
	}

	// The icon's top-left corner at g (GUI pixels), whatever its parent.
	void piazza(Vector3 g) {
		Vector3 b = guiAss(icona.Parent);
		icona.RelativePosition = new Vector3(g.x - b.x, g.y - b.y, icona.RelativePosition.z);
	}

	// The icon in its place in the slot.
	void aCasa() {
		inVolo = false;
		if (icona == null) return;
		icnTrsn.parent = transform;
		icona.RelativePosition = posCasa;
		icnTrsn.localScale = Vector3.one * (zoomed ? zoomScala : 1f);
	}

	// The icon flies, above the strip, from g (GUI pixels) to its place, then settles in the slot.
	System.Collections.IEnumerator vola(Vector3 g, float durata) {
		inVolo = true;
		icnTrsn.parent = padreNew;
		icona.BringToFront();
		for (float t = 0; t < 1f; t += Time.deltaTime / durata) {
			piazza(Vector3.Lerp(g, guiAss(me) + posCasa, Mathf.SmoothStep(0f, 1f, t)));
			yield return null;
		}
		aCasa();
	}
}
