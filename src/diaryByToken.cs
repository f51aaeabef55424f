/*
 * At start, if every listed field is set, chiave's field equals valore and the control field reads
 * "0", adds one or two diary pages after delay seconds. It then sets the control field to "1", so
 * later starts skip it.
 */
using UnityEngine;
using SYLADOR;


public class diaryByToken: MonoBehaviour {

	public string chiave;
	public string campo;
	public string valore;
	public string chiaveControllo;
	public string campoControllo;

	public string pagDiarioA; 
	public string pagDiarioB;

	public float delay;

	// Use this for initialization
	void Start () {
		if (chiave != string.Empty && campo != string.Empty && valore != string.Empty && chiaveControllo != string.Empty && campoControllo != string.Empty && pagDiarioA != string.Empty)
			if (GameKeys.Value(chiave, campo) == valore && GameKeys.Value(chiaveControllo, campoControllo) == "0") {
				Invoke("azioneDiario", delay);
			}
	}

	private void azioneDiario() {
		gC.gControl.addToDiary(pagDiarioA, true);
		if (pagDiarioB != string.Empty) {
			gC.gControl.addToDiary(pagDiarioB, true);
		}
		GameKeys.Set(chiaveControllo, "1", campoControllo);

		CancelInvoke("azioneDiario");
	}
}
