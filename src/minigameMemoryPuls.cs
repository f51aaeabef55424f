/*
 * A memory-game tile that reveals itself on tap by fading its own sprite out, hides again by
 * fading it back in, and once taken grows and fades a child sprite away. In Start it registers
 * with the parent minigameMemoryMaster and later reports each finished reveal or hide through
 * tileShown and tileHidden, while the master drives it through preparati, Show, Hide and Take.
 * Taps come from the main camera's TapRecognizer, and a tile acts on one only when the topmost
 * collider hit belongs to itself. If the master's token value is non-zero at Start, the tile
 * starts taken, invisible and untappable, and never subscribes to input.
 */
using UnityEngine;
using System.Collections;

public class minigameMemoryPuls : MonoBehaviour {

    public int id;
    /// <summary>
    /// Instance ID of this transform, compared with the hit tile in OnTap; it is set only when the
    /// tile subscribes to taps.
    /// </summary>
    private int myinst;
    private SpriteRenderer rende;
    private SpriteRenderer crende;
    private RaycastHit2D hitter;
    private RaycastHit2D[] hit;
    private minigameMemoryPuls hitMe;

    private minigameMemoryMaster master;
    private Transform trn, cTrn;
    /// <summary>
    /// Progress of the fade that is running, shared by doTake, doShow and doHide; this is why each
    /// starter stops the coroutine that would fight over it.
    /// </summary>
    private float ix;
    /// <summary>
    /// notap blocks taps while a fade runs; taken blocks them for good after Take, or from Start
    /// when the game was already finished.
    /// </summary>
    private bool notap, taken;
    private bool isShown;
    private PolygonCollider2D colli;
    private persistentMe perMe;


	void Start () {
        master = transform.parent.GetComponent<minigameMemoryMaster>();
        trn = transform;
        rende = GetComponent<SpriteRenderer>();
        cTrn = trn.GetChild(0);
        crende = cTrn.GetComponent<SpriteRenderer>();
        colli = GetComponent<PolygonCollider2D>();
        perMe = gameObject.GetComponent<persistentMe>();

        // A token value of 0 means the game is still open: subscribe to taps and scene exit and
        // register with the master. Any other value puts the tile straight into its taken look
        // with no subscriptions.
        if (SYLADOR.GameKeys.Valuei(master.token, "value") == 0) {
            myinst = trn.GetInstanceID();
            sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += new GestureRecognizerTS<TapGesture>.GestureEventHandler(OnTap);
            gC.gControl.AbbandonaScena += new gC.GuiControllerEventHandler(OnLeaveScene);
            master.addMe(this);
        } else {
            taken = true;
            notap = true;
            colli.enabled = false;
            rende.color = rende.color.ZeroAlpha();
            crende.enabled = false;
            if (perMe != null) perMe.forceStatus(true);
        }
	}

    // chiamata dal master per preparazione nuova partita
    public void preparati() {
        notap = false;
        taken = false;
        isShown = false;
        rende.enabled = true;
        crende.enabled = true;
        rende.color = rende.color.Alpha(1);
        crende.color = crende.color.Alpha(1);
        cTrn.localScale = Vector3.one;
        colli.enabled = true;
    }

   

    // tocco
    public void OnTap(TapGesture gesture) {
        // se non posso giocare, esco subito
        if (master.nomoreInput || master.gameTiles.Count >= 2) return;
        if (notap || taken || gC.overlayOps || gC.guiOps || sC.noInput) return;

        // determino eventuale oggetto cliccato tra piu' oggetti affini nella stessa posizione
        hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.Position), Vector2.zero);
        if (hit.Length == 0) return;
        // Keeps the hit with the highest renderer sortingOrder; on a tie the earlier hit in the
        // array stays, since only a strictly greater order replaces it.
        if (hit.Length > 0) hitter = hit[0];
        foreach (RaycastHit2D h in hit) {
            if (h.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder) hitter = h;
        }

        // effettuo reazione all'oggetto corrispondente
        hitMe = hitter.transform.GetComponent<minigameMemoryPuls>();
        // Every subscribed tile gets every tap, so only the tile whose instance ID matches the hit
        // reacts.
        if (hitMe is minigameMemoryPuls && hitMe.transform.GetInstanceID() == myinst) Clicked();
    }

    // scelgo se mostrare o nascondere questa tile
    private void Clicked() {
        if (!isShown) {
            Show();
        } else {
            // A tap-driven hide passes quick so doHide skips master.hideDelay.
            Hide(true); // hiding
        }        
    }

    // pulsante preso - preso
    public void Take() {
        taken = true;
        master.take.slPlay();
        colli.enabled = false;
        rende.color = rende.color.ZeroAlpha();
        master.removeMe(this);
        if (perMe != null) perMe.forceStatus(true);
        // Stopping both fades first keeps a pending tileShown or tileHidden from reaching the
        // master after removeMe.
        StopCoroutine("doShow");
        StopCoroutine("doHide");
        StartCoroutine("doTake");
    }

    // pulsante preso - routine
    private IEnumerator doTake() {
        // Grows the child from 1x to 1.5x while fading it from its current alpha to 0; ix rises by
        // deltaTime times master.spd, so at spd 2 this lasts about half a second. The end values
        // are then forced because the last step can stop short of ix 1.
        float fr = crende.color.a;
        ix = 0;
        while (ix <= 1) {
            cTrn.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 1.5f, ix);
            crende.color = crende.color.Alpha(Mathf.Lerp(fr, 0, ix));
            yield return new WaitForEndOfFrame();
            ix += Time.deltaTime * master.spd;
        }
        cTrn.localScale = Vector3.one * 1.5f;
        crende.color = crende.color.ZeroAlpha();
        crende.enabled = false;

        StopCoroutine("doTake");
        yield break;
    }

    // punto di attacco quando svelo la pulce
    public void Show() {
        // notap stays set until doShow finishes, so the tile cannot be toggled mid-fade.
        if (isShown) return;
        isShown = true;
        notap = true;
        // perMe gets true on reveal and on take, and false on hide.
        if (perMe != null) perMe.forceStatus(true);
        master.show.slPlay();
        StopCoroutine("doHide");
        StartCoroutine("doShow");
    }

    // pulsante premuto - mostrato
    private IEnumerator doShow() {
        float fr = rende.color.a;
        ix = 0;
        while (ix <= 1) {
            rende.color = rende.color.Alpha(Mathf.Lerp(fr, 0, ix));
            yield return new WaitForEndOfFrame();
            ix += Time.deltaTime * master.spd;
        }
        // Taps are unlocked and the master is told only once the fade is complete.
        rende.color = rende.color.Alpha(0);
        notap = false;
        master.tileShown(this);

        StopCoroutine("doShow");
        yield break;
    }

    // punto di attacco se rinascondo la pulce
    public void Hide(bool quick = false) {
        if (!isShown) return;
        isShown = false;
        notap = true;
        if (perMe != null) perMe.forceStatus(false);
        master.hide.slPlay();
        StopCoroutine("doShow");
        // Starting by name passes quick as the coroutine's argument and lets
        // StopCoroutine("doHide") in Show and Take cancel it.
        StartCoroutine("doHide", quick);
    }

    // pulsante premuto - nascosto
    private IEnumerator doHide(bool quick = false) {
        // A hide called without quick waits master.hideDelay seconds first, leaving the revealed
        // tile visible before it fades back.
        if (!quick) yield return new WaitForSeconds(master.hideDelay);
        float fr = rende.color.a;
        ix = 0;
        while (ix <= 1) {
            rende.color = rende.color.Alpha(Mathf.Lerp(fr, 1, ix));
            yield return new WaitForEndOfFrame();
            ix += Time.deltaTime * master.spd;
        }
        rende.color = rende.color.Alpha(1);
        notap = false;
        master.tileHidden(this);

        StopCoroutine("doHide");
        yield break;
    }

    public void OnLeaveScene(object source, SYLADOREvent e) {
        // Removing a freshly built delegate works because delegates over the same method and
        // target compare equal.
        sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= new GestureRecognizerTS<TapGesture>.GestureEventHandler(OnTap);
        gC.gControl.AbbandonaScena -= new gC.GuiControllerEventHandler(OnLeaveScene);
    }
}
