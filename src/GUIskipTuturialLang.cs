/*
 * On each level load after levels 0 and 1, sets the skip button and question label texts from
 * babel.trd.
 */
using UnityEngine;

public class GUIskipTuturialLang : MonoBehaviour {

	public dfButton yesbtn, nobtn, skipbtn;
	public dfLabel areyouLabel;

	void OnLevelWasLoaded(int lvl) {
		if(lvl == 0 || lvl == 1){
			return;
		}
		skipbtn.Text = babel.trd("l000605")+"  ";
		areyouLabel.Text = babel.trd("l000606");
	}

}
