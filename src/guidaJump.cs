/*
 * Labels the button with the translated head of guide page JumpPage once the guide list is loaded;
 * a click passes JumpPage and incVal to gC.gControl.jumpGuida.
 */
using UnityEngine;

public class guidaJump : MonoBehaviour {
	public int JumpPage;
	public int incVal;

	private dfButton bottone;
	
	void Awake() {
		bottone = GetComponent<dfButton>();
		bottone.Click += OnButton;
	}

	void Start() {
		if(incVal == 0) {
			InvokeRepeating("check",0f,0.25f);
		}
	}
	
	private void check() {
		if(guidoGuidi.Guidelist == null || !guidoGuidi.Guidelist.ContainsANodeOfType("CML Header")) {
			return;
		}
		CancelInvoke();
		// Page nodes are typed by the page number padded to five digits, so page 7 is looked up as
		// 00007.
		cmlData quale = guidoGuidi.Guidelist.GetFirstNodeOfType(JumpPage.ToString("D5"));
		bottone.Text = babel.trd(quale.String("head"));
	}

	public void OnButton(dfControl control, dfMouseEventArgs mouseEvent) {
		gC.gControl.jumpGuida(JumpPage,incVal);
	}

	void OnDestroy() {
		if(bottone!=null) {
			bottone.RemoveAllEventHandlers();
		}
	}
}
