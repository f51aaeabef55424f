using UnityEngine;

/// <summary>
/// The tutorial box (gC.tutorBox): a message with an OK and a Skip button, shown by gC.doShowTutoBox and closed by
/// gC.hideTutoBox. While it is open sC.tutoOpen is true: a scene tap closes it, a tap on its block shows it again.
/// </summary>
public class tutorPanel : MonoBehaviour {

	public dfLabel testo, titolo;
	public dfButton okBtn, skipBtn;
	// Minigame button icons explained by some boxes: the first "mgicn" of them are shown.
	public dfControl[] icone = new dfControl[0];

	string azioneUscita;
	GameObject blocco;

	void Start() {
		collega();
	}

	void OnDestroy() {
		scollega();
	}

	void scollega() {
		if (okBtn != null) okBtn.Click -= OnOkClick;
		if (skipBtn != null) skipBtn.Click -= OnSkipClick;
	}

	// Subscribed again at each opening: a copy made by Instantiate starts without handlers.
	void collega() {
		scollega();
		if (okBtn != null) okBtn.Click += OnOkClick;
		if (skipBtn != null) skipBtn.Click += OnSkipClick;
	}

	dfControl box() {
		return GetComponent<dfControl>();
	}

	/// <summary>
	/// Texts of the OK and Skip buttons and of the box title, already translated (gC.setupGc).
	/// </summary>
	public void setBtnText(string ok, string skip, string title) {
		if (okBtn != null) okBtn.Text = ok;
		if (skipBtn != null) skipBtn.Text = skip;
		if (titolo != null) titolo.Text = title;
	}

	/// <summary>
	/// Opens the box at boxPos (GUI pixels from the top left) with the translated message. block is the blocking
	/// sprite of a blocking tutor (or null): it goes with the box. actOut lists the keys set when the box closes
	/// ("key" or "key=n", comma separated, a bare key meaning 1); datatype is the tutor's code.
	/// </summary>
	public void getIn(Vector2 boxPos, GameObject block, string msg, string actOut, string datatype, int miniGameIcons) {
		collega();
		if (blocco != null && blocco != block) Destroy(blocco);
		blocco = block;
		azioneUscita = actOut;
		if (testo != null) testo.Text = msg;
		for (int i = 0; i < icone.Length; i++) {
			if (icone[i] != null) icone[i].IsVisible = i < miniGameIcons;
		}
		dfControl b = box();
		if (b != null) {
			b.RelativePosition = new Vector3(boxPos.x, boxPos.y, 0f);
			b.Opacity = 1f;
			b.Show();
			b.BringToFront();
		}
		sC.tutoOpen = true;
	}

	/// <summary>
	/// Closes the box: its block and the arrows go, the actOut keys are set, the box hides.
	/// </summary>
	public void getOut() {
		sC.tutoOpen = false;
		if (blocco != null) Destroy(blocco);
		blocco = null;
		gC.gControl.destroyTutoFreccie();
		string uscita = azioneUscita;
		azioneUscita = string.Empty;
		if (!string.IsNullOrEmpty(uscita)) {
			foreach (string voce in uscita.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries)) {
				string[] kv = voce.Split('=');
				int val = 1;
				if (kv.Length > 1 && !int.TryParse(kv[1].Trim(), out val)) val = 1;
				if (kv[0].Trim() != string.Empty) SYLADOR.GameKeys.Seti(kv[0].Trim(), val);
			}
		}
		dfControl b = box();
		if (b != null) b.Hide();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// A tap on the block while the box is open: the box comes back to the front.
	/// </summary>
	public void reShow() {
		gameObject.SetActive(true);
		dfControl b = box();
		if (b != null) {
			b.Opacity = 1f;
			b.Show();
			b.BringToFront();
		}
	}

	void OnOkClick(dfControl control, dfMouseEventArgs mouseEvent) {
		gC.guiOps = true;
		AudioSourceExtensions.slPlay(gC.gControl.buttonSound, 0.9f, 1.1f);
		gC.gControl.hideTutoBox();
	}

	/// <summary>
	/// Skip: no further tutor is shown (docet.tutor shows a node only while its value is within tutorialLevel).
	/// </summary>
	void OnSkipClick(dfControl control, dfMouseEventArgs mouseEvent) {
		gC.guiOps = true;
		SYLADOR.GameKeys.Seti("tutorialLevel", -1);
		AudioSourceExtensions.slPlay(gC.gControl.buttonSound, 0.9f, 1.1f);
		gC.gControl.hideTutoBox();
	}
}
