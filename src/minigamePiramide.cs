/*
 * Runs a peg puzzle: child ente objects of type rotswap are pegs whose start positions are saved
 * in game keys under "rswppos", and after three swaps reported through swapDone it counts pegs
 * from pioli sitting within 0.5 units of a hole from buchi. Exactly three matches writes the
 * completion token; any other count sends the moved pegs back. Pegs stay hidden and without
 * colliders until the activator token reaches its value, seen either at Start or through key
 * events. Checking is off until the first popUpIn, and nothing is set up when the completion token
 * already holds the completed value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class minigamePiramide : MonoBehaviour {

    public ParticleSystem part;

    public string tokenCompletato;
    public int valoreCompletato;
    public string tokenAttivatore;
    public int valoreAttivatore;

    /// <summary>
    /// pioli are the pegs scored against the holes; buchi are the holes whose positions are cached
    /// at Start.
    /// </summary>
    public List<ente> pioli = new List<ente>();
    public List<ente> buchi = new List<ente>();
    private List<Vector3> buchiPos = new List<Vector3>();
    private List<ente> pioliAll = new List<ente>();
    /// <summary>
    /// Each moved peg once, with duplicates filtered in swapDone; goHome returns exactly these.
    /// </summary>
    private List<ente> mossi = new List<ente>();
    private ente[] arrayEnti;

    private bool noCheck;
    private int contaMosse, contaGiusti;
    private bool firstRun = true;

	void Start () {
        if (SYLADOR.GameKeys.Valuei(tokenCompletato, "value") != valoreCompletato) {
            gC.gControl.AbbandonaScena += new gC.GuiControllerEventHandler(OnLeaveScene);
            CMLGameKeys.OnKeyEvent += new CMLGameKeys.GameKeysEventHandler(OnKeyEventHappened);

            arrayEnti = GetComponentsInChildren<ente>();
            foreach (ente obj in arrayEnti) {
                if (obj.tipo == dt.tp.rotswap) pioliAll.Add(obj);
            }
            // Each peg's start position is stored as a string with ten decimals; goHome copies it
            // back into "opos".
            pioliAll.ForEach((ente val) => SYLADOR.GameKeys.Set(val.id, val.transform.localPosition.ToString("f10"), "rswppos"));
            buchiPos.Clear();
            buchi.ForEach((ente obj) => buchiPos.Add(obj.transform.localPosition));

            mossi.Clear();
            // Swaps are not counted until popUpIn enables checking.
            noCheck = true;
            if (part != null) {
                part.renderer.sortingLayerName = "CLOSEUP";
                part.renderer.sortingOrder = 200;
            }
            if (SYLADOR.GameKeys.Valuei(tokenAttivatore, "value") != valoreAttivatore) {
                turnOff();
            }
        }
	}

    private void turnOn() {
        pioliAll.ForEach((ente obj) => {
            obj.rende.enabled = true;
            obj.GetComponent<CircleCollider2D>().enabled = true;
        });
    }
    private void turnOff() {
        pioliAll.ForEach((ente obj) => {
            obj.rende.enabled = false;
            obj.GetComponent<CircleCollider2D>().enabled = false;
        });
    }

    private void OnKeyEventHappened(object source, SYLADOREvent e) {
        cmlData nodo = source as cmlData;
        // Pegs turn on when the activator key reaches its value; other keys and values are ignored
        // and nothing here turns them off again.
        if (nodo.data_type == tokenAttivatore && nodo.Int("value") == valoreAttivatore) {
            turnOn();
        }
    }

    public void popUpIn() {
        if (!firstRun) return;
        firstRun = false;

        noCheck = false;
    }

    public void swapDone(ente[] ent) {
        if (noCheck) return;
        foreach (ente e in ent) {
            if (!mossi.Contains(e)) mossi.Add(e);
        }
        contaMosse++;
        // On the third swap checking stops and the result is judged 0.2 s later; further swaps are
        // ignored until goHome re-enables checking.
        if (contaMosse == 3) {
            noCheck = true;
            Invoke("mosseCompletate", 0.2f);
        }
    }

    public void checkROTSWAP(ente ent) {
        cmlData nodo = SYLADOR.GameKeys.GetFirstNodeOfType(ent.id);
        // Moves the peg to the "opos" vector of the first node stored under its id.
        ent.transform.localPosition = nodo.Vector("opos");
    }

    private void mosseCompletate() {
        // Counts every hole and peg pair closer than 0.5 units; three pegs each on a different
        // hole give 3.
        buchiPos.ForEach((Vector3 pos) => {
            pioli.ForEach((ente obj) => {
                if (Vector3.Distance(obj.transform.localPosition, pos) < 0.5f) contaGiusti++;
            });
        });

        // contaGiusti is cleared only in goHome, so a count of exactly 3 wins and any other count
        // sends the pegs back.
        if (contaGiusti != 3) {
            StartCoroutine("goHome");
        } else {
            if (part != null) part.Play();
            Invoke("giocoCompletato", 0.2f);
        }
        CancelInvoke("mosseCompletate");
    }

    public void giocoCompletato() {
        // The skip button calls this directly, skipping the swap check and the particle effect.
        if (tokenCompletato != string.Empty) SYLADOR.GameKeys.Seti(tokenCompletato, valoreCompletato, "value");
        CancelInvoke("giocoCompletato");
    }

    public void resetGame() {
        // Checking stops at once so swaps made during the return are ignored; goHome turns it back
        // on.
        noCheck = true;
        StartCoroutine("goHome");
    }

    private IEnumerator goHome() {
        foreach (ente posi in mossi) {
            // Copies the saved start into "opos" before posBack, returning one peg per frame.
            SYLADOR.GameKeys.Set(posi.id, SYLADOR.GameKeys.Value(posi.id, "rswppos"), "opos");
            posi.posBack();
            yield return new WaitForEndOfFrame();
        }
        mossi.Clear();
        contaMosse = 0;
        contaGiusti = 0;
        yield return new WaitForEndOfFrame();
        // After one more frame checking resumes, even when popUpIn has not run yet.
        noCheck = false;
        StopCoroutine("goHome");
        yield break;
    }

    public void OnLeaveScene(object source, SYLADOREvent e) {
        CMLGameKeys.OnKeyEvent -= new CMLGameKeys.GameKeysEventHandler(OnKeyEventHappened);
        gC.gControl.AbbandonaScena -= new gC.GuiControllerEventHandler(OnLeaveScene);
    }
}
