/*
 * Drives a Unity UI panel that logs a user in through AS_MySQLFieldMethods calls. Depending on the
 * chosen mode, it then moves the account's three text blobs (gstate, alist, clist) between the
 * downloaded account record, per-player folders on disk, PlayerPrefs and
 * Application.persistentDataPath. The email, password and message reach private fields only
 * through the Set methods, so those must run before RequestLogin or OnRegistrationRequested.
 * RequestLogin stores the mode in modoDati, and the callback chain LoginAttempted then
 * AccountInfoDownloaded reads it to pick a branch; uploads finish in AccountInfoUploaded.
 * Registration runs a separate callback chain that ends by appending the email to a list file.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class mioSys : MonoBehaviour
{
	public InputField userField;
	public InputField passField;
	public InputField userMessage;
	public InputField offlinePlayerName;
	public InputField newStatusField;
	public Text outMessage;
	/// <summary>
	/// Filled only by SetUserName; used as the login name, as the per-user folder name under
	/// dirPath and as the line appended to the user list.
	/// </summary>
	private string newSetUserEmail;
	private string newSetUserPassword;
	// 0-->downonline 1-->uploadonline 2-->save game in local 3-->export to txt 4-->import from txt 5-->set status online
	private int modoDati;
	/// <summary>
	/// Copied into customInfo.msg on a mode 1 upload; an empty string falls back to "none".
	/// </summary>
	private string newSetMessage = "none";
	
	/// <summary>
	/// Suffixes appended to the player name, so with pname "p1" the game state file is named
	/// "p1_gamestate.txt".
	/// </summary>
	private string gamestateFilename = "_gamestate.txt";
	private string actionlistFilename = "_actionlist.txt";
	private string combinerlistFilename = "_combinerlist.txt";
	/// <summary>
	/// A relative path, so it resolves against the process working directory; each user gets
	/// dirPath/email/pname with Download, Upload, Savegame and Offline subfolders.
	/// </summary>
	private string dirPath = "_GestioneUtenti";
	/// <summary>
	/// Holds one email per line, appended after each registration that returns without error.
	/// </summary>
	private string fileName = "ListaUtenti.txt";
	
	private enum AS_LoginState
	{
		Idle,
		LoginPrompt,
		Registering,
		RecoverPassword,
		LoginSuccessful,
		PlayingMyGame
	};

	private AS_LoginState _loginState;
	
	/// <summary>
	/// Assigning the value the state already holds is ignored; otherwise the new value is stored.
	/// </summary>
	private AS_LoginState loginState {
		get {
			return this._loginState;
		}
		set {
			if (value != this.loginState) {
				switch (value) {
				
				case AS_LoginState.Idle:
					break;

				case AS_LoginState.LoginPrompt:
					break;

				case AS_LoginState.Registering:
					break;

				case AS_LoginState.RecoverPassword:
					break;

				case AS_LoginState.LoginSuccessful:
					break;
				}

				this._loginState = value;
			}
		}
	}

	/// <summary>
	/// One account record reused by the login download, uploads and registration; its customInfo
	/// carries pname, gstate, alist, clist and msg.
	/// </summary>
	private AS_AccountInfo accountInfo = new AS_AccountInfo();

	void Awake()
	{
		this.loginState = AS_LoginState.Idle;
	}

	void Start()
	{
		this.loginState = AS_LoginState.LoginPrompt;
	}

	public void OnLogoutRequested()
	{
		this.loginState = AS_LoginState.LoginPrompt;
	}

	/// <summary>
	/// The mode is stored before the login call because AccountInfoDownloaded, reached later
	/// through the callbacks, branches on it.
	/// </summary>
	public void RequestLogin(int newModo)
	{
		Debug.Log ("(P) login request: " + this.newSetUserEmail);
		this.modoDati = newModo;
		AS_MySQLFieldMethods.TryToLogin(this.newSetUserEmail, this.newSetUserPassword, this.LoginAttempted, null);
	}
		
	/// <summary>
	/// A non-error callback message is parsed as the numeric account id that keys the download;
	/// Convert.ToInt32 throws on non-numeric text.
	/// </summary>
	private void LoginAttempted(string callbackMessage)
	{
		if (AS_ErrorHandling.IsAnError(callbackMessage)) {
			Debug.Log ("(P)" + callbackMessage);
			Debug.Log ("(P) user " + this.newSetUserEmail + " not present, must register");
		} else {
			int id = System.Convert.ToInt32(callbackMessage);
			AS_MySQLFieldMethods.TryToDownload(this.accountInfo, id, this.AccountInfoDownloaded, null);
		}
	}
	
	private void AccountInfoDownloaded(string message)
	{
		// Errors here are found by a case-insensitive substring match on "error", not by the
		// AS_ErrorHandling check used for login.
		if (message.ToLower().Contains("error")) {
			Debug.Log ("(P) ERROR: " + message);	
		} else {
			Debug.Log ("(P) Account System: " + message + " - Add any custom Logic here!");
			string filepath_Gamestate;
			string filepath_Actionlist;
			string pname = this.accountInfo.customInfo.pname;
			string filepath_User;
			string filepath_Player;
			string filepath_Download;
			string filepath_Upload;
			string filepath_Savegame;
			string filepath_Offline;
			// With email "user1" and pname "p1" the folders become
			// _GestioneUtenti/user1/p1/Download and its siblings; all four are created whichever
			// mode runs.
			filepath_User = Path.Combine (this.dirPath, this.newSetUserEmail);
			filepath_Player = Path.Combine (filepath_User, pname);
			filepath_Download = Path.Combine (filepath_Player, "Download");
			filepath_Upload = Path.Combine (filepath_Player, "Upload");
			filepath_Savegame = Path.Combine (filepath_Player, "Savegame");
			filepath_Offline = Path.Combine (filepath_Player, "Offline");
			// Directory.CreateDirectory also creates missing parents, so each Exists check only
			// skips redundant calls.
			if (!Directory.Exists (filepath_User)) {
				Directory.CreateDirectory (filepath_User);	
			}
			if (!Directory.Exists (filepath_Player)) {
				Directory.CreateDirectory (filepath_Player);	
			}
			if (!Directory.Exists (filepath_Download)) {
				Directory.CreateDirectory (filepath_Download);	
			}
			if (!Directory.Exists (filepath_Upload)) {
				Directory.CreateDirectory (filepath_Upload);	
			}
			if (!Directory.Exists (filepath_Savegame)) {
				Directory.CreateDirectory (filepath_Savegame);	
			}
			if (!Directory.Exists (filepath_Offline)) {
				Directory.CreateDirectory (filepath_Offline);	
			}
			// Mode 0 writes the downloaded blobs into Download; FileMode.Create truncates an
			// existing file, and WriteLine adds a trailing line break.
			if (modoDati == 0) {
				filepath_Gamestate = Path.Combine (filepath_Download, pname + gamestateFilename);
				filepath_Actionlist = Path.Combine (filepath_Download, pname + actionlistFilename);
				string filepath_Combiner = Path.Combine (filepath_Download, pname + combinerlistFilename);
				StreamWriter sw = new StreamWriter(File.Open(filepath_Gamestate, FileMode.Create));
				sw.WriteLine (accountInfo.customInfo.gstate);
				sw.Close();
				sw = new StreamWriter(File.Open(filepath_Actionlist, FileMode.Create));
				sw.WriteLine (accountInfo.customInfo.alist);
				sw.Close();
				sw = new StreamWriter(File.Open(filepath_Combiner, FileMode.Create));
				sw.WriteLine (accountInfo.customInfo.clist);
				sw.Close();
				outMessage.text = "scaricamento dal online su file di " + pname + " effettuato.";
			} else if (modoDati == 1) {
				// Mode 1 needs all three files in Upload; if any one is missing, the method
				// returns before the account record is changed.
				filepath_Gamestate = Path.Combine (filepath_Upload, pname + gamestateFilename);
				filepath_Actionlist = Path.Combine (filepath_Upload, pname + actionlistFilename);
				string filepath_Combiner = Path.Combine (filepath_Upload, pname + combinerlistFilename);
				// The folder listing is used only for the logged count.
				string[] dir = Directory.GetFiles(filepath_Upload);
				Debug.Log(dir.Length);
				if (!File.Exists(filepath_Gamestate) || !File.Exists(filepath_Actionlist) || !File.Exists(filepath_Combiner)) {
						
					outMessage.text = "La cartella \"" + filepath_Upload + "\" non contiene i tre file, non posso inviare.";
					
					return;
				
				}
				// The id is read from the downloaded record's "id" field, since the id parsed in
				// LoginAttempted is local to that method.
				int id = System.Convert.ToInt32(AS_MySQLFieldMethods.GetFieldValue(accountInfo, "id"));
				// ReadAllText returns the whole file, including any trailing line break written by
				// WriteLine.
				accountInfo.customInfo.gstate = File.ReadAllText(filepath_Gamestate);
				accountInfo.customInfo.alist = File.ReadAllText(filepath_Actionlist);
				accountInfo.customInfo.clist = File.ReadAllText(filepath_Combiner);
				if (newSetMessage != string.Empty) {
					accountInfo.customInfo.msg = newSetMessage;
				} else {
					accountInfo.customInfo.msg = "none";	
				}
				// Status is set to "2" on every file upload, whereas mode 5 takes it from
				// newStatusField.
				AS_MySQLFieldMethods.SetFieldValue (accountInfo, "status", "2");
				AS_MySQLFieldMethods.TryToUpload (accountInfo, id, this.AccountInfoUploaded, null);
			} else if (modoDati == 2) {
					// Mode 2 stores the downloaded blobs under pname plus a suffix; mode 3 and
					// OfflineFileToPPrefs use these same keys.
					PlayerPrefs.SetString(accountInfo.customInfo.pname + "_gamestate", accountInfo.customInfo.gstate);
					PlayerPrefs.SetString(accountInfo.customInfo.pname + "_actionlist", accountInfo.customInfo.alist);
					PlayerPrefs.SetString(accountInfo.customInfo.pname + "_combinerlist", accountInfo.customInfo.clist);
					outMessage.text = "salvataggio in game di " + accountInfo.customInfo.pname + " effettuato.";
			} else if (modoDati == 3) {
				filepath_Gamestate = Path.Combine(filepath_Savegame, pname + gamestateFilename);
				filepath_Actionlist = Path.Combine(filepath_Savegame, pname + actionlistFilename);
				string filepath_Combiner = Path.Combine(filepath_Savegame, pname + combinerlistFilename);
				
				// Only the gamestate key is checked; a missing actionlist or combinerlist key
				// makes GetString return an empty string, which is then written.
				if (!PlayerPrefs.HasKey(accountInfo.customInfo.pname + "_gamestate"))						{
					outMessage.text = "Non esiste salvataggio per " + this.newSetUserEmail +  " -> "+ pname + "\nOperazione Annullata!";
					return;
				}
				
				StreamWriter sw = new StreamWriter(File.Open(filepath_Gamestate, FileMode.Create));
				sw.WriteLine(PlayerPrefs.GetString(accountInfo.customInfo.pname + "_gamestate"));
				sw.Close();
				sw = new StreamWriter(File.Open(filepath_Actionlist, FileMode.Create));
				sw.WriteLine(PlayerPrefs.GetString(accountInfo.customInfo.pname + "_actionlist"));
				sw.Close();
				sw = new StreamWriter(File.Open(filepath_Combiner, FileMode.Create));
				sw.WriteLine(PlayerPrefs.GetString(accountInfo.customInfo.pname + "_combinerlist"));
				sw.Close();
				outMessage.text = "Esportazione da PlayerPrefs su File effettuata per " + this.newSetUserEmail +  " -> "+ pname + "\nPath: " + filepath_Savegame;
			} else if (modoDati == 4) {
				filepath_Gamestate = Path.Combine(filepath_Offline, pname + gamestateFilename);
				filepath_Actionlist = Path.Combine(filepath_Offline, pname + actionlistFilename);
				string filepath_Combiner = Path.Combine(filepath_Offline, pname + combinerlistFilename);
				
				// Mode 4 copies the Offline files into persistentDataPath, and the true flag
				// overwrites copies already there.
				string destfilepath_Gamestate = Path.Combine(Application.persistentDataPath, pname + gamestateFilename);
				string destfilepath_Actionlist = Path.Combine(Application.persistentDataPath, pname + actionlistFilename);
				string destfilepath_Combiner = Path.Combine(Application.persistentDataPath, pname + combinerlistFilename);
				
				string[] dir = Directory.GetFiles(filepath_Offline);
				Debug.Log(dir.Length);
				if (!File.Exists(filepath_Gamestate) || !File.Exists(filepath_Actionlist) || !File.Exists(filepath_Combiner)) {
				
					outMessage.text = "La cartella \"" + filepath_Offline + "\" non contiene i tre file.\nOperazione Annullata!";
					return;
				
				}
				
				File.Copy(filepath_Gamestate, destfilepath_Gamestate, true);
				File.Copy(filepath_Actionlist, destfilepath_Actionlist, true);
				File.Copy(filepath_Combiner, destfilepath_Combiner, true);
				
				outMessage.text = "Salvataggio su " + Application.persistentDataPath + " di " + this.newSetUserEmail +  " -> "+ pname + " effettuato.";
			} else if (modoDati == 5) {
				// Mode 5 uploads the record unchanged except for status, taken verbatim from
				// newStatusField.
				int id = System.Convert.ToInt32(AS_MySQLFieldMethods.GetFieldValue(accountInfo, "id"));
				AS_MySQLFieldMethods.SetFieldValue (accountInfo, "status", newStatusField.text);
				AS_MySQLFieldMethods.TryToUpload (accountInfo, id, this.AccountInfoUploaded, null);
			}
		}
	}
	
	/// <summary>
	/// Works without a login. The player name comes from offlinePlayerName instead of a downloaded
	/// record, and the email from SetUserName. Checks run in the order name, email, folder, files,
	/// and each failure sets a message and returns before PlayerPrefs is touched.
	/// </summary>
	public void OfflineFileToPPrefs()
	{
		if (string.IsNullOrEmpty(offlinePlayerName.text))
		{
			outMessage.text = "Inserire PlayerName.\nOperazione Annullata!";
			return;
		}
		
		if (string.IsNullOrEmpty(this.newSetUserEmail))
		{
			outMessage.text = "Inserire User Email.\nOperazione Annullata!";
			return;
		}
		
		string pname = offlinePlayerName.text;
		string filepath_User;
		string filepath_Player;
		string filepath_Offline;
		string filepath_Gamestate;
		string filepath_Actionlist;
		filepath_User = Path.Combine (this.dirPath, this.newSetUserEmail);
		filepath_Player = Path.Combine (filepath_User, pname);
		filepath_Offline = Path.Combine(filepath_Player, "Offline");
		filepath_Gamestate = Path.Combine(filepath_Offline, pname + gamestateFilename);
		filepath_Actionlist = Path.Combine(filepath_Offline, pname + actionlistFilename);
		string filepath_Combiner = Path.Combine(filepath_Offline, pname + combinerlistFilename);
		
		if (!Directory.Exists(filepath_Offline))
		{
			outMessage.text = "Cartella inesistente.\nOperazione Annullata!";
			return;
		}
		
		if (!File.Exists(filepath_Gamestate) || !File.Exists(filepath_Actionlist) || !File.Exists(filepath_Combiner)) 
		{
			outMessage.text = "La cartella \"" + filepath_Offline + "\" non contiene i tre file.\nOperazione Annullata!";
			return;
		}
		
		string gamestate = File.ReadAllText(filepath_Gamestate);
		string actionlist = File.ReadAllText(filepath_Actionlist);
		string combinerlist = File.ReadAllText(filepath_Combiner);
		
		PlayerPrefs.SetString(pname + "_gamestate", gamestate);
		PlayerPrefs.SetString(pname + "_actionlist", actionlist);
		PlayerPrefs.SetString(pname + "_combinerlist", combinerlist);
		
		outMessage.text = filepath_Offline + "\nSalvataggio su PlayerPrefs di " + this.newSetUserEmail +  " -> "+ pname + " effettuato.";
	}
	
	
	/// <summary>
	/// Resets modoDati to -1, which matches no branch, whether or not the upload succeeded.
	/// </summary>
	private void AccountInfoUploaded(string message)
	{
		this.modoDati = -1;
		if (message.ToLower().Contains("error")) {
			Debug.Log ("(P) Error Account System: " + message);	
		} else {
			Debug.Log ("(P) Success Account System: " + message + " - Add any custom Logic here!");
			outMessage.text = "File uploadato con successo.";

		}
	}

	public void OnRegistrationRequested()
	{
		// Downloads the form into the shared accountInfo; RegistrationFormDownloaded then fills it
		// and registers it.
		AS_MySQLFieldMethods.TryToDownloadRegistrationForm(this.accountInfo, this.RegistrationFormDownloaded, null);
	}

	private void RegistrationFormDownloaded(string callbackMessage)
	{
		if (AS_ErrorHandling.IsAnError(callbackMessage)) {

			Debug.Log(callbackMessage);
			return;
		}
		// Username and password come from the Set methods, status starts at "0", and each custom
		// field starts as "none".
		this.loginState = AS_LoginState.Registering;
		AS_MySQLFieldMethods.SetFieldValue(this.accountInfo, "username", this.newSetUserEmail);
		AS_MySQLFieldMethods.SetFieldValue(this.accountInfo, "password", this.newSetUserPassword);
		AS_MySQLFieldMethods.SetFieldValue(this.accountInfo, "status", "0");
		accountInfo.customInfo.pname = "none";
		accountInfo.customInfo.gstate = "none";
		accountInfo.customInfo.alist = "none";
		accountInfo.customInfo.clist = "none";
		accountInfo.customInfo.msg = "none";
		
		AS_MySQLFieldMethods.TryToRegister(this.accountInfo, this.RegistrationPhaseCompleted, null);

	}
	
	private void RegistrationPhaseCompleted(string callbackMessage)
	{
		Debug.Log ("(P) " + callbackMessage);
		
		if (AS_ErrorHandling.IsAnError(callbackMessage))
		{
			return;
		}

		// Reached only after a non-error registration. FileMode.Append creates ListaUtenti.txt if
		// it is absent and adds the email even if it is already listed.
		this.loginState = AS_LoginState.LoginPrompt;
		// create dirPath
		if (!Directory.Exists (dirPath)) {
			Directory.CreateDirectory (dirPath);	
		}
		// append the user for file contact list
		string filePath = Path.Combine (dirPath, fileName);
		StreamWriter sw = new StreamWriter(File.Open(filePath, FileMode.Append));
		sw.WriteLine(this.newSetUserEmail);
		sw.Close();
	}
	
	/// <summary>
	/// The three setters copy UI text into the private fields read by login, registration and
	/// upload.
	/// </summary>
	public void SetUserName() {
		this.newSetUserEmail = this.userField.text;
	}
	
	public void SetPassword() {
		this.newSetUserPassword = passField.text;
	}
	
	public void SetMessage() {
		this.newSetMessage = userMessage.text;
	}
	
}
