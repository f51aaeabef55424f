using UnityEngine;

/// <summary>
/// Reveals a hidden drawing by stamping the brush into a 64x64 mask used as the material's
/// "_DissolveTex". Once the uncovered share of the mask exceeds limite, the mask turns all white
/// and painting stops.
/// </summary>
public class chalk : MonoBehaviour {
	/// <summary>
	/// texture rappresentante il pennello
	/// </summary>
	public Texture2D gesso;
	/// <summary>
	/// percetuale dell'area affinch il gioco passi
	/// </summary>
	public float limite = 0f;	// tra 0 e 100
	private int gH;
	private int gW;
	private int pH;
	private int pW;
	private int i=0;
	private int quanti = 0;
	private int outx,outy;
	private float perc;
	/// <summary>
	/// texture reale, sulla quale viene applicato "displacement" e sulla quale disegniamo
	/// </summary>
	private Texture2D texture;
	/// <summary>
	/// texture di lavoro
	/// </summary>
	private Texture2D tex;
	/// <summary>
	/// tratto del pennello (cosa effettivamente passa sulla texture per disegnare)
	/// </summary>
	private Color[] brush;
	/// <summary>
	/// copia temporanea dei pixel dell'area della texture sopra la quale stiamo trascinando con il mouse
	/// </summary>
	private Color[] painted;
	/// <summary>
	/// nuovo pezzetto di texture, con tratto intagliato
	/// </summary>
	private Color[] actualpnt;
	/// <summary>
	/// informazioni per la verifica del livello di "svelamento" della texture
	/// </summary>
	private Vector4 paintcolor;
	/// <summary>
	/// per migliorare le performances, l'azione ripetuta si interrompe quando abbiamo individuato il trigger
	/// </summary>
	private bool finito;

	RaycastHit hit;
	Renderer rend;
	MeshCollider meshCollider;
	Vector2 pixelUV;
	private Vector2 oldpixelUV;
	private Vector2 pos;

	int resx = 64;
	int resy = 64;

	/// <summary>
	/// inizializzazione
	/// </summary>
	void Start() {
		gH = gesso.height;
		gW = gesso.width;

		brush = gesso.GetPixels(0, 0, gW, gH);


		texture = new Texture2D(resx,resy);
		renderer.material.SetTexture("_DissolveTex", texture);
		//ho colorato tutti i pixel a nero
		for (int i = 0; i < texture.height; i++) {
			for (int j = 0; j < texture.width; j++) {
				texture.SetPixel (j, i, Color.black);
			}
		}
		texture.Apply ();
		finito = false;
	}

	void Update() {
		if (finito) {
			return;
		}

		if( Input.touchCount <= 0 ){
			return;
		}

		pos =  Input.GetTouch(0).position;

		if (Physics.Raycast(Camera.main.ScreenPointToRay(pos),out hit)) { //se il click cade "dentro" uno degli oggetti
			rend = hit.collider.renderer;
			meshCollider = hit.collider as MeshCollider;

			if(rend == null || rend.sharedMaterial == null || texture == null || meshCollider == null)
				return;

			tex = texture;
			pixelUV = hit.textureCoord;
			//ho fatto in questo modo perché siamo su piattaforma telefonica, quindi non hai un enter o leave del mouse, e quindi faccio il controllo sugli stessi pixel.
			if (oldpixelUV == pixelUV) {
				return;
			}
			oldpixelUV = pixelUV;
			

			// UV runs from 0 to 1 and is scaled to mask pixels. For example, u 0.5 on a 64-wide
			// mask gives x 32, and a 16-wide brush then starts at outx 24, centred on the touch.
			pixelUV.x *= tex.width;
			pixelUV.y *= tex.height;

			outx = (int)pixelUV.x - gW / 2;
			outy = (int)pixelUV.y - gH / 2;

			if (outx < 0) {
				outx = 0;
			}
			if (outy < 0) {
				outy = 0;
			}

			if (pixelUV.x + gW / 2 > tex.width) {
				pW = tex.width - outx;
			} else {
				pW = gW;
			}
			if (pixelUV.y + gH / 2 > tex.height) {
				pH = tex.height - outy;
			} else {
				pH = gH;
			}

			painted = tex.GetPixels(outx,outy,pW,pH);
			actualpnt = new Color[painted.Length];
			
			for(i = 0; i<actualpnt.Length; i++){
				// Brush colour is added to what is already there, so repeated strokes keep
				// brightening the same pixels.
				actualpnt[i] = brush[i / pW * gW + i % pW] + painted[i];
			}

			tex.SetPixels(outx,outy,pW,pH,actualpnt);
			tex.Apply();

			painted = tex.GetPixels(0, 0, resx, resy);
			quanti = 0;
			for(i = 0; i < painted.Length; i++){
				paintcolor = painted[i];
				// Color.black is (0,0,0,1) with squared length exactly 1, so a pixel counts only
				// once some brush colour has been added to it.
				if(paintcolor.sqrMagnitude > 1){
					quanti++;
				}
			}
			// limite is compared as a percentage, e.g. 2048 uncovered of 4096 pixels gives 50.
			perc = (float)quanti / (float)painted.Length * 100;
						if(perc > limite) {
						Debug.Log("hai scoperto la scritta");
				// From here Update returns at once, so the white mask below is final.
				finito = true;
				for (int a = 0; a < texture.height; a++) {
					for (int b = 0; b < texture.width; b++) {
						tex.SetPixel (b, a, Color.white);
					}
				}
				tex.Apply ();
						}

		}
	}

}
