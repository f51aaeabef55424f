/*
 * Reacts to every game-key event. A "fogli" key with usi below zero and value 1 has its inventory
 * slot removed and its value reset to 0. Then aK.ActionCompleteAll and aK.ActionActivateAll run,
 * and a completed satiri minigame in Biblioteca_01 disables the colliders of Satiro_0 to Satiro_7.
 */
using UnityEngine;

public class eC : MonoBehaviour {

	private cmlData dato;

	// Use this for initialization
	void Start () {
		// Removing before adding keeps a repeated Start from subscribing twice to the static
		// event.
		CMLGameKeys.OnKeyEvent -= OnKeyEventHappened;
		CMLGameKeys.OnKeyEvent += OnKeyEventHappened;
	}

	void OnKeyEventHappened(object source, SYLADOREvent e) {
		dato = source as cmlData;

		if (dato.data_type == "fogli" && dato.Int("usi") < 0 && dato.Int("value") == 1) { // solo per fogli a una pagina ats
			gC.gControl.slotRemove("fogli");
			SYLADOR.GameKeys.Seti("fogli", 0, "value");
		}

		aK.ActionCompleteAll();
		aK.ActionActivateAll();

		// blocco disattivazione poligon collider minigioco_satiri
		if (dato.data_type == "minigame_satiri_completo" && dato.Int("value") == 1 && Application.loadedLevelName == "Biblioteca_01") {
			for (int n = 0; n <= 7; n++) {
				PolygonCollider2D p = GameObject.Find("Satiro_" + n.ToString()).GetComponent<PolygonCollider2D>();
				p.enabled = false;
			}
		}
	}

	void OnDestroy() {
		CMLGameKeys.OnKeyEvent -= OnKeyEventHappened;
	}

}
