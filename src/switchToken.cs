/*
 * Writes the configured value into one field of one game key at the start, and a 0/1 opposite at
 * the end.
 */
using UnityEngine;
using SYLADOR;

public class switchToken : MonoBehaviour
{
	public string chiave;
	
	public string campo;
	
	public string valore;
	
	public void tokenBegin ()
	{
		GameKeys.Set (chiave, valore, campo);
	}
	
	public void tokenEnd ()
	{
		// The end value is "0" only when valore is "1"; any other valore, e.g. "2", gives "1".
		GameKeys.Set (chiave, valore == "1" ? "0" : "1", campo);
	}
}
