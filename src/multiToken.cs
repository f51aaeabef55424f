/*
 * On start, writes each valore into the game key nome at the field campo, pairing the three arrays
 * by index.
 */
using UnityEngine;

public class multiToken : MonoBehaviour {
	public string[] nome;
	public string[] campo;
	public string[] valore;
	
	void Start(){
		for(int i=0; i<nome.Length; i++){
			UDEA.GameKeys.Set(nome[i], valore[i], campo[i]);
		}
	}
}
