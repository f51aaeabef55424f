/*
 * Runs the title screen of a Unity game: the logo intro, the main menu, player profiles, the
 * options and difficulty panels, the credits scroll, social and rating popups, and a
 * support-ticket panel. Start points the static saveme store at a per-platform folder, loads the
 * translation index, and reads the user list and that user's prefs. It then either plays the intro
 * once every expected centerMeOnTitle has called ready, or jumps straight to the menu. The options
 * and difficulty panels copy live values into old* fields when opened, so cancel can restore them.
 * stopMod mutes the refresh handlers while code sets sliders and toggles. The report panel logs in
 * through AS_MySQLFieldMethods and moves a server-side status field from 0 to 4, uploading or
 * restoring a profile's three save text files.
 */
using Facebook;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Panel state lives in private fields, while profile, language and cursor state are shared through
/// the statics saveopts and sC. Every read from saveme is followed by ClearAll, and every write
/// starts with one, so loads and saves must not be interleaved.
/// </summary>
public class mainTitle : MonoBehaviour
{
    #region variables

    /// <summary>
    /// loadGame raises this with a null source and null event args just before the level changes,
    /// so handlers must accept nulls.
    /// </summary>
    public event TitleEventHandler AbbandonaScena;

    /// <summary>
    /// Set true in Start and false in doAppearMain; this class never reads it.
    /// </summary>
    [HideInInspector]
    public bool noclick;

    /// <summary>
    /// Awake copies this into saveopts. Start clears that copy when the link file is missing, and
    /// OnApplicationQuit opens the stored link only while the copy is still true.
    /// </summary>
    public bool surveyPellaRa;

    public musicManager musicM;
    public AudioSource inquiet;
    public AudioSource dramatic;
    public AudioSource clicked;
    public AudioSource clupIn;
    public AudioSource clupOut;

    /// <summary>
    /// startAnim plays the intro only when the number of registered centerMeOnTitle objects equals
    /// this exactly. With fewer or more, it keeps polling until the logos are skipped.
    /// </summary>
    public int numeroElementi = 1;
    public GameObject mainSceen;
    public CanvasGroup mainDock;
    public canvasGroupFader inputPlayerPanel;
    public canvasGroupFader gameOptionsPanel;
    public canvasGroupFader creditsPanel;
    public Image blackui;
    public Image blurredBordersUI;
    public Image langImage;
    public GameObject skipButtonUI;
    public Text frontUserName;
    public GameObject addButtonUserList;
    public InputField inputFieldUI;
    public Text valMus;
    public Text valSfx;
    public Text gameModeButtonText;
    public Text helpCoolDownText;
    public Slider helCoolDownSlider;
    public Text sparkTimeText;
    public Slider sparkTimeSlider;
    public Slider volumeSliderUI;
    public Slider sfxSliderUI;
    public Sprite[] langFlags;
    public ToggleGroup gruppoUtenti;
    public ToggleGroup gruppoDifficulty;
    public Toggle toggleBase;
    public Toggle skipMinisToggle;
    public Toggle antiTapToggle;
    public Toggle mapAidToggle;
    public Toggle cmbAidToggle;
    public Transform toggleParent;
    public GameObject loadScreen;
    public Text testoTitoloInputPlayer;
    public Text testoOkBtnInputPlayer;
    public Text testoTitoloOpzioniPanel;
    public Text testoDescrVolumeMusica;
    public Text testoDescrVolumeSfx;
    public Text descrSelectLanguage;
    public Text testoOkBtnOpzioni;
    public Text testoCancelBtnOpzioni;
    public Text testoDescrGameMode;
    public Text descrEasyToggle;
    public Text descrNormalToggle;
    public Text descrHardToggle;
    public Text descrCustomToggle;
    public Text descrDettaglioEasy;
    public Text descrDettaglioNormal;
    public Text descrDettaglioHard;
    public Text descrSkipMini;
    public Text descrRandomPenalty;
    public Text descrHelpCoolDown;
    public Text descrSparkFreq;
    public Text descrOkMode;
    public Text descrCancelMode;
    public Text descrUserList;
    public Text descrOkList;
    public Text descrAddList;
    public Text descrDeleteList;
    public Text descrDeleteSure;
    public Text descrOkSure;
    public Text descrCancelSure;
    public Text descrWelcome;
    public Text descrMainChangePlayer;
    public Text testoMainOpzioni;
    public Text descrMainStart;
    public Text descrCredits;
    public Text descrOkCredits;
    public Text descrLingua;
    public Text descrMapAid;
    public Text descrCmbAid;
    public Text descrDiffic;
    public Text descrFBShare;
    public Text descrFBFollow;
    public Text descrTWFollow;
    public GameObject reportLoginSection;
    public GameObject reportSendFormSection;
    public Text descrPlayerName;
    public Text descrBugBtn;
    public Text reportErrorText;
    public Text sendReportTextArea;
    public Text reportLoginTextArea;
    public InputField userInput;
    public InputField userPassword;
    public GameObject sendSavegameBtnGameObj;
    public canvasGroupFader reportPanel;
    public Texture2D cursore;
    public Texture2D cursoreB;
    public Vector2 cursorHotSpot = new Vector2(13, 7);

    /// <summary>
    /// Filled by ready without duplicates. OnSkipLogos deactivates each entry when the intro is
    /// skipped.
    /// </summary>
    private List<centerMeOnTitle> lista = new List<centerMeOnTitle>();

    /// <summary>
    /// Captured in Awake and restored at the start of each scrollCredits, so every scroll starts
    /// from the same place.
    /// </summary>
    private Vector3 creditsOrgPos;
    public RectTransform scrollBase;

    private Animation anima;
    /// <summary>
    /// Volumes are kept in the 0..1 range; the option sliders show them multiplied by ten.
    /// </summary>
    private float volumeMusica;
    private float volumeSfx;
    /// <summary>
    /// The old* fields hold the values seen when a panel opened. The cancel methods copy them back.
    /// </summary>
    private float oldMusVal;
    private float oldSfxVal;

    /// <summary>
    /// The index into this list, langPosition, also indexes langFlags, so the flag sprites must be
    /// in the same order and number at least as many as the list.
    /// </summary>
    private List<string> languages = new List<string>();
    private genericTitleButton lastSelection;
    private int faiTutorial;
    /// <summary>
    /// Ranges from 0 to 3 (easy, normal, hard, custom), mapped to toggle names by difficultyToName.
    /// </summary>
    private int gameDifficulty;
    private int langPosition;
    private int oldDifficultyVal;
    private int oldSparkVal;
    private int sparkVal;
    private int oldHelpTimerVal;
    private int helpTimerVal;
    private int oldLangPosition;

    private int confLang;
    /// <summary>
    /// While false, playGame shows the options panel instead of starting. okOptionsPanel sets it
    /// true and saves it, so later starts skip the panel.
    /// </summary>
    private bool gameOptionDone;
    private bool oldGameOptionDone;
    /// <summary>
    /// Set by playGame. blackFadeEnded does nothing unless it is true, and cancelOptionsPanel
    /// clears it and re-enables the dock.
    /// </summary>
    private bool fromStart;
    private bool introVista;
    private bool oldScreenToggleVal;
    private bool oldCustomCursorVal;
    private bool screenToggleVal;
    /// <summary>
    /// While true, refreshModePanel and refreshOptionsPanel return at once. This lets code set
    /// widgets without their change events overwriting the fields being loaded.
    /// </summary>
    private bool stopMod;
    private bool oldSkipMinisVal;
    private bool skipMinisVal;
    private bool oldAntiTapVal;
    private bool antiTapVal;
    private bool oldMapAidVal;
    private bool mapAidVal;
    private bool oldCmbAidVal;
    private bool cmbAidVal;
    /// <summary>
    /// Starts true, so OnSkipLogos is ignored until letSkip clears it. OnSkipLogos sets it again,
    /// so a skip acts only once.
    /// </summary>
    private bool nomoreskip;
    /// <summary>
    /// Set by setUserChange and cleared by resetNameModified. setUserByOkBtn acts only while it is
    /// false.
    /// </summary>
    private bool nameModified;

    private MobileNativeDialog dialogPopUp;
    private MobileNativeRateUs ratePopUp;
    /// <summary>
    /// Set only by LoginCallback: -1 after an error (and initially), 0 when not logged in, and 1
    /// once a feed post was requested.
    /// </summary>
    private int FBstatus = -1;
    private string androidAppUrl = "market://details?id=ANDROID_PACKAGE_ID";
    private string appleId = "APPLE_APP_ID";

    /// <summary>
    /// Filled from the report input fields. OpenReportPanel turns null into empty so the
    /// empty-string checks in ReportLogin apply.
    /// </summary>
    private string userName;
    private string passWord;
    /// <summary>
    /// The same instance is downloaded, edited and uploaded across the ticket callbacks.
    /// AccountInfoUploaded reads back the status that was set on it before upload.
    /// </summary>
    private AS_AccountInfo accountInfo = new AS_AccountInfo();

    #endregion variables

    #region function

    /// <summary>
    /// Awake runs before Start, so the credits origin and the saveopts survey flag are in place
    /// before Start reads them. A targetFrameRate of -1 asks for the platform default, and a
    /// sleepTimeout of -1 keeps the screen from dimming.
    /// </summary>
    private void Awake()
    {
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        Screen.showCursor = false;
        anima = GetComponent<Animation>();
        Application.targetFrameRate = -1;
        Screen.sleepTimeout = -1;
        confLang = -1;
        fromStart = false;
        nomoreskip = true;
        saveopts.surveyPellaRa = surveyPellaRa;
        creditsOrgPos = scrollBase.localPosition;
    }

    private void cursorChange(Texture2D curs)
    {
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        Screen.showCursor = false;
    }

    public void cursorChange(bool val)
    {
    }

    /// <summary>
    /// LeanTween.cancelAll stops every running tween, not only the credits scroll.
    /// </summary>
    public void resetCredits()
    {
        LeanTween.cancelAll();
    }

    /// <summary>
    /// Resets to the stored origin and then tweens the scroll base's Y to 872.5 over 70 seconds,
    /// after a 5-second delay, at constant speed. When the tween finishes, scrollEnd closes the
    /// panel.
    /// </summary>
    public void scrollCredits()
    {
        resetCredits();
        scrollBase.localPosition = creditsOrgPos;
        LeanTween.moveY(scrollBase, 872.5f, 70).setDelay(5f).setEase(LeanTweenType.linear).setOnComplete(scrollEnd);
    }

    private void scrollEnd()
    {
        LeanTween.cancelAll();
        creditsPanel.getOut();
    }

    /// <summary>
    /// The dock is locked first so repeated clicks cannot start twice. When options are not done
    /// yet, okOptionsPanel calls back into this method with gameOptionDone set, and the second pass
    /// fades out.
    /// </summary>
    public void playGame()
    {
        mainDock.interactable = false;
        fromStart = true;
        if (gameOptionDone)
        {
            doPlayGame();
        }
        else
        {
            playClupIn();
            gameOptionsPanel.getIn();
            oldOptionsPanel();
        }
    }

    /// <summary>
    /// The fade takes 0.25 s, and blackFadeEnded runs at 0.6 s, after the screen is fully black.
    /// </summary>
    private void doPlayGame()
    {
        blackFadeOut(.25f);
        Invoke("blackFadeEnded", .6f);
    }

    public void quitta()
    {
        Application.Quit();
    }

    /// <summary>
    /// Uses the saveopts copy, which Start may have turned off when no link file was found.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (saveopts.surveyPellaRa)
        {
            Application.OpenURL(saveopts.pellaRalink);
        }
    }

    /// <summary>
    /// Application.systemLanguage.ToString yields enum names such as "Italian", which match these
    /// entries. A system language not listed, for example Japanese, falls back to index 0, English.
    /// </summary>
    private void setLangConf()
    {
        languages.Clear();
        languages.Add("English");
        languages.Add("Italian");
        languages.Add("French");
        languages.Add("Spanish");
        languages.Add("German");
        languages.Add("Russian");
        setDataPath();
        langPosition = findLangPosition(Application.systemLanguage.ToString());
        sC.sysLang = languages[langPosition];
    }

    /// <summary>
    /// The order matters: savemeSetup must set the key, extension and path before any saveme load,
    /// and the translation file must be loaded before setLangConf and refreshFlag call babel.trd.
    /// </summary>
    private void Start()
    {
        specificheBuild();
        savemeSetup();  
        if (babel.Traduzione == null)
        {
            babel.Traduzione = new CML(string.Empty);
        }
        babel.Traduzione.LoadFile("indicelingue", saveopts.isResourceEncrypted);
        setLangConf();

        // This branch temporarily points saveme at the game's own folder with the bigfex extension
        // to look for the link file. setDataPath then restores the save folder.
        if (saveopts.surveyPellaRa)
        {
            if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
            {
                saveme.SetPath(Application.dataPath + "/");
            }
            if (Application.platform == RuntimePlatform.Android)
            {
                string percorso = Application.persistentDataPath;
                // Drops the last path segment, so saves go in the parent of persistentDataPath,
                // without a trailing slash.
                percorso = percorso.Substring(0, percorso.LastIndexOf('/'));
                saveme.SetPath(percorso);
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                saveme.SetPath(Application.persistentDataPath);
            }
            ArrayList localDir = new ArrayList(1);
            saveme.SetFileExtension(saveopts.bigfex);
            localDir = saveme.GetLocalFileNames(saveme.GetPath());
            if (localDir.Contains(saveopts.linkName))
            {
                saveme.LoadFile(saveopts.linkName, false);
                saveopts.pellaRalink = saveme.GetData<string>("indirizzo", 0);
            }
            else
            {
                saveopts.surveyPellaRa = false;
            }
            setDataPath();
        }
        // saveExists sets the extension back to myex, undoing the bigfex set by the branch above
        // before the user list is read.
        if (saveExists(saveopts.userList, saveopts.myex))
        {
            saveme.LoadFile(saveopts.userList, saveopts.isSavemeEncrypted);
            saveopts.user = saveme.GetData<string>("attuser", 0);
            saveopts.listaUtenti = saveme.GetData<string>("listuser", 0).Split(new char[]{','},StringSplitOptions.RemoveEmptyEntries).ToList();
            saveme.ClearAll();
            // Also loads the current user's prefs, or defaults when that user has no prefs file.
            refreshUsers();
        }
        else
        {
            defaultPrefs();
        }

        // The menu stays hidden and unclickable until appearMain.
        noclick = true;
        blurredBordersUI.gameObject.SetActive(false);
        mainDock.interactable = false;
        mainDock.blocksRaycasts = false;
        mainDock.alpha = 0f;
        refreshFlag();
        
        // "qck" is a one-shot flag, deleted as soon as it is seen. letSkip must come first,
        // because OnSkipLogos returns early while nomoreskip is set.
        if (PlayerPrefs.HasKey("qck"))
        {
            PlayerPrefs.DeleteKey("qck");
            letSkip();
            OnSkipLogos();
        }
        else
        {
            // Polls every 0.1 s, since centerMeOnTitle objects register through ready at their own
            // pace.
            InvokeRepeating("startAnim", .1f, .1f);
        }
    }

    public void letSkip()
    {
        nomoreskip = false;
    }

    public void OnSkipLogos()
    {
        if (nomoreskip)
        {
            return;
        }
        skipButtonUI.SetActive(false);
        nomoreskip = true;
        lista.ForEach((obj) =>
        {
            obj.gameObject.SetActive(false);
        });
        appearMain();
    }

    public void OnSxLangBtn()
    {
        // Wraps from 0 to the last entry. The choice only updates sC.sysLang and the labels; it is
        // written to disk by savePrefs, and cancelOptionsPanel restores the old one.
        langPosition--;
        if (langPosition < 0)
        {
            langPosition = languages.Count - 1;
        }
        sC.sysLang = languages[langPosition];
        refreshFlag();
    }

    public void OnDxLangBtn()
    {
        // Wraps past the last entry back to 0.
        langPosition++;
        if (langPosition >= languages.Count)
        {
            langPosition = 0;
        }
        sC.sysLang = languages[langPosition];
        refreshFlag();
    }

    /// <summary>
    /// Reached from the intro animation or a skip. It reveals the dock and starts music, then
    /// defers the fade-in and the profile checks by 0.05 s to doAppearMain.
    /// </summary>
    public void appearMain()
    {
        anima.Stop();
        playDramatic();
        blurredBordersUI.gameObject.SetActive(true);
        skipButtonUI.SetActive(false);
        mainDock.interactable = true;
        mainDock.blocksRaycasts = true;
        mainDock.alpha = 1f;
        musicM.beginPlay();
        Invoke("doAppearMain", .05f);
    }

    private void doAppearMain()
    {
        CancelInvoke("doAppearMain");
        blackFadeIn(.1f);
        mainSceen.SetActive(true);
        noclick = false;
        // With no user list on disk, the name-entry panel opens. Otherwise the list is reloaded
        // the same way Start does.
        if (!saveExists(saveopts.userList, saveopts.myex))
        {
            inputPlayerPanel.getIn();
        }
        else
        {
            saveme.LoadFile(saveopts.userList, saveopts.isSavemeEncrypted);
            saveopts.user = saveme.GetData<string>("attuser", 0);
            saveopts.listaUtenti = saveme.GetData<string>("listuser", 0).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            saveme.ClearAll();
            
            // Save-game text files live under persistentDataPath named by profile, not in the
            // saveme folder.
            string filepath = Path.Combine(Application.persistentDataPath, saveopts.user);
            // The rating prompt appears only for a profile that has a game state file, and only
            // until the "canrate" key is written by a rated or declined answer.
            if (File.Exists(filepath + "_gamestate.txt") && !PlayerPrefs.HasKey("canrate"))
            {
                DoAppRate();
            }
            
        }
    }

    private void startAnim()
    {
        // An exact count match is required; see numeroElementi.
        if (lista.Count != numeroElementi)
        {
            return;
        }
        CancelInvoke("startAnim");
        anima.Play();
    }

    private void savemeSetup()
    {
        saveme.SetKey(saveopts.chiave);
        saveme.SetFileExtension(saveopts.myex);
        setDataPath();
    }

    /// <summary>
    /// Windows XP reports major version 5 and uses the shared CommonApplicationData; later
    /// versions, such as 7 with major version 6, use the per-user ApplicationData. Platforms not
    /// listed keep whatever path saveme already has.
    /// </summary>
    private void setDataPath()
    {
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            string myDoc = string.Empty;
            int OsVersion = Environment.OSVersion.Version.Major;
            if (OsVersion <= 5)//xp
            {
                myDoc = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            }
            else//vista and greater
            {
                myDoc = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            }
            // Creates the company/save folder on first run so later saveme writes have a
            // directory.
            string saveFoldPath = myDoc +"/"+ saveopts.companyFolderName + "/" + saveopts.saveFolderName;
            if (!Directory.Exists(saveFoldPath))
            {
                Directory.CreateDirectory(saveFoldPath);
            }
            saveme.SetPath(saveFoldPath +"/");
        }
        else if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
        {
            string savePath = Application.persistentDataPath + "/" + saveopts.companyFolderName + "/" + saveopts.saveFolderName;
            if (!Directory.Exists(savePath))
            {
                Directory.CreateDirectory(savePath);
            }
            saveme.SetPath(savePath +"/");
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            string percorso = Application.persistentDataPath;
            percorso = percorso.Substring(0, percorso.LastIndexOf('/'));
            saveme.SetPath(percorso);
            Debug.Log(percorso);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            saveme.SetPath(Application.persistentDataPath);
        }
    }

    /// <summary>
    /// Lists the files in saveme's current path and checks for the name. As a side effect it leaves
    /// saveme's extension set to estenz.
    /// </summary>
    private bool saveExists(string nome, string estenz)
    {
        ArrayList localDir = new ArrayList(1);
        saveme.SetFileExtension(estenz);
        localDir = saveme.GetLocalFileNames(saveme.GetPath());
        return localDir.Contains(nome);
    }

    /// <summary>
    /// Only sets fields and applies volumes; nothing is written until the next savePrefs.
    /// gameOptionDone is false here, so a new profile sees the options panel before its first
    /// start.
    /// </summary>
    private void defaultPrefs()
    {
        faiTutorial = 1;
        volumeMusica = .5f;
        volumeSfx = 1f;
        musicM.setMusicVolumeOnly(volumeMusica);
        musicM.setMusicVolume(volumeMusica);
        musicM.sfxVol = volumeSfx;
        gameOptionDone = false;
        introVista = false;
        screenToggleVal = true;
        sC.doChangeCursor = true;
        sC.sysLang = languages[langPosition];
        gameDifficulty = 0;//default easy
        skipMinisVal = true;
        antiTapVal = true;
        helpTimerVal = 10;
        sparkVal = 15;
        mapAidVal = true;
        cmbAidVal = true;
        refreshFlag();
    }

    private void loadPrefs()
    {
        // The prefs file is named after the profile, as user + "_" + userPrefs, so saveopts.user
        // must be set before calling.
        if (!saveExists(saveopts.user + "_" + saveopts.userPrefs, saveopts.myex))
        {
            defaultPrefs();
        }
        else
        {
            saveme.LoadFile(saveopts.user + "_" + saveopts.userPrefs, saveopts.isSavemeEncrypted);
            volumeMusica = saveme.GetData<float>("musicvolume", 0);
            volumeSfx = saveme.GetData<float>("sfxvolume", 0);
            faiTutorial = saveme.GetData<int>("playtutorial", 0);
            gameDifficulty = saveme.GetData<int>("difficulty", 0);
            // The language is stored by name and mapped back to an index; a name no longer in the
            // list maps to 0.
            langPosition = findLangPosition(saveme.GetData<string>("language", 0));
            gameOptionDone = saveme.GetData<bool>("options", 0);
            introVista = saveme.GetData<bool>("introvista", 0);
            screenToggleVal = saveme.GetData<bool>("isfullscreen", 0);
            sC.doChangeCursor = saveme.GetData<bool>("iscustomcursor", 0);
            skipMinisVal = saveme.GetData<bool>("skipminigames", 0);
            antiTapVal = saveme.GetData<bool>("penaltytap", 0);
            helpTimerVal = saveme.GetData<int>("helpcooldown", 0);
            sparkVal = saveme.GetData<int>("rndhintcooldown", 0);
            mapAidVal = saveme.GetData<bool>("mapaid", 0);
            cmbAidVal = saveme.GetData<bool>("cmbaid", 0);
            musicM.setMusicVolumeOnly(volumeMusica);
            musicM.setMusicVolume(volumeMusica);
            musicM.sfxVol = volumeSfx;
            sC.sysLang = languages[langPosition];
            saveme.ClearAll();
            refreshFlag();
        }
    }

    private void savePrefs()
    {
        // Clearing first means the file holds exactly these fifteen keys, which must match the
        // names loadPrefs reads.
        saveme.ClearAll();
        saveme.AddData<float>(volumeMusica, "musicvolume", 0);
        saveme.AddData<float>(volumeSfx, "sfxvolume", 0);
        saveme.AddData<int>(faiTutorial, "playtutorial", 0);
        saveme.AddData<int>(gameDifficulty, "difficulty", 0);
        saveme.AddData<string>(languages[langPosition], "language", 0);
        saveme.AddData<bool>(gameOptionDone, "options", 0);
        saveme.AddData<bool>(introVista, "introvista", 0);
        saveme.AddData<bool>(screenToggleVal, "isfullscreen", 0);
        saveme.AddData<bool>(sC.doChangeCursor, "iscustomcursor", 0);
        saveme.AddData<bool>(skipMinisVal, "skipminigames", 0);
        saveme.AddData<bool>(antiTapVal, "penaltytap", 0);
        saveme.AddData<int>(helpTimerVal, "helpcooldown", 0);
        saveme.AddData<int>(sparkVal, "rndhintcooldown", 0);
        saveme.AddData<bool>(mapAidVal, "mapaid", 0);
        saveme.AddData<bool>(cmbAidVal, "cmbaid", 0);
        saveme.SaveFile(saveopts.user + "_" + saveopts.userPrefs, saveopts.isSavemeEncrypted);
        musicM.sfxVol = volumeSfx;
        musicM.ling = languages[langPosition];
        sC.sysLang = languages[langPosition];
        refreshFlag();
    }

    /// <summary>
    /// Rewrites the whole user list file: the active profile under "attuser" and all names under
    /// "listuser".
    /// </summary>
    private void saveUsers()
    {
        saveme.ClearAll();
        saveme.AddData<string>(saveopts.user, "attuser", 0);
        // Names are joined with commas and split on commas when read, so a name with a comma comes
        // back as several profiles.
        saveme.AddData<string>(string.Join(",", saveopts.listaUtenti.ToArray()), "listuser", 0);
        saveme.SaveFile(saveopts.userList, saveopts.isSavemeEncrypted);
    }

    /// <summary>
    /// The strings are the GameObject names of the difficulty toggles; any other name yields 0,
    /// easy.
    /// </summary>
    private int nameToDifficulty(string val)
    {
        int id = 0;
        switch (val)
        {
            case "easy":
                id = 0;
                break;

            case "normal":
                id = 1;
                break;

            case "hard":
                id = 2;
                break;

            case "custom":
                id = 3;
                break;
        }
        return id;
    }

    /// <summary>
    /// Values outside 0..3 fall back to "easy".
    /// </summary>
    private string difficultyToName(int val)
    {
        string nome = "easy";
        switch (val)
        {
            case 0:
                nome = "easy";
                break;

            case 1:
                nome = "normal";
                break;

            case 2:
                nome = "hard";
                break;

            case 3:
                nome = "custom";
                break;
        }
        return nome;
    }

    /// <summary>
    /// LINQ First throws on an empty sequence, so at least one toggle in the group must be on.
    /// </summary>
    public int checkDifficulty()
    {
        var activeToggles = gruppoDifficulty.ActiveToggles();
        Toggle activeT = activeToggles.First();
        string val = activeT.name;
        return nameToDifficulty(val);
    }

    public void oldDifficulty()
    {
        // With stopMod set, the isOn and value assignments below do not run refreshModePanel and
        // overwrite the fields with half-set widgets.
        stopMod = true;
        oldDifficultyVal = gameDifficulty;
        string val = difficultyToName(oldDifficultyVal);
        // Turns on exactly the toggle whose name matches the stored difficulty; for example, 2
        // gives "hard".
        Toggle[] child = gruppoDifficulty.gameObject.GetComponentsInChildren<Toggle>();
        foreach (Toggle x in child)
        {
            if (x.name == val)
            {
                x.isOn = true;
            }
            else
            {
                x.isOn = false;
            }
        }
        oldCustomCursorVal = sC.doChangeCursor;
        oldAntiTapVal = antiTapVal;
        antiTapToggle.isOn = antiTapVal;
        oldSkipMinisVal = skipMinisVal;
        skipMinisToggle.isOn = skipMinisVal;
        oldMapAidVal = mapAidVal;
        mapAidToggle.isOn = mapAidVal;
        oldCmbAidVal = cmbAidVal;
        cmbAidToggle.isOn = cmbAidVal;
        oldHelpTimerVal = helpTimerVal;
        helCoolDownSlider.value = helpTimerVal;
        oldSparkVal = sparkVal;
        sparkTimeSlider.value = sparkVal;
        helpCoolDownText.text = helCoolDownSlider.value.ToString() + " s";
        sparkTimeText.text = sparkTimeSlider.value.ToString() + " s";
        stopMod = false;
    }

    /// <summary>
    /// Restores the fields only. The widgets are set again from them the next time oldDifficulty
    /// runs.
    /// </summary>
    public void cancelDifficulty()
    {
        stopMod = true;
        gameDifficulty = oldDifficultyVal;
        sC.doChangeCursor = oldCustomCursorVal;
        antiTapVal = oldAntiTapVal;
        skipMinisVal = oldSkipMinisVal;
        helpTimerVal = oldHelpTimerVal;
        sparkVal = oldSparkVal;

        mapAidVal = oldMapAidVal;
        cmbAidVal = oldCmbAidVal;

        stopMod = false;
    }

    /// <summary>
    /// Builds rich text: the translated label, a colon, then the mode name in white. For example, 1
    /// gives the label followed by the normal-mode name inside a white color tag.
    /// </summary>
    private string DisplayModo(int val)
    {
        string fine=babel.trd("l002009") + ": <color=white>";
        string name = difficultyToName(val);
        string txt = string.Empty;
        switch (name)
        {
            case "easy":
                txt = babel.trd("l002010");
                break;

            case "normal":
                txt = babel.trd("l002011");
                break;

            case "hard":
                txt = babel.trd("l002012");
                break;

            case "custom":
                txt = babel.trd("l002013");
                break;
        }
        fine += txt + "</color>";
        return fine;
    }

    /// <summary>
    /// Reads the active toggle and saves all prefs immediately, not only the difficulty.
    /// </summary>
    public void selectDifficulty()
    {
        gameDifficulty = checkDifficulty();
        gameModeButtonText.text = DisplayModo(gameDifficulty);
        savePrefs();
    }

    public void refreshModePanel()
    {
        if (stopMod)
        {
            return;
        }
        stopMod = true;
        stopMod = false;

        antiTapVal = antiTapToggle.isOn;
        skipMinisVal = skipMinisToggle.isOn;
        mapAidVal = mapAidToggle.isOn;
        cmbAidVal = cmbAidToggle.isOn;
        // Slider values are truncated to whole seconds; for example, 12.7 becomes 12.
        helpTimerVal = (int)helCoolDownSlider.value;
        sparkVal = (int)sparkTimeSlider.value;
        helpCoolDownText.text = helCoolDownSlider.value.ToString() + " s";
        sparkTimeText.text = sparkTimeSlider.value.ToString() + " s";
    }

    public void resetNameModified()
    {
        nameModified = false;
    }

    public void setUserChange()
    {
        nameModified = true;
    }

    /// <summary>
    /// When the field was edited, it returns without doing anything. Otherwise it forces the
    /// default name "Player".
    /// </summary>
    public void setUserByOkBtn()
    {
        if (nameModified)
        {
            return;
        }
        inputFieldUI.text = "Player";
        setUser();
    }

    public void setUser()
    {
        // An empty name becomes "Player". An existing name is not added again but still becomes
        // the current profile.
        saveopts.user = inputFieldUI.text;
        if (saveopts.user == string.Empty)
        {
            saveopts.user = "Player";
        }
        if (!saveopts.listaUtenti.Contains(saveopts.user))
        {
            saveopts.listaUtenti.Add(saveopts.user);
        }
        // refreshUsers loads the chosen profile's prefs (or defaults), then saveUsers writes the
        // list with the new current user.
        refreshUsers();
        saveUsers();
        inputFieldUI.text = string.Empty;
    }

    /// <summary>
    /// Returns the label text of the active toggle, which refreshUsers sets to the profile name.
    /// </summary>
    private string checkUserSelected()
    {
        var activeToggles = gruppoUtenti.ActiveToggles();
        Toggle activeT = activeToggles.First();
        return activeT.GetComponentInChildren<Text>().text;
    }

    public void deleteUser()
    {
        string elem = checkUserSelected();
        // The index is taken before removal so a neighbour can be chosen.
        int pos = saveopts.listaUtenti.FindIndex(x => x.Equals(elem));
        saveopts.listaUtenti.Remove(elem);
        // Removes the profile's prefs and its three save-game files. File.Delete does not throw
        // when a file is absent.
        saveme.DeleteFile(elem + "_" + saveopts.userPrefs);

        string filepath = Path.Combine(Application.persistentDataPath, elem);
        File.Delete(filepath + "_gamestate.txt");
        File.Delete(filepath + "_actionlist.txt");
        File.Delete(filepath + "_combinerlist.txt");

        if (saveopts.listaUtenti.Count() != 0)
        {
            // Picks the previous profile, or the one that moved into the same slot when the first
            // was deleted. For example, deleting B from [A,B,C] at index 1 selects A, and deleting
            // A at index 0 selects B.
            if ((pos - 1) >= 0)
            {
                pos--;
            }
            saveopts.user = saveopts.listaUtenti[pos];
            refreshUsers();
            saveUsers();
        }
        else
        {
            // With no profiles left, the list file is removed and name entry is required again.
            saveme.DeleteFile(saveopts.userList);
            inputPlayerPanel.getIn();
        }
    }

    public void selectUser()
    {
        saveopts.user = checkUserSelected();
        refreshUsers();
        saveUsers();
    }

    private void refreshUsers()
    {
        // Loads the current user's prefs before rebuilding the list, so the toggles and labels
        // reflect that profile.
        frontUserName.text = saveopts.user;
        loadPrefs();
        //PulisciLista
        EventTrigger trigger;
        // Iterates children back to front because destroyed objects are only removed at the end of
        // the frame.
        for (int x = toggleParent.childCount - 1; x >= 0; x--)
        {
            GameObject tempObj = toggleParent.GetChild(x).gameObject;
            trigger = tempObj.GetComponent<EventTrigger>();
            for (int i = 0; i < trigger.delegates.Count(); i++)
            {
                trigger.delegates.RemoveAt(i);
            }

            Destroy(tempObj);
            
            
        }
        saveopts.listaUtenti.ForEach((obj) =>
            {
                // Creates one toggle per profile under toggleParent, resets its scale after
                // parenting, and puts it in gruppoUtenti with only the current user switched on.
                Toggle tempTog = (Toggle)Instantiate(toggleBase);
                tempTog.transform.SetParent(toggleParent);
                tempTog.transform.localScale = Vector3.one;
                tempTog.GetComponentInChildren<Text>().text = obj;
                if (obj == saveopts.user)
                {
                    tempTog.isOn = true;
                }
                else
                {
                    tempTog.isOn = false;
                }
                tempTog.group = gruppoUtenti;
                trigger = tempTog.GetComponent<EventTrigger>();
                // Each toggle gets pointer enter and exit entries that call cursorChange with
                // false and true.
                EventTrigger.Entry entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerEnter;
                entry.callback.AddListener((eventData) => { cursorChange(false); });
                trigger.delegates.Add(entry);

                entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerExit;
                entry.callback.AddListener((eventData) => { cursorChange(true); });
                trigger.delegates.Add(entry);
            });

        // Exactly five profiles hide the add button; any other count shows it.
        if (saveopts.listaUtenti.Count == 5)
        {
            addButtonUserList.SetActive(false);
        }
        else
        {
            addButtonUserList.SetActive(true);
        }
    }

    public void loadGame()
    {
        if (AbbandonaScena != null)
        {
            AbbandonaScena(null, null);
        }
    }

    private void specificheBuild()
    {
    }

    /// <summary>
    /// Volume 0..1 maps to slider 0..10 and a percent label; for example, 0.5 gives slider 5 and
    /// "50%". stopMod keeps the slider assignments from running refreshOptionsPanel.
    /// </summary>
    public void oldOptionsPanel()
    {
        stopMod = true;
        oldLangPosition = langPosition;
        oldMusVal = volumeMusica;
        oldSfxVal = volumeSfx;
        oldScreenToggleVal = screenToggleVal;
        oldCustomCursorVal = sC.doChangeCursor;
        volumeSliderUI.value = oldMusVal * 10f;
        sfxSliderUI.value = oldSfxVal * 10f;
        valMus.text = (volumeSliderUI.value * 10f).ToString(string.Empty) + "%";
        valSfx.text = (sfxSliderUI.value * 10f).ToString(string.Empty) + "%";
        refreshFlag();
        gameModeButtonText.text = DisplayModo(gameDifficulty);
        oldGameOptionDone = gameOptionDone;
        stopMod = false;
    }

    /// <summary>
    /// Restores every value captured by oldOptionsPanel, including fullscreen and cursor mode. When
    /// the panel came from playGame, it also ends that start attempt and unlocks the dock.
    /// </summary>
    public void cancelOptionsPanel()
    {
        stopMod = true;
        langPosition = oldLangPosition;
        sC.sysLang = languages[langPosition];
        refreshFlag();
        volumeMusica = oldMusVal;
        volumeSfx = oldSfxVal;
        musicM.sfxVol = volumeSfx;
        musicM.setMusicVolume(volumeMusica);
        screenToggleVal = oldScreenToggleVal;
        sC.doChangeCursor = oldCustomCursorVal;
        gameOptionDone = oldGameOptionDone;
        if (fromStart)
        {
            fromStart = false;
            mainDock.interactable = true;
        }
        Screen.fullScreen = screenToggleVal;
        stopMod = false;
    }

    /// <summary>
    /// When the panel was opened by playGame, calling playGame again now takes the gameOptionDone
    /// branch and fades out.
    /// </summary>
    public void okOptionsPanel()
    {
        gameOptionDone = true;
        savePrefs();
        if (fromStart)
        {
            playGame();
        }
    }

    /// <summary>
    /// Applies the slider values live; for example, slider 7 gives volume 0.7 and "70%". The
    /// settings are kept until OK saves them or cancel restores them.
    /// </summary>
    public void refreshOptionsPanel()
    {
        if (stopMod)
        {
            return;
        }
        sC.sysLang = languages[langPosition];

        volumeMusica = volumeSliderUI.value / 10f;
        volumeSfx = sfxSliderUI.value / 10f;
        valMus.text = (volumeSliderUI.value * 10f).ToString(string.Empty) + "%";
        valSfx.text = (sfxSliderUI.value * 10f).ToString(string.Empty) + "%";
        musicM.sfxVol = volumeSfx;
        musicM.setMusicVolume(volumeMusica);
        if (!sC.doChangeCursor)
        {
            cursorChange(cursore);
        }
        Screen.fullScreen = screenToggleVal;
    }

    /// <summary>
    /// Called after every change to langPosition or sC.sysLang so the flag and all panel labels are
    /// fetched again through babel.trd.
    /// </summary>
    private void refreshFlag()
    {
        langImage.sprite = langFlags[langPosition];
        gameModeButtonText.text = DisplayModo(gameDifficulty);

        testoTitoloInputPlayer.text = babel.trd("l002000");
        // One shared translation fills every OK button label.
        testoOkBtnInputPlayer.text = descrOkCredits.text = descrOkMode.text = descrOkList.text =
            descrOkSure.text = testoOkBtnOpzioni.text= babel.trd("l002001");
        testoTitoloOpzioniPanel.text = babel.trd("l002002");
        testoDescrVolumeMusica.text = babel.trd("l002003");
        testoDescrVolumeSfx.text = babel.trd("l002004");
        descrSelectLanguage.text = babel.trd("l002007");
        testoCancelBtnOpzioni.text = descrCancelMode.text = descrCancelSure.text = babel.trd("l002008");
        testoDescrGameMode.text = babel.trd("l002009");
        descrEasyToggle.text = babel.trd("l002010");
        descrNormalToggle.text = babel.trd("l002011");
        descrHardToggle.text = babel.trd("l002012");
        descrCustomToggle.text = babel.trd("l002013");
        descrDettaglioEasy.text = babel.trd("l002014").Replace("@", "\n");
        descrDettaglioNormal.text = babel.trd("l002015").Replace("@", "\n");
        descrDettaglioHard.text = babel.trd("l002016").Replace("@", "\n");
        descrSkipMini.text = babel.trd("l002017");
        descrRandomPenalty.text = babel.trd("l002018");
        descrHelpCoolDown.text = babel.trd("l002019");
        descrSparkFreq.text = babel.trd("l002020");
        descrUserList.text = babel.trd("l002021");
        descrAddList.text = babel.trd("l002022");
        descrDeleteList.text = babel.trd("l002023");
        descrDeleteSure.text = babel.trd("l002024");
        descrWelcome.text = babel.trd("l002025");
        descrMainChangePlayer.text = babel.trd("l002026");
        testoMainOpzioni.text = babel.trd("l002027");
        descrMainStart.text = babel.trd("l002029");
        descrCredits.text = babel.trd("l002030");
        descrLingua.text = babel.trd("l002031");
        descrMapAid.text = babel.trd("l002035");
        descrCmbAid.text = babel.trd("l002036");
        descrDiffic.text = babel.trd("l002084");
        descrFBShare.text = babel.trd("l002087");
        descrFBFollow.text = babel.trd("l002086A");
        descrTWFollow.text = babel.trd("l002086A");
        descrBugBtn.text = babel.trd("l002093");
    }

    /// <summary>
    /// Returns 0 (English) for any name not in the list.
    /// </summary>
    private int findLangPosition(string val)
    {
        if (languages.Contains(val))
        {
            return languages.IndexOf(val);
        }
        return 0;
    }

    public void playClick()
    {
        // Skips the click when one is already playing, so rapid clicks don't stack.
        if (!clicked.isPlaying)
        {
            clicked.slPlayPlain(volumeSfx);
        }
    }

    public void playClupIn()
    {
        clupIn.slPlayPlain(volumeSfx);
    }

    public void playClupOut()
    {
        clupOut.slPlayPlain(volumeSfx);
    }

    /// <summary>
    /// Switches music stingers: dramatic starts at music volume and the inquiet loop stops.
    /// </summary>
    public void playDramatic()
    {
        dramatic.slPlayPlain(volumeMusica);
        inquiet.slStop();
    }

    public void playInquietant()
    {
        inquiet.slPlayPlain(volumeMusica);
    }

    public void playMusic()
    {
        // Cancels any pending Invoke of itself before starting the music manager.
        CancelInvoke("playMusic");
        musicM.beginPlay();
    }

    /// <summary>
    /// Registration by intro elements. Repeated calls by the same object are ignored, so the count
    /// startAnim checks is of distinct objects.
    /// </summary>
    public void ready(centerMeOnTitle obj)
    {
        if (!lista.Contains(obj))
        {
            lista.Add(obj);
        }
    }

    /// <summary>
    /// Runs only for a start begun in playGame. The first start marks the intro as seen, saves it
    /// and loads "testa"; later starts load "loader".
    /// </summary>
    private void blackFadeEnded()
    {
        if (!fromStart)
        {
            return;
        }
        loadGame();
        if (!musicM.hasBegun)
        {
            playMusic();
        }
        cursorChange(cursore);
        if (introVista)
        {
            Application.LoadLevel("loader");
        }
        else
        {
            introVista = true;
            savePrefs();
            Application.LoadLevel("testa");
        }
        CancelInvoke("blackFadeEnded");
    }

    public void blackFadeIn(float durata = .5f)
    {
        // Fading alpha to 0 reveals the scene. The true argument makes the fade ignore
        // Time.timeScale.
        blackui.CrossFadeAlpha(0f, durata, true);
    }

    public void blackFadeOut(float durata = .5f)
    {
        blackui.CrossFadeAlpha(1f, durata, true);
    }

    /// <summary>
    /// 0 posts a Facebook share, 1 and 2 open external pages, 3 shows the rating prompt, and other
    /// values do nothing.
    /// </summary>
    public void SocialButton(int val)
    {
        switch (val)
        {
            case 0:
                DoFacebookShare();//fb share
                break;
            case 1:
                Application.OpenURL("https://www.facebook.com/lorvevik");//fb follow
                break;
            case 2:
                Application.OpenURL("https://twitter.com/lorvevik_off");
                break;
            case 3:
                DoAppRate();
                break;
        }
    }

    private void DoAppRate()
    {
        string title = babel.trd("l002089");
        string msg = babel.trd("l002089A");
        string yes = babel.trd("l002090");
        string later = babel.trd("l002092");
        string no = babel.trd("l002091");
        // The popup gets translated title, message and button texts plus the store identifiers,
        // and OnRatePopUpClose handles the answer.
        ratePopUp = new MobileNativeRateUs(title, msg, yes, later, no);
        ratePopUp.SetAppleId(appleId);
        ratePopUp.SetAndroidAppUrl(androidAppUrl);
        ratePopUp.OnComplete += OnRatePopUpClose;
        ratePopUp.Start();
    }

    private void OnRatePopUpClose(MNDialogResult result)
    {
        // The handler detaches itself. A rated or declined answer writes "canrate" so doAppearMain
        // stops prompting; any other result leaves it unset, so the prompt returns next time the
        // menu appears.
        ratePopUp.OnComplete -= OnRatePopUpClose;
        switch (result)
        {
            case MNDialogResult.RATED:
                PlayerPrefs.SetInt("canrate", 1);
                break;
            case MNDialogResult.DECLINED:
                PlayerPrefs.SetInt("canrate", 1);
                break;
        }
    }

    private void DoFacebookShare()
    {
        // Initializes the Facebook SDK on first use; otherwise it goes straight on to login.
        if (!FB.IsInitialized)
        {
            FB.Init(OnInitComplete, OnHideUnity);
        }
        else
        {
            OnInitComplete();
        }
    }

    private void OnInitComplete()
    {
        // Asks for publish permission when not logged in. When already logged in, it passes an
        // empty FBResult so the same callback posts the feed.
        if (!FB.IsLoggedIn)
        {
            FB.Login("publish_actions", LoginCallback);
        }
        else
        {
            LoginCallback(new FBResult(string.Empty));
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
        Debug.Log("Is game showing? " + isGameShown);
    }

    private void LoginCallback(FBResult result)
    {
        // Any error takes precedence; a cancelled login leaves the user logged out and the status
        // at 0.
        if (result.Error != null)
        {
            FBstatus = -1;
        }
        else if (!FB.IsLoggedIn)
        {
            FBstatus = 0;
        }
        else
        {
            FBstatus = 1;
            FB.Feed(
                string.Empty,
                link: "http://onelink.to/crjke8",
                linkName: "Occultus - Mediterranean Cabal",
                linkCaption: "A Sicilian mystery adventure",
                picture: "http://www.sylphelabs.com/public/omcbnr00.jpg"
                );
        }
    }

    public void OpenReportPanel()
    {
        string bug = string.Empty;
        // "brep" holds the profile whose save was sent with a ticket. If that profile no longer
        // exists, the key is dropped and the current user is shown instead.
        bool hasBug = PlayerPrefs.HasKey("brep");
        if (userName == null)
        {
            userName = string.Empty;
        }
        if (passWord == null)
        {
            passWord = string.Empty;
        }
        playClupIn();
        if (hasBug)
        {
            bug = PlayerPrefs.GetString("brep");
            if (!saveopts.listaUtenti.Contains(bug))
            {
                PlayerPrefs.DeleteKey("brep");
                hasBug = false;
                descrPlayerName.text = "user profile: " + saveopts.user;
            }
            else
            {
                descrPlayerName.text = "user profile: " + bug;
            }
        }
        else
        {
            descrPlayerName.text = "user profile: " + saveopts.user;
        }
        // The panel always opens on the login section.
        SpegniFormAccendiLogin();
        reportPanel.getIn();
    }

    public void SpegniFormAccendiLogin()
    {
        // The login section and the ticket form are exclusive; each method shows one and hides the
        // other and clears the error line.
        reportLoginTextArea.text = "The technical assistance is only supported in English, if you need assistance please send us an email." +
            "\nIf you submitted a request, please check your email until you will receive login informations to use below." +
            "\nVery important: DO NOT DELETE the user profile for which you require assistance. Thank you.";
        reportErrorText.text = string.Empty;
        reportLoginSection.SetActive(true);
        reportSendFormSection.SetActive(false);
    }

    public void SpegniLoginAccendiForm()
    {
        reportErrorText.text = string.Empty;
        sendReportTextArea.text =
            "The Bug Report procedure is only supported in English.\n" +
            "\nStuck / Did you find a bug? Procede to the next step:" +
            "\nOpen a ticket by pushing the \"Create Ticket\" button; we will get you to an email web form." +
            "\nFill the form on our website and tell us about the issue." +
            "\nWait for an answer email.";
        reportLoginSection.SetActive(false);
        reportSendFormSection.SetActive(true);
    }

    public void OpenContactWebForm()
    {
        CloseReportPanel();
        Application.OpenURL("http://www.sylphelabs.com/occultusmcbugreport/");
    }

    private void CloseReportPanel()
    {
        playClupOut();
        reportPanel.getOut();
    }

    public void SetReportUser()
    {
        userName = userInput.text;
    }

    public void SetReportPassword()
    {
        passWord = userPassword.text;
    }

    public void ReportLogin()
    {
        // Requires a non-empty username containing "@" and a non-empty password before any network
        // call.
        if (userName == string.Empty || !userName.Contains("@") || passWord == string.Empty)
        {
            reportErrorText.text = "Error: username / password invalid.";
            return;
        }
        AS_MySQLFieldMethods.TryToLogin(userName, passWord, LoginAttempted);
    }

    private void LoginAttempted(string callbackMessage)
    {
        // A success message is the numeric user id, which Convert.ToInt32 parses for the download.
        if (AS_ErrorHandling.IsAnError(callbackMessage))
        {
            // if there was a login error, inform the user
            reportErrorText.text = callbackMessage;
            return;
        }
        else
        {
            // else we are logged in!  Let's download our user account info
            int userID = Convert.ToInt32(callbackMessage);
            AS_MySQLFieldMethods.TryToDownload(accountInfo, userID, AccountInfoDownloaded);
        }
    }

    // After a successful login, this method gets called to download the user's account info
    private void AccountInfoDownloaded(string message)
    {
        // Ticket handling depends on the server status. 0 uploads the current profile's save, 1 is
        // pending, 2 writes the returned save back, 3 reports the result, and 4 means no open
        // ticket. Statuses 1 to 3 check that the ticket's profile still exists locally.
        if (message.ToLower().Contains("error"))
        {
            reportErrorText.text = message;
            return;
        }
        else
        {
            int userIndx = Convert.ToInt32(AS_MySQLFieldMethods.GetFieldValue(accountInfo, "id"));
            int status = Convert.ToInt32(AS_MySQLFieldMethods.GetFieldValue(accountInfo, "status"));
            string profile = accountInfo.customInfo.pname;

            switch (status)
            {
                case 0:
                    string currentProfile=saveopts.user;
                    string FilePathStart = Path.Combine(Application.persistentDataPath, currentProfile);
                    // All three save files are read, so with status 0 the game state file decides
                    // whether to upload, and the other two must also exist.
                    if (!File.Exists(FilePathStart + "_gamestate.txt"))
                    {
                        reportErrorText.text = "You don't have a save game for this player profile. The ticket will be deleted.";
                        ChiudiFase(userIndx, "4");
                    }
                    else
                    {
                        // Remembers which profile was uploaded, so OpenReportPanel can show it on
                        // later visits.
                        PlayerPrefs.SetString("brep", currentProfile);
                        string gstate = File.ReadAllText(FilePathStart + "_gamestate.txt");
                        string alist = File.ReadAllText(FilePathStart + "_actionlist.txt");
                        string clist = File.ReadAllText(FilePathStart + "_combinerlist.txt");
                        //stato = 1, ho aperto un ticket e mi sono stati forniti login, adesso invio il mio savegame

                        AS_MySQLFieldMethods.SetFieldValue(accountInfo, "status", "1");
                        accountInfo.customInfo.pname = currentProfile;
                        accountInfo.customInfo.gstate = gstate;
                        accountInfo.customInfo.alist = alist;
                        accountInfo.customInfo.clist = clist;
                        accountInfo.customInfo.msg = "none";
                        AS_MySQLFieldMethods.TryToUpload(accountInfo, userIndx, AccountInfoUploaded);
                    }
                    break;
                case 1://attendo che io faccia qualcosa
                    if (saveopts.listaUtenti.Contains(accountInfo.customInfo.pname))
                    {
                        reportErrorText.text = "Your ticket is still pending. We will send you an email as soon as we process it.";
                    }
                    else
                    {
                        reportErrorText.text = "Can't find player: " + accountInfo.customInfo.pname + ". The ticked will be deleted.";
                        ChiudiFase(userIndx, "4");
                    }
                    break;
                case 2:
                    // Siamo pronti per il Download
                    if (saveopts.listaUtenti.Contains(accountInfo.customInfo.pname))
                    {
                        string FilePath = Path.Combine(Application.persistentDataPath, accountInfo.customInfo.pname);
                        // FileMode.Create truncates any existing file before the server's text is
                        // written with a trailing newline. Status 3 is then set.
                        StreamWriter sw = new StreamWriter(File.Open(FilePath + "_gamestate.txt", FileMode.Create));
                        sw.WriteLine(accountInfo.customInfo.gstate);
                        sw.Close();
                        sw = new StreamWriter(File.Open(FilePath + "_actionlist.txt", FileMode.Create));
                        sw.WriteLine(accountInfo.customInfo.alist);
                        sw.Close();
                        sw = new StreamWriter(File.Open(FilePath + "_combinerlist.txt", FileMode.Create));
                        sw.WriteLine(accountInfo.customInfo.clist);
                        sw.Close();
                        ChiudiFase(userIndx, "3");
                    }
                    else
                    {
                        reportErrorText.text = "Can't find player: " + accountInfo.customInfo.pname + ". The ticked will be deleted.";
                        ChiudiFase(userIndx, "4");
                    }
                    break;

                case 3:
                    // Il mio Download è andato a buon fine, aspetto il mio savegame
                    if (saveopts.listaUtenti.Contains(accountInfo.customInfo.pname))
                    {
                        reportErrorText.text = "Got a new issue? Please send us a new email, otherwise select player " + accountInfo.customInfo.pname + " to continue play.";
                        if (accountInfo.customInfo.msg != "none")
                        {
                            reportLoginTextArea.text ="\n" + accountInfo.customInfo.msg;
                        }
                    }
                    else
                    {
                        reportErrorText.text = "You don't have an opened ticket. Please send us a new email to open a new one.";
                    }
                    // Status 3 is acknowledged once, after which the ticket is closed with 4.
                    ChiudiFase(userIndx, "4");
                    break;

                case 4:
                    // Non ho niente da fare, mi viene richiesto di mandare una Email
                    reportErrorText.text = "You don't have an opened ticket. Please send us a new email to open a new one.";
                    // Nothing is pending, so the remembered uploaded profile is forgotten.
                    PlayerPrefs.DeleteKey("brep");
                    break;
            }
        }
    }

    /// <summary>
    /// Status is sent as a string. The save payload is emptied so it is not uploaded again, and
    /// closing with "4" also clears the profile name.
    /// </summary>
    private void ChiudiFase(int id, string newStatus)
    {
        AS_MySQLFieldMethods.SetFieldValue(accountInfo, "status", newStatus);
        if (newStatus == "4")
        {
            accountInfo.customInfo.pname = string.Empty;
            accountInfo.customInfo.clist = "none";
        }
        accountInfo.customInfo.gstate = string.Empty;
        accountInfo.customInfo.alist = string.Empty;
        accountInfo.customInfo.clist = string.Empty;
        AS_MySQLFieldMethods.TryToUpload(accountInfo, id, AccountInfoUploaded);
    }

    private void AccountInfoUploaded(string message)
    {
        if (message.ToLower().Contains("error"))
        {
            reportErrorText.text = "Error: " + message;
            return;
        }
        else
        {
            // Reads back the status set just before the upload to choose the message. Status 3 and
            // 4 both drop "brep", since no ticket remains open.
            int newStatus = Convert.ToInt32(AS_MySQLFieldMethods.GetFieldValue(accountInfo, "status"));
            switch (newStatus)
            {
                case 1:
                    reportErrorText.text = "Your game data have been correctly uploaded, please wait until we process them. We will send you an email.";
                    break;
                case 3:
                    reportErrorText.text = "Your game has been fixed, select player " + accountInfo.customInfo.pname + " to continue play.";
                    if (accountInfo.customInfo.msg != "none")
                    {
                        reportLoginTextArea.text = "\n" + accountInfo.customInfo.msg;
                    }
                    PlayerPrefs.DeleteKey("brep");
                    break;
                case 4:
                    PlayerPrefs.DeleteKey("brep");
                    break;
                default:
                    break;
            }
        }
    }

    #endregion function

    /// <summary>
    /// The event signature used by AbbandonaScena.
    /// </summary>
    public delegate void TitleEventHandler(object source, UDEAEvent e);
}
