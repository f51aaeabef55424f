/*
 * At Start, checks for each index that the key requireChiave[i] with field requireCampo[i] equals
 * requireValore[i]. If all match, or the arrays are empty, it calls mGetin with branoFadeTo. The
 * arrays are read by the same index.
 */
using SYLADOR;

using UnityEngine;

public class sagratoNotteMusicFader : MonoBehaviour {
	
	public string[] requireChiave;
	public string[] requireCampo;
	public string[] requireValore;
	
	bool condizione;
	
	public int branoFadeTo;
	
	void Awake () {
		condizione = false;
	}
	
	void Start () {
		
		condizione = true;
		
		for (int i = 0; i < requireChiave.Length; i++) {
			if (GameKeys.Value(requireChiave[i], requireCampo[i]) != requireValore[i]) {
				condizione = false;
				break;
			}
		}
		
		if (condizione) {
			sC.mM.mGetin(branoFadeTo, false);
		}
	}
}
