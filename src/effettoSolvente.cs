/*
 * Lets the player wipe a surface with a sponge item. A 64×64 mask texture feeds the material's
 * _DissolveTex, starts black, and is brightened under the touch by adding the gesso brush pixels.
 * Painting runs in Update only while canPaint is set and the carrier key holds itemSpugna. After
 * each stroke the whole mask is scored; once the score passes limite, the mask turns white, the
 * token's value becomes 1 and painting stops. Until then the mask is saved as a base64 PNG in the
 * token's pic key when the scene is left, and reloaded in Start.
 */
using System;
using System.Collections.Generic; //per il dizionario
using System.Text; // per la gestione UTF8
using System.Text.RegularExpressions; //per le regexp di java
using System.Xml.Serialization;
using System.Reflection; //per leggere Attributi in Runtime
using System.Globalization; //informazioni regionali
using SYLADOR;
using UnityEngine;

public class effettoSolvente : MonoBehaviour {


    public string token = string.Empty;
    public string itemSpugna = string.Empty;

    public float limite = 0.9f;

    public Texture2D gesso;

    public string sortLayer = string.Empty;

    public int sortOrder;

    int resx = 64, resy = 64;

    int geH, geW, paH, paW, i, quanti, outx, outy;

    float perc;

    Texture2D texture, tex;

    RaycastHit hit;
    Renderer rend;
    MeshCollider meshCollider;
	Vector2 pixelUV, oldpixelUV, pos;

    Color[] brush, painted, actualpnt;
    Vector4 paintcolor;

	ente ent;

    public ente entePezzoArazzo;
    public dt.tp entePezzoArazzoTipo;

    ente currentSelection;

	Transform meTrans;

    int dragFingerIndex = -1;
	
	bool canPaint;

	string carri;

    public AudioSource suono;

    public bool mostraPerc;

    // Use this for initialization
    void Start () {
		meTrans = this.transform;

		geH = gesso.height;
		geW = gesso.width;
        brush = gesso.GetPixels(0, 0, geW, geH);

        // fillPic only writes pixels, so Start calls Apply once after whichever fill or load ran.
        texture = new Texture2D(resx, resy);
		renderer.material.SetTexture("_DissolveTex", texture);

		if (GameKeys.Valuei(token, "value")==1) {
			canPaint = false;
            fillPic(Color.white);
		} else {
			gC.gControl.AbbandonaScena += OnLeaveScene;
			if ( GameKeys.Value(token, "pic")==string.Empty ) {
				fillPic(Color.black);
			} else {
				caricaPic();
			}
			canPaint= true;
		}

		texture.Apply();

		renderer.sortingOrder = sortOrder;

		renderer.sortingLayerName = sortLayer;

        checkArazzo();
	}

    /// <summary>
    /// When the token is 1, entePezzoArazzo gets the configured type; otherwise it gets
    /// coperchiomorto.
    /// </summary>
    void checkArazzo() {
        if (GameKeys.Valuei(token, "value") == 1 ) {
            entePezzoArazzo.tipo = entePezzoArazzoTipo;
        } else {
            entePezzoArazzo.tipo = dt.tp.coperchiomorto;
        }
    }

	void OnEnable() {
		if (GameKeys.Valuei(token, "value")==0) {
			canPaint = true;
		} else {
			canPaint = false;
		}
        checkArazzo();
	}

	void OnDisable() {
		canPaint = false;
	}
	
	// Update is called once per frame
	void Update () {

		if (!canPaint || gC.overlayOps || sC.noInput || gC.guiOps)
			return;

		carri = GameKeys.Value("carrier","value");

		if (Input.touchCount>0) {

            if (carri == itemSpugna ) {

                // The touch is shifted in world space by the touch offset and the icon offsets,
                // each scaled by 1 while a slot is current or by the scene scale factor otherwise.
                // The result is then turned back into a screen point for the 3D ray.
                pos = sC.cameraMain.WorldToScreenPoint(sC.cameraMain.ScreenToWorldPoint(Input.GetTouch(0).position) + sC.screenController.toccoOff + sC.iconaOff * (sC.currentSlot != null ? 1f : sC.currentSceneScaleFactor) + sC.iconaPivotOff * (sC.currentSlot != null ? 1f : sC.currentSceneScaleFactor));

                if (Physics.Raycast(sC.cameraMain.ScreenPointToRay(pos), out hit)) {

                    if (hit.transform.name != transform.name)
                        return;

                    rend = hit.collider.renderer;
                    meshCollider = hit.collider as MeshCollider;

                    if (rend == null || rend.sharedMaterial == null || texture == null || meshCollider == null)
                        return;


                    tex = texture;
                    pixelUV = hit.textureCoord;
                    
                    // A finger held still yields the same UV, so the stroke is skipped rather than
                    // adding the brush again.
                    if (oldpixelUV == pixelUV)
                        return ;
                    
                    oldpixelUV = pixelUV;
                    
                    if (suono && ! suono.isPlaying)
                        AudioSourceExtensions.slPlay(suono, 0.9f, 1.1f);

                    pixelUV.x *= tex.width;
                    pixelUV.y *= tex.height;

                    // The brush is centred on the hit pixel and clipped at the texture edges. For
                    // example, a 16-wide brush hitting x = 60 of 64 starts at 52 and, since 60 + 8
                    // > 64, is cut to 12 columns.
                    outx = (int)pixelUV.x - geW / 2;
                    outy = (int)pixelUV.y - geH / 2;

                    if (outx < 0)
                        outx = 0;
                    if (outy < 0)
                        outy = 0;

                    if (pixelUV.x + geW / 2 > tex.width)
                        paW = tex.width - outx;
                    else
                        paW = geW;

                    if (pixelUV.y + geH / 2 > tex.height)
                        paH = tex.height - outy;
                    else
                        paH = geH;

                    painted = tex.GetPixels(outx, outy, paW, paH);
                    actualpnt = new Color[painted.Length];

                    for (i = 0; i < actualpnt.Length; i++) {
                        // Row i / paW and column i % paW of the clipped patch read the same row
                        // and column of the full-width brush, and the brush colour is added to
                        // what is already there.
                        actualpnt[i] = brush[i / paW * geW + i % paW] + painted[i];
                    }

                    tex.SetPixels(outx, outy, paW, paH, actualpnt);
                    tex.Apply();

					painted = tex.GetPixels(0, 0, resx, resy);
					quanti=0;
					// Each pixel whose RGBA squared length exceeds 1 counts +1 and every other
					// pixel counts −1; opaque black has length exactly 1, so it counts against.
					for (i = 0; i < painted.Length; i++) {
						paintcolor = painted[i];	
						if (paintcolor.sqrMagnitude > 1)
							quanti++;
						else
							quanti--;
					}

					// With p the share of counted pixels, perc = 10 + (2p − 1) × 100 = 200p − 90,
					// so with limite at 0.9 the mask completes once about 45.5% of pixels pass.
					perc = 10 + (float)quanti / (float)painted.Length * 100;
                    if (perc > limite) {
                        for (int a = 0; a < texture.height; a++) {
                            for (int b = 0; b < texture.width; b++) {
                                tex.SetPixel(b, a, Color.white);
                            }
                        }
						tex.Apply();
						GameKeys.Seti(token, 1, "value");
						canPaint = false;
                        checkArazzo();
					}
				}
			}
		}
	}

	public void OnLeaveScene(object source, SYLADOREvent e) {
		gC.gControl.AbbandonaScena -= OnLeaveScene;
		if ( GameKeys.Valuei(token, "value")!=1)
			salvaPic();
	}

    void fillPic(Color colore) {
        for (int a = 0; a < texture.height; a++) {
            for (int b = 0; b < texture.width; b++) {
                texture.SetPixel(b, a, colore);
            }
        }
    }

	void caricaPic() {

		string imgstring = GameKeys.Value(token, "pic");

		if (imgstring==string.Empty) {

            fillPic(Color.black);
			GameKeys.Set(token, string.Empty, "pic");
		
		} else {

			// A missing or malformed string falls back to a black mask and clears the stored
			// picture.
			try {
				byte[] thedata = System.Convert.FromBase64String(imgstring);
				texture.LoadImage(thedata);
			
			} catch (System.ArgumentNullException) {
                fillPic(Color.black);
                GameKeys.Set(token, string.Empty, "pic");
			
			} catch (System.FormatException) {
                fillPic(Color.black);
                GameKeys.Set(token, string.Empty, "pic");
			
			}
		}
	}

	public void salvaPic() {		
		// tex is assigned only on the first stroke, so nothing is saved when no painting happened
		// during this visit.
		if (tex==null) return;
		byte[] bytes = tex.EncodeToPNG();
		string stringBase64 = Convert.ToBase64String(bytes);
		GameKeys.Set(token, stringBase64, "pic");
	}


}
