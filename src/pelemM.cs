/*
 * Awake copies inspector settings into static fields, so every pelem shares one flow speed, fill
 * increment, set of sprites, material and sounds. The class also holds the tap cooldown that
 * switch taps consult. popUpIn starts the flow once the water key is set, by broadcasting
 * startFlow below flowFather.
 */
using UnityEngine;
using SYLADOR;

public class pelemM : MonoBehaviour {
	public static float walkn = 0f;
	public static Sprite switchDirection;
	public static Sprite switchStart;
	public static Color eColor;
	public static Color fColor;
	public static Material materiale;
	public static AudioSource suonoManovella;
	public static AudioSource suonoFlusso;
	public static bool pelCanTap;
	public static pelemM pelMaster;

	public Sprite derivDir;
	public Sprite derivIcon;
	public Sprite derivOpen;
	public static Sprite openDeriv;
	public Color emptyColor;
	public Color flowColor;
	public Material water;
	public Transform flowFather;
	public AudioSource SuonoManovella;
	public AudioSource SuonoFlusso;
	public float flowVelocity = 128f;
	public float flowWeight = 0.1f;
	public static float speedV = 128f;
	public static float inc = 0.1f;
	public Vector3 flowScale = Vector3.one;
	
	void Awake () {
		speedV = flowVelocity;
		inc = flowWeight;
		switchDirection = derivDir;
		switchStart = derivIcon;
		openDeriv = derivOpen;
		eColor = emptyColor;
		fColor = flowColor;
		materiale = water;
		suonoManovella = SuonoManovella;
		suonoFlusso = SuonoFlusso;
		pelMaster = this;
	}
	
	public void annullaPelTap () {
		// Cancelling the pending re-enable means any new fill or drain restarts the wait, so
		// tapping resumes only 0.2 seconds after the latest consentiPelTap.
		CancelInvoke("doConsentiPelTap");
		pelCanTap = false;
	}

	public void consentiPelTap() {
		annullaPelTap();
		Invoke("doConsentiPelTap", 0.2f);
	}

	void doConsentiPelTap() {
		pelCanTap = true;
	}

	public void popUpIn() {
		if (flowFather && GameKeys.Valuei("capattrezzi_acqua_partita", "value") == 1) {
			suonoFlusso.slPlay();
			flowFather.BroadcastMessage("startFlow", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void popUpOut() {
		if (flowFather && GameKeys.Valuei("capattrezzi_acqua_partita", "value") == 1) {
			suonoFlusso.slStop();
		}
	}
}
