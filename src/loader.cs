/*
 * Boots a game session: makes sure the shared CML stores exist, configures saveme and reads the
 * user preferences from it, then fills game state, actions and combiner either from the user's
 * saved text files or from resources, and loads hints, tutorials and guides from resources. Start
 * then schedules check every quarter second. Once a store holds its CML Header node, or gC.started
 * is set, check strips the headers and indexes the game keys. It then writes the stored
 * preferences into the game state through preliminariGamestate, builds the controller's inventory,
 * diary, task list, tutorials and map, and loads the scene named by the startscena key. The
 * preferences are kept in the fields below between Start and check, so preliminariGamestate only
 * sees them after Start has run.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;

public class loader : MonoBehaviour {
	//Variabili scene
	suggeRandom sR; //queste variabili mancavano per inizializzare suggerimento casuale
	//Variabili del file sorgente
	float musvol;
	float sfxvol;
	int playtut;
	int difficu;
	/// <summary>
	/// Holds 0 when skipping minigames is allowed and -1 otherwise; it is written to skipminis_3
	/// only when the difficulty is 3.
	/// </summary>
	int skipmini;
	/// <summary>
	/// Holds 1 when the tap penalty preference is on and -1 otherwise.
	/// </summary>
	int tapanti;
	int helpculdo;
	int sparktim;
	/// <summary>
	/// mapaid and cmbaid are the 1 or 0 forms of mappo and cumbo, as stored in the difficulty node.
	/// </summary>
	int mapaid;
	int cmbaid;
	bool skippo;
	bool antotappo;
	bool mappo;
	bool cumbo;
	
	void Start(){
		//mi assicuro che il gamekey esista
		if(UDEA.GameKeys == null){
			UDEA.GameKeys = new CMLGameKeys();
		}
		if(aK.Actions == null){
			aK.Actions = new CML(string.Empty);
		}
		if(CMB.Combiner == null){
			CMB.Combiner = new CML(string.Empty);
		}
		if(HelpManager.Hints == null){
			HelpManager.Hints = new CML(string.Empty);
		}
		if(docet.Tutorlist == null){
			docet.Tutorlist = new CML(string.Empty);
		}
		if(guidoGuidi.Guidelist == null){
			guidoGuidi.Guidelist = new CML(string.Empty);
		}
		//Mi assicuro che SaveMe è pronto per caricare il gioco
		savemeSetup();
		// The preferences file is named user_userPrefs; savemeSetup has to run first so that key,
		// extension and folder are already set.
		saveme.LoadFile(saveopts.user+"_"+saveopts.userPrefs, saveopts.isSavemeEncrypted);
		musvol =  saveme.GetData<float>("musicvolume", 0);
		sfxvol = saveme.GetData<float>("sfxvolume", 0);
		playtut = saveme.GetData<int>("playtutorial", 0);
		difficu = saveme.GetData<int>("difficulty", 0);
		sC.sysLang = saveme.GetData<string>("language", 0);
		sC.doChangeCursor = saveme.GetData<bool>("iscustomcursor", 0);

		skippo = saveme.GetData<bool>("skipminigames", 0);
		// Turns the boolean preferences into the numeric codes of the difficulty node: skip on
		// gives 0 and off gives -1, tap penalty on gives 1 and off gives -1.
		if(skippo){skipmini = 0;}else{skipmini = -1;}
		antotappo = saveme.GetData<bool>("penaltytap", 0);
		if(antotappo){tapanti = 1;}else{tapanti = -1;}
		helpculdo = saveme.GetData<int>("helpcooldown", 0);
		sparktim = saveme.GetData<int>("rndhintcooldown", 0);
		mappo = saveme.GetData<bool>("mapaid", 0);
		cumbo = saveme.GetData<bool>("cmbaid", 0);
		if(mappo){mapaid = 1;}else{mapaid = 0;}
		if(cumbo){cmbaid = 1;}else{cmbaid = 0;}
		
		// The per-user saved state lives in persistentDataPath/user with the suffixes _gamestate,
		// _actionlist and _combinerlist.
		string path = Path.Combine(Application.persistentDataPath, saveopts.user); 

		// Only the game state file is checked; when it exists the action and combiner files are
		// read too, otherwise all three come from the GameState, ActionList and CombinerList
		// resources.
		if(File.Exists(path+"_gamestate.txt")){
			UDEA.GameKeys.ParseFile(File.ReadAllText(path+"_gamestate.txt"));
			aK.Actions.ParseFile(File.ReadAllText(path+"_actionlist.txt"));
			CMB.Combiner.ParseFile(File.ReadAllText(path+"_combinerlist.txt"));
		}else{
			//inizia il gioco da capo e non esistono file iniziali salvati
			UDEA.GameKeys.LoadFile("GameState", saveopts.isResourceEncrypted);
			aK.Actions.LoadFile("ActionList", saveopts.isResourceEncrypted);
			CMB.Combiner.LoadFile("CombinerList", saveopts.isResourceEncrypted);
		}
		// Hints, tutorials and guides are loaded from resources whether or not a save exists.
		HelpManager.Hints.LoadFile("HelpList", saveopts.isResourceEncrypted);
		docet.Tutorlist.LoadFile("tutolist", saveopts.isResourceEncrypted);
		guidoGuidi.Guidelist.LoadFile("guidelist", saveopts.isResourceEncrypted);
		sR=Camera.main.GetComponent<suggeRandom>();
		
		// check first runs at once and then every 0.25 seconds until it cancels itself.
		InvokeRepeating("check", 0, 0.25f);
	}

	/// <summary>
	/// Sorts the game keys by data_type and rebuilds their IDs, then turns spazio into a running
	/// count indexed by the upper-cased first character of the type minus 48. Example: types
	/// starting with '0', '0' and 'A' give 2 at index 0 and 1 at index 17; after the running sum
	/// spazio[16] is 2 and spazio[17] is 3. The 43 slots cover the characters '0' through 'Z'.
	/// </summary>
	void keySortData(){
		UDEA.GameKeys.Elements.Sort(delegate(cmlData x, cmlData y){
			return x.data_type.CompareTo(y.data_type);
		});
		UDEA.GameKeys.rebuildID();
		UDEA.GameKeys.spazio = new int[43];
		UDEA.GameKeys.Elements.ForEach(obj => {
			UDEA.GameKeys.spazio[char.ToUpper(obj.data_type[0])-48]++;
		});
		for(int i = 1; i < UDEA.GameKeys.spazio.Length; i++){
			UDEA.GameKeys.spazio[i] += UDEA.GameKeys.spazio[i-1];
		}
	}

	//Aspetto che sia stato caricato il gioco nella memoria del telefono
	void check(){
		// Returns, and so keeps polling, only while gC.started is false and none of game keys,
		// actions, combiner or hints contains a CML Header node; any one of these is enough to go
		// on.
		if(!gC.started && !UDEA.GameKeys.ContainsANodeOfType("CML Header") && !aK.Actions.ContainsANodeOfType("CML Header") && !CMB.Combiner.ContainsANodeOfType("CML Header") && !HelpManager.Hints.ContainsANodeOfType("CML Header")){
			return;
		}
		// Cancelling first means the setup below runs only once.
		CancelInvoke();
		// The header is removed before keySortData, so the sort and the spazio counts work only on
		// the remaining nodes.
		UDEA.GameKeys.RemoveNode(UDEA.GameKeys.GetFirstNodeOfTypei("CML Header"));
		keySortData();
		aK.Actions.RemoveNode(aK.Actions.GetFirstNodeOfTypei("CML Header"));
		CMB.Combiner.RemoveNode(CMB.Combiner.GetFirstNodeOfTypei("CML Header"));
		HelpManager.Hints.RemoveNode(HelpManager.Hints.GetFirstNodeOfTypei("CML Header"));
		
		preliminariGamestate();
		gC.gControl.setupGc();
		HelpManager.SyncHint();
		// Every game key whose type field is item becomes an inventory entry in the controller.
		sC.inventory = UDEA.GameKeys.DataWithField("type", "item", false);
		if(sC.inventory != null){
			foreach(cmlData inv in sC.inventory){
				gC.gControl.inventoryCreate(inv, true);
			}
		}
		gC.gControl.prepareDiary();
		gC.gControl.prepareTaskList();
		gC.gControl.prepareTutorDone();
		gC.gControl.prepareMap();
		
		// The first scene comes from the startscena key of the game state just loaded, whether
		// saved or from resources.
		Application.LoadLevel(UDEA.GameKeys.Value("startscena", "value"));
	}
	
	
	/// <summary>
	/// Copies the preferences into game keys: noinput is cleared and difficulty and SFX volume are
	/// stored. Only for difficulty 3 are the hint timer, help cooldown, minigame skip, tap penalty,
	/// map aid and combine aid fields of the difficulty node overwritten; other difficulties keep
	/// the values already in that node.
	/// </summary>
	void preliminariGamestate(){
		UDEA.GameKeys.Seti("noinput", 0, "value");
		UDEA.GameKeys.Seti("difficulty", difficu, "value");
		UDEA.GameKeys.Setf("audioSFXvolume", sfxvol, "value");
		if(difficu == 3){
			UDEA.GameKeys.Seti("difficulty", sparktim, "suggetempo_3");
			UDEA.GameKeys.Seti("difficulty", helpculdo, "helpcooldown_3");
			UDEA.GameKeys.Seti("difficulty", skipmini, "skipminis_3");
			UDEA.GameKeys.Seti("difficulty", tapanti, "antitap_3");
			UDEA.GameKeys.Seti("difficulty", mapaid, "mapaid_3");
			UDEA.GameKeys.Seti("difficulty", cmbaid, "cmbaid_3");
		}
		
		//imposto lo stato di partenza dei tutorial
		if(playtut == 0){
			UDEA.GameKeys.Seti("playtutorial", 0, "value");
			UDEA.GameKeys.Seti("tutStep0", 0, "value");
			UDEA.GameKeys.Seti("frecciaTut1_scena", 0, "value");
			UDEA.GameKeys.Seti("tutorial1_testo", 0, "value");
			UDEA.GameKeys.Seti("tutorial2_testo", 0, "value");

			UDEA.GameKeys.Seti("giornaleparte1_item", 0, "value");
			UDEA.GameKeys.Seti("giornaleparte2_item", 0, "value");
			UDEA.GameKeys.Seti("giornaleparte2_grafica", 0, "value");
			UDEA.GameKeys.Seti("giornaleparte1_preso", 1, "value");
			UDEA.GameKeys.Seti("giornaleparte2_preso", 1, "value");
			UDEA.GameKeys.Seti("giornalecombinato_inserito", 1, "value");
			UDEA.GameKeys.Seti("puntina1_inserita", 1, "value");
			UDEA.GameKeys.Seti("puntina2_inserita", 1, "value");
			UDEA.GameKeys.Seti("puntina3_inserita", 1, "value");
			UDEA.GameKeys.Seti("puntina4_inserita", 1, "value");
			UDEA.GameKeys.Seti("giornalecombinato_grafica", 1, "value");
			UDEA.GameKeys.Seti("tutCompleto", 1, "value");
		}else{
			UDEA.GameKeys.Seti("playtutorial", 1, "value");
		}
		// Restarts the music stored in currentmusic, then sets up the random hint component from
		// the difficulty node once the fields above are written.
		sC.mM.mGetinNow(UDEA.GameKeys.Valuei("currentmusic", "value"), true);
		//rimetto a posto il sistema per il suggerimento casuale, parametri sommari
		sR.setup( UDEA.GameKeys.GetFirstNodeOfType("difficulty") );
	}
	
	/// <summary>
	/// The key and the extension have to be set before the LoadFile call in Start; setDataPath then
	/// picks the folder for the platform.
	/// </summary>
	void savemeSetup(){
		saveme.SetKey(saveopts.chiave);
		saveme.SetFileExtension(saveopts.myex);
		setDataPath();
	}
		
	/// <summary>
	/// SetPath is called only on Windows, macOS, Android and iPhone; on any other platform it is
	/// not called.
	/// </summary>
	void setDataPath(){
		//Controllo la piattaforma e seguo la cartella giusta.
		if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor){
			//gestione salvataggio file su Windows uguale per windows services e windows
			string folder = string.Empty;
			int versione = Environment.OSVersion.Version.Major;
			// Windows major version 5 or lower uses the shared CommonApplicationData folder and
			// later versions the per-user ApplicationData folder; companyFolderName/saveFolderName
			// is then appended and created if missing.
			if(versione <= 5){
			folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			}else{
				folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);				
			}
			//fine cartella data salvo la versione della compagnia
			folder = folder+"/"+saveopts.companyFolderName+"/"+saveopts.saveFolderName;
			if(!Directory.Exists(folder)){
				Directory.CreateDirectory(folder);
			}
			//fine lavoro sulle cartelle, imposto salvataggio
			saveme.SetPath(folder+"/");

		}else if(Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor){
			//gestione salvataggio file su Mac
			string folder = Application.persistentDataPath+"/"+saveopts.companyFolderName+"/"+saveopts.saveFolderName;
			if(!Directory.Exists(folder)){
				Directory.CreateDirectory(folder);
			}
			//fine lavoro sulle cartelle, imposto salvataggio
			saveme.SetPath(folder+"/");
		}
		if(Application.platform == RuntimePlatform.Android){
			//gestione salvataggio file su android
			string percorso = Application.persistentDataPath;
			//separo la cartella supersecondaria di applicazione dalla cartella superiore
			percorso = percorso.Substring(0,percorso.LastIndexOf('/'));
			saveme.SetPath(percorso);
		}else if(Application.platform == RuntimePlatform.IPhonePlayer){
			//gestione salvataggio file su iphone
			saveme.SetPath(Application.persistentDataPath);
		}
		//fine gestione salvataggio path relativo, manca l'aggiunta del nome del file da caricare
	}

	/// <summary>
	/// Reports whether saveme lists a file named nome in its current path; as a side effect it
	/// changes saveme's file extension to estenz for every later call.
	/// </summary>
	bool saveExists(string nome, string estenz){
		System.Collections.ArrayList mFile = new System.Collections.ArrayList(1);
		saveme.SetFileExtension(estenz);
		mFile = saveme.GetLocalFileNames(saveme.GetPath());
		return mFile.Contains(nome);
	}
}
