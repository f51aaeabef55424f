/*
 * Runs one sheet that is rubbed with the pencil over a relief. canStart builds a 64x64 black mask
 * bound to _DissolveTex; in state 0, Update adds the gesso brush where a touch ray meets the mesh,
 * and once coverage passes limite the mask turns white. attivo is a state machine: -1 idle, 0
 * rubbing, 1 and 5 one-second waits, 2 and 6 collectable, 4 after erasing. preparati must run
 * before canStart, which may read rilievo, and OnFingerUp in state 2 or 6 puts the sheet into the
 * inventory.
 */
using UnityEngine;

public class sagrato_carboncino : MonoBehaviour
{
	public int attivo=-1;
	
	private ente ent;
	private ente currentSelection;
	
	[HideInInspector] public Texture2D gesso;
	[HideInInspector] public Texture2D gomma;
	
	private sC sControl;
	private FingerUpDetector fup;
	
	/// <summary>
	/// Size of the mask; the coverage count reads exactly resx*resy pixels.
	/// </summary>
	private int resx=64;
	private int resy=64;
	private int geH;
	private int geW;
	private int paH;
	private int paW;
	private int i;
	private int quanti;
	private int outx;
	private int outy;
	private int dragFingerIndex=-1;
	private int myInstance;
	
	
	private Transform meTrans;

	private float perc;
	/// <summary>
	/// Threshold on the perc scale, which runs from -100 (untouched) to 100 (fully painted).
	/// </summary>
	[HideInInspector] public float limite;
	
	private Texture2D texture;
	private Texture2D tex;
	private RaycastHit hit;
	private Renderer rend;
	private MeshCollider meshCollider;
	private Vector2 pixelUV;
	private Vector2 oldpixelUV;
	private Vector2 pos;
	private Color[] brush;
	private Color[] painted;
	private Color[] actualpnt;
	private Color[] eraser;
	private Vector4 paintcolor;
	
	[HideInInspector] public sagrato_01 rilievo;
	public float tempo;
	
	public GameObject lembono;
	public GameObject lembosi;
	
	private bool swapped;
	/// <summary>
	/// Set once the sheet is drawn on or erased; on collection it decides whether the icon is
	/// rewritten, and it lets the "bianca" notes refresh happen only once per canStart.
	/// </summary>
	private bool sgommato;

	private string carri;
	
	// Use this for initialization
	void Start () {
		
		meTrans=transform;
		myInstance=meTrans.GetInstanceID();
		sControl=sC.cameraMain.GetComponent<sC>();
		fup=sControl.GetComponent<FingerUpDetector>();
		fup.OnFingerUp += OnFingerUp;
		gC.gControl.AbbandonaScena+= OnLeaveScene;
		ent=gameObject.GetComponent<ente>();
		lembono.SetActive(true);
		lembosi.SetActive(false);
		
		swapped=false;
	}
	
	public void canStart(bool w = false,Texture2D oldtex = null){
		
		sgommato=false;
		
		geH=gesso.height;
		geW=gesso.width;
		// Both arrays are read with gesso's size, so gomma must be at least as large as gesso.
		brush = gesso.GetPixels(0,0,geW,geH);
		eraser = gomma.GetPixels(0,0,geW,geH);
		
		// The old mask is destroyed first, so repeated calls do not pile up textures.
		if(texture){Destroy(texture);}
		texture = new Texture2D (resx, resy);
		
		renderer.material.SetTexture("_DissolveTex",texture);
		
		// A single sheet's saved picture becomes the main texture; swapped stops this from
		// repeating until the eraser resets it.
		if(w && !swapped){
			renderer.material.SetTexture("_MainTex",oldtex);
			renderer.material.SetTexture("_SecondTex",rilievo.m.blank);
			swapped=true;
			}
		
		// any texture you want to paint
		for (int y = 0; y < texture.height; ++y) { // write black all over the texture
			for (int x = 0; x < texture.width; ++x) {
				texture.SetPixel (x, y, Color.black); // this is the colour that will be showing, not the _Color like in the rest of the changes
			}
		} 
		texture.Apply();
	}

	// Update is called once per frame
	void Update () {
		
		if(attivo==-1 || gC.overlayOps || sC.noInput || gC.guiOps){return;}
		
		carri=SYLADOR.GameKeys.Value("carrier","value");
		
		// Every state below, the one-second waits included, moves on only in frames where a touch
		// ray hits this sheet.
		if(Input.touchCount<=0){return;}
		
		// While an item is dragged, the touch point gets the same offsets as in sagrato_01 and is
		// turned back into screen space for the 3D ray.
		if(carri==string.Empty){
			pos=Input.GetTouch(0).position;
		}else{
			pos=sC.cameraMain.WorldToScreenPoint(
			sC.cameraMain.ScreenToWorldPoint((Vector3)Input.GetTouch(0).position)
			+sC.screenController.toccoOff+sC.iconaOff*(sC.currentSlot!=null ? 1 : sC.currentSceneScaleFactor )+sC.iconaPivotOff*(sC.currentSlot!=null ? 1 : sC.currentSceneScaleFactor )
			);
		}
		
		if(!Physics.Raycast (sC.cameraMain.ScreenPointToRay(pos),out hit)){return;}
		
		// The match is by object name, not by instance.
		if(hit.transform.name!=transform.name){return;}
		
		switch(attivo){
				case 6:
					// The eraser restores the blank sheet with the relief picture and goes back to
					// rubbing; the pencil restarts the one-second wait instead.
					if(carri=="gomma"){
					if(rilievo.m.sGomma && !rilievo.m.sGomma.isPlaying){rilievo.m.sGomma.slPlay(0.9f,1.1f);}
						renderer.material.SetTexture("_MainTex",rilievo.m.blank);
						renderer.material.SetTexture("_SecondTex",rilievo.setTex(rilievo.setID()));
						swapped=false;
						if(sgommato==false){rilievo.refreshAppunti(ent.id,"bianca");}
						sgommato=true;
						attivo=0;
					}else if(carri=="matita_01"){
						tempo=Time.time;
						attivo=5;
					}
				break;
				
				case 5://qui serve ritardo per sostituire carboncino con gesso
				if(Time.time>tempo+1.0f){
					attivo=6;
				}
				break;
				
				// Reached after erasing: the relief picture is applied again and coverage is
				// reset.
				case 4:
						renderer.material.SetTexture("_SecondTex",rilievo.setTex(rilievo.setID()));
						
						perc=0;
						attivo=0;
				break;
				
				case 3:
				break;
				
				case 1:
					if(Time.time>tempo+1.0f){
					attivo=2;
				}
				break;
				
				case 0:
					
					// With the eraser the mask is cleared and the state becomes 4; the code below
					// then returns before anything is painted.
					if(carri!="matita_01" && carri!="gomma"){return;}
					
					sgommato=true;
				
					if(SYLADOR.GameKeys.Value("carrier","value")=="gomma"){
						if(rilievo.m.sMatita && rilievo.m.sMatita.isPlaying){rilievo.m.sMatita.slStop();}
						if(rilievo.m.sGomma  && !rilievo.m.sGomma.isPlaying){rilievo.m.sGomma.slPlay(0.9f,1.1f);}
						if(tex){
							for (int y = 0; y < texture.height; ++y){ // rimetti a zero, tu che sei a zero
								for (int x = 0; x < texture.width; ++x){
									tex.SetPixel (x, y, Color.black); // this is the colour that will be showing, not the _Color like in the rest of the changes
								}
							}
							tex.Apply();
						}
						attivo=4;
					}
					
			// hit.textureCoord is only filled for a MeshCollider hit, hence the check.
			rend = hit.collider.renderer;
			meshCollider = hit.collider as MeshCollider;
			
			if (rend == null || rend.sharedMaterial == null || texture == null || meshCollider == null){return;}

			tex = texture;
			pixelUV = hit.textureCoord;
			// A finger that stays on the same UV does not keep darkening one spot.
			if(oldpixelUV==pixelUV){return;}
			oldpixelUV=pixelUV;
			
			pixelUV.x *= tex.width;
			pixelUV.y *= tex.height;
			
			outx=(int)pixelUV.x-geW/2;
			outy=(int)pixelUV.y-geH/2;
			if(outx<0) {outx=0;}
			if(outy<0) {outy=0;}
			
			// Near the upper edges the patch is cut down to what remains of the texture, and only
			// the matching part of the brush is added.
			if(pixelUV.x+geW/2>tex.width) {paW=tex.width-outx;} else {paW=geW;}
			if(pixelUV.y+geH/2>tex.height) {paH=tex.height-outy;} else {paH=geH;}
			
			painted = tex.GetPixels(outx,outy,paW,paH);
			
			actualpnt=new Color[painted.Length];
			
			if(carri=="matita_01"){ 
				if(rilievo.m.sMatita && !rilievo.m.sMatita.isPlaying){rilievo.m.sMatita.slPlay(0.9f,1.1f);}
					for(i=0;i<actualpnt.Length;i++){
						// i/paW and i%paW give the patch row and column, and geW is the brush row
						// stride: with paW 10 and geW 16, i=23 reads brush[35]. The brush colour
						// is added to what is already painted.
						actualpnt[i]=brush[i/paW*geW+i%paW]+painted[i];
					}
			}else{
				return;
			}
			tex.SetPixels(outx,outy,paW,paH,actualpnt);
			
			tex.Apply();
			
			painted=tex.GetPixels(0,0,resx,resy);
			quanti=0;
			
			for(i=0;i<painted.Length;i++){
				paintcolor=painted[i];
				// Opaque black has a squared length of exactly 1, so any pixel with brush colour
				// counts as painted, while each unpainted pixel subtracts one.
				if(paintcolor.sqrMagnitude>1){quanti++;}else{quanti--;}
			}
			
			// For example, 3072 painted pixels out of 4096 give (3072-1024)/4096*100 = 50.
			perc=(float)quanti/(float)painted.Length*100;// % di area coperta
		
			// State 1 waits a second, then state 2 makes the sheet collectable.
			if(perc>limite){
				lembono.SetActive(false);
				lembosi.SetActive(true);
				tempo=Time.time;//attesa per la pulizia
				attivo=1;
			
				for (int y = 0; y < texture.height; ++y) { // rimetti tutto in bianco
					for (int x = 0; x < texture.width; ++x) {
						tex.SetPixel (x, y, Color.white); // this is the colour that will be showing, not the _Color like in the rest of the changes
					}
				} 
				tex.Apply();
				
			}
		break;
		
		}
		
	}
	
	public void OnFingerUp (FingerUpEvent e){
		
		// && binds before ||, so the release is ignored while an item is carried and attivo is 0
		// or below, or while an overlay or blocked input is active.
		if(!SYLADOR.GameKeys.isStringEmpty("carrier","value") && attivo<=0 || gC.overlayOps || sC.noInput){return;}
		if(attivo==2 || attivo == 6){ 
			
			if(rilievo.m.sFoglio && !rilievo.m.sFoglio.isPlaying){rilievo.m.sFoglio.slPlay(0.9f,1.1f);}
			attivo=-1;
			// sagrato_01.texName later splits this icon to find the picture for the sheet.
			if(sgommato){SYLADOR.GameKeys.Set(ent.id,"icona_"+rilievo.setID(),"icon");}
			SYLADOR.GameKeys.Seti(ent.id,-1,"zord");
			rilievo.refreshAppunti(ent.id,SYLADOR.GameKeys.Value(ent.id,"icon"));
			gC.gControl.itemTake(null,sC.cameraMain.WorldToScreenPoint(transform.position),sControl.scenaBase.position,ent.id);
			// The sheet is detached, moved to (150,150,150), and the relief is freed.
			transform.parent=null;
			transform.position=Vector3.one*150;
			rilievo.occupato=false;
			
			// Only a sheet placed from the stack (cal 1) uses up a stack use; a negative usi
			// removes the stack slot.
			if(SYLADOR.GameKeys.Valuei("fogli","usi")>=0){
				if(SYLADOR.GameKeys.Valuei("fogli","cal")!=0){
				SYLADOR.GameKeys.Subtract("fogli",1,"usi");
				SYLADOR.GameKeys.Seti("fogli",0,"cal");}
			}else{
				gC.gControl.slotRemove("fogli");
			}
		}
		
	}

	public void OnLeaveScene(object source,SYLADOREvent e){
		fup.OnFingerUp -= OnFingerUp; 
		gC.gControl.AbbandonaScena-= OnLeaveScene;
	}
	/// <summary>
	/// Parents this sheet to the relief at its origin with a fixed scale.
	/// </summary>
	public void preparati(sagrato_01 babbo){
		rilievo=babbo;
		meTrans.parent=babbo.transform;
		meTrans.localPosition=Vector3.zero;
		meTrans.localScale=new Vector3(3.05f,4.33f,1);
	}
}
