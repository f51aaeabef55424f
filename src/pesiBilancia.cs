/*
 * Swaps the stored psz values of two entities: if the first holds 2 and the second 5, afterwards
 * the first holds 5 and the second 2.
 */
using UnityEngine;
using SYLADOR;

public class pesiBilancia : MonoBehaviour {
	int tempPosDest;
	int tempPosSource;

	public void swapDone(ente[] enti) {
		tempPosSource = GameKeys.Valuei(enti[0].id, "psz");
		tempPosDest = GameKeys.Valuei(enti[1].id, "psz");
		GameKeys.Seti(enti[1].id, tempPosSource, "psz");
		GameKeys.Seti(enti[0].id, tempPosDest, "psz");
	}
}
