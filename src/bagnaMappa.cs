/*
 * Runs once, while mappaBagnataToken is 0: clears the visitata field of each listed scene key,
 * then sets the token to 1 and its vis field to 0, so later loads skip it.
 */
using UnityEngine;
using slCommon;

public class bagnaMappa : MonoBehaviour {
	public string mappaBagnataToken;
	public string[] sceneDaEliminare;
	private int i;
	
	void Start () {
		if (mappaBagnataToken != string.Empty && sceneDaEliminare.Length > 0 && SYLADOR.GameKeys.Valuei(mappaBagnataToken, "value") == 0) {
			for (i=0; i<sceneDaEliminare.Length; i++) {
				SYLADOR.GameKeys.Seti(sceneDaEliminare[i], 0, "visitata");
			}
			SYLADOR.GameKeys.Seti(mappaBagnataToken, 1);
			SYLADOR.GameKeys.Seti(mappaBagnataToken, 0, "vis");
		}
	}
}
