/*
 * The first time this object starts while "capattrezzi_acqua_partita" is 0, it sets the key to 1
 * and opens the master's popup, so the popup appears only once.
 */
using UnityEngine;

public class gametubi_valvolaaperta : MonoBehaviour {

	public pelemM master;

	void Start () {
	
		if(UDEA.GameKeys.Valuei("capattrezzi_acqua_partita","value")==0)
		{
			UDEA.GameKeys.Seti("capattrezzi_acqua_partita",1,"value");

			master.popUpIn();

		}
	}

}
