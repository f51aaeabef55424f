/*
 * Drives the title scene through xUnit facts. Each test rebuilds the world with World.Fresh, loads
 * the preloader scene and then calls mainTitle's public handlers directly, in the order the UI or
 * the logo clip would, advancing simulated time through Host. Appear builds on Load by firing the
 * clip's events, Type fills and confirms the name panel, and Profile and Mode find toggles. Saved
 * state is checked by reading saveme files and the save files named by SaveOf, so a test that
 * passes keepData sees what an earlier Load in the same test left behind.
 */
using System;
using System.IO;
using System.Linq;
using Facebook;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The title scene ("preloader" of player/Scene.cs): its UI actions are the public methods of mainTitle, called
// as the buttons' onClick would; the logo clip's events are called as the clip would.
public class TitleTests
{
	// The title loaded on a fresh world (or on the same data, as a later run finds it).
	static mainTitle Load(bool keepData = false, bool quick = false)
	{
		// Without keepData, Fresh picks a new temporary data folder. With keepData it reuses the
		// previous one, so profiles, saves and prefs written by an earlier Load are still there.
		World.Fresh(keepData);
		// The key is set only after Fresh, which starts with Host.Reset. The quick-start test then
		// expects the title to have removed the key.
		if (quick) PlayerPrefs.SetInt("qck", 1);
		Host.LoadSceneNow("preloader");
		// Returns null if the scene holds no mainTitle, and every later call on it would then
		// throw.
		return UnityEngine.Object.FindObjectOfType<mainTitle>();
	}

	// The logo clip once the title art is ready: its letSkip and appearMain events.
	static mainTitle Appear(bool keepData = false)
	{
		mainTitle t = Load(keepData);
		// Waits up to 5 simulated seconds for the logo clip to start. The bool result is ignored
		// here, while the logo rules test asserts it.
		Host.RunUntil(() => t.GetComponent<Animation>().isPlaying, 5f);
		// letSkip must come before appearMain, as the clip fires them: the rules test shows that
		// OnSkipLogos is ignored before letSkip.
		t.letSkip();
		t.appearMain();
		Host.RunSeconds(0.5f);
		// The half second lets the fade finish. Checking errors here means every scenario built on
		// Appear starts from a title that loaded without logged errors.
		Assert.Empty(Host.Errors);
		return t;
	}

	// The name panel: typing (setUserChange on each change), the end of the edit (setUser), then OK.
	static void Type(mainTitle t, string name)
	{
		// Clearing the flag and then marking a change lets setUser take the typed text. The rules
		// test shows that OK without a change gives "Player", and so does a name that is typed and
		// then erased.
		t.resetNameModified();
		t.setUserChange();
		t.inputFieldUI.text = name;
		t.setUser();
		t.setUserByOkBtn();
		// One frame lets the profile list rebuild before the caller asserts on it.
		Host.Frame();
	}

	static Toggle Profile(mainTitle t, string name)
	{
		// Single throws when no toggle, or more than one, carries the label, so duplicate profile
		// names would make this helper fail.
		return t.toggleParent.GetComponentsInChildren<Toggle>().Single(x => x.GetComponentInChildren<Text>().text == name);
	}

	// The difficulty panel's toggles, named as checkDifficulty reads them.
	static Toggle Mode(mainTitle t, string name)
	{
		// An existing toggle is matched by its GameObject name. Otherwise one is created and
		// joined to the group, so turning one on turns the others off.
		foreach (Toggle x in t.gruppoDifficulty.GetComponentsInChildren<Toggle>()) if (x.name == name) return x;
		GameObject go = new GameObject(name);
		go.transform.SetParent(t.gruppoDifficulty.transform);
		Toggle tog = go.AddComponent<Toggle>();
		tog.group = t.gruppoDifficulty;
		return tog;
	}

	/// <summary>
	/// All four toggles must exist before oldDifficulty reads them.
	/// </summary>
	static void Modes(mainTitle t) { foreach (string n in new[] { "easy", "normal", "hard", "custom" }) Mode(t, n); }

	// A value of a saveme file of the title (users list or a profile's prefs).
	static string Saved(string file, string key)
	{
		saveme.LoadFile(file);
		string v = saveme.GetData<string>(key);
		// ClearAll after the read, so the loaded file's data is not left in saveme for the next
		// load.
		saveme.ClearAll();
		return v;
	}

	/// <summary>
	/// There is no separator between the user and the suffix: SaveOf("Anna") + "_gamestate.txt"
	/// gives a file named Anna_gamestate.txt in the data folder.
	/// </summary>
	static string SaveOf(string user) { return Path.Combine(Application.persistentDataPath, user); }

	static void WriteSaves(string user, string text)
	{
		// Each file holds the text plus its own suffix, for example "old_gamestate.txt", so a test
		// can tell which file came back.
		foreach (string s in new[] { "_gamestate.txt", "_actionlist.txt", "_combinerlist.txt" })
			File.WriteAllText(SaveOf(user) + s, text + s);
	}

	[Fact]
	public void T2_after_the_main_menu_the_title_skips_the_logos_opens_the_dock_and_plays_music()
	{
		mainTitle t = Load(quick: true);
		Host.RunSeconds(0.5f);
		Assert.True(t.mainDock.interactable);
		Assert.Equal(1f, t.mainDock.alpha);
		Assert.False(PlayerPrefs.HasKey("qck"));
		Assert.True(t.musicM.hasBegun);
		Assert.False(t.skipButtonUI.activeSelf);
		Assert.Equal(1f, t.inputPlayerPanel.GetComponent<CanvasGroup>().alpha);	// no profile yet: the name panel
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void T2_rules_the_logos_play_until_the_clip_lets_skip_and_a_profile_with_a_save_is_asked_to_rate()
	{
		mainTitle t = Load();
		Assert.True(Host.RunUntil(() => t.GetComponent<Animation>().isPlaying, 5f));
		t.OnSkipLogos();	// before the clip's letSkip: ignored
		Assert.False(t.mainDock.interactable);
		// playMusic works on its own, before the logos can be skipped.
		t.playMusic();
		Assert.True(t.musicM.hasBegun);
		t.letSkip();
		t.OnSkipLogos();
		Host.RunSeconds(0.5f);
		Assert.True(t.mainDock.interactable);
		Type(t, "Anna");
		WriteSaves("Anna", "x");
		// With keepData, the second run finds the profile and its save, and shows the rating
		// dialog once.
		t = Appear(true);
		Assert.Equal("Anna", t.frontUserName.text);
		Assert.Equal(1, MobileNativeRateUs.Shown);
		PlayerPrefs.SetInt("canrate", 1);
		// With canrate at 1, the following run shows no rating dialog.
		Appear(true);
		Assert.Equal(0, MobileNativeRateUs.Shown);
	}

	[Fact]
	public void T3_a_profile_is_created_selected_and_deleted_with_its_files()
	{
		mainTitle t = Appear();
		Type(t, "Anna");
		Type(t, "Bruno");
		// attuser holds the last profile typed, and listuser is the comma-joined list in creation
		// order.
		Assert.Equal("Bruno", Saved("users", "attuser"));
		Assert.Equal("Anna,Bruno", Saved("users", "listuser"));
		Profile(t, "Anna").isOn = true;
		t.selectUser();
		Host.Frame();
		Assert.Equal("Anna", Saved("users", "attuser"));
		Assert.Equal("Anna", t.frontUserName.text);
		t.okOptionsPanel();	// Anna's prefs
		WriteSaves("Anna", "x");
		// Deleting the selected profile removes its three save files and its prefs file, and the
		// remaining profile becomes current and selected.
		t.deleteUser();
		Host.Frame();
		Assert.False(File.Exists(SaveOf("Anna") + "_gamestate.txt"));
		Assert.False(File.Exists(SaveOf("Anna") + "_combinerlist.txt"));
		Assert.False(File.Exists(saveme.GetPath() + "Anna_prefs" + saveopts.myex));
		Assert.Equal("Bruno", Saved("users", "attuser"));
		Assert.Equal("Bruno", Saved("users", "listuser"));
		Assert.Equal(1, t.toggleParent.childCount);
		Assert.True(Profile(t, "Bruno").isOn);
		Type(t, "Anna Maria");
		Appear(true);	// the next run reads the list back
		// The saved list keeps its order, and the name with a space survives the round trip.
		Assert.Equal(new[] { "Bruno", "Anna Maria" }, saveopts.listaUtenti);
	}

	[Fact]
	public void T3_rules_an_empty_name_is_Player_the_fifth_profile_hides_Add_the_last_deleted_asks_a_name()
	{
		mainTitle t = Appear();
		t.resetNameModified();
		t.setUserByOkBtn();	// OK without typing
		Assert.Equal("Player", Saved("users", "attuser"));
		Type(t, "");	// typed, then erased
		Assert.Equal("Player", Saved("users", "listuser"));
		// "Player" plus B, C and D make four profiles, and Add stays visible. E is the fifth, and
		// it hides Add.
		foreach (string n in new[] { "B", "C", "D" }) Type(t, n);
		Assert.True(t.addButtonUserList.activeSelf);
		Type(t, "E");
		Assert.False(t.addButtonUserList.activeSelf);
		Assert.Equal(5, t.toggleParent.childCount);
		// The selected E is deleted, Add returns and D, now last, becomes current.
		t.deleteUser();
		Host.Frame();
		Assert.True(t.addButtonUserList.activeSelf);
		Assert.Equal("D", Saved("users", "attuser"));
		foreach (string n in new[] { "D", "C", "B", "Player" })
		{
			Profile(t, n).isOn = true;
			t.deleteUser();
			Host.Frame();
		}
		Assert.Empty(saveopts.listaUtenti);
		// After the last deletion, the name panel fades in within half a second.
		Host.RunSeconds(0.5f);
		Assert.Equal(1f, t.inputPlayerPanel.GetComponent<CanvasGroup>().alpha);
		Type(t, "Zoe");
		Assert.Equal("Zoe", Saved("users", "listuser"));
	}

	[Fact]
	public void T4_options_change_language_and_volumes_and_OK_saves_them_in_the_profile()
	{
		mainTitle t = Appear();
		Type(t, "Anna");
		// Fresh sprites let Assert.Same check which flag is shown by identity.
		for (int i = 0; i < t.langFlags.Length; i++) t.langFlags[i] = new Sprite();
		t.gameOptionsPanel.getIn();
		// oldOptionsPanel records the current values, which Cancel restores. The volume slider
		// starts at 5.
		t.oldOptionsPanel();
		Assert.Equal(5f, t.volumeSliderUI.value);
		t.OnDxLangBtn();
		Assert.Same(t.langFlags[1], t.langImage.sprite);
		t.volumeSliderUI.value = 7;
		t.sfxSliderUI.value = 3;
		// The slider maps to a tenth: 7 gives a music volume of 0.7 and the text "70%".
		t.refreshOptionsPanel();
		Assert.Equal("Italian", sC.sysLang);
		Assert.Equal(0.7f, t.musicM.getMusicVolume(), 4);
		Assert.Equal("70%", t.valMus.text);
		// OK writes the values as strings into the profile's "_prefs" file: a sfx slider of 3 is
		// stored as "0.3".
		t.okOptionsPanel();
		Assert.Equal("Italian", Saved("Anna_prefs", "language"));
		Assert.Equal("0.7", Saved("Anna_prefs", "musicvolume"));
		Assert.Equal("0.3", Saved("Anna_prefs", "sfxvolume"));
		Assert.Equal("True", Saved("Anna_prefs", "options"));
		Assert.Equal("True", Saved("Anna_prefs", "isfullscreen"));
		Assert.True(Screen.fullScreen);
		Assert.Equal("Italian", t.musicM.ling);
	}

	[Fact]
	public void T5_hard_difficulty_is_saved_with_its_help_cooldown()
	{
		mainTitle t = Appear();
		Type(t, "Anna");
		Modes(t);
		t.oldDifficulty();
		// With no saved difficulty, easy is on.
		Assert.True(Mode(t, "easy").isOn);
		Mode(t, "hard").isOn = true;
		t.helCoolDownSlider.value = 30;
		t.refreshModePanel();
		// Hard is stored as "2", and the help cooldown is stored as the slider's value.
		t.selectDifficulty();
		Assert.Equal("2", Saved("Anna_prefs", "difficulty"));
		Assert.Equal("30", Saved("Anna_prefs", "helpcooldown"));
		Assert.Contains(babel.trd("l002012"), t.gameModeButtonText.text);
	}

	[Fact]
	public void T4_T5_rules_Cancel_restores_the_old_values()
	{
		mainTitle t = Appear();
		Type(t, "Anna");
		t.playGame();	// a new profile: Start opens the options first
		Host.RunSeconds(0.5f);
		Assert.False(t.mainDock.interactable);
		t.OnSxLangBtn();	// English wraps to Russian
		Assert.Equal("Russian", sC.sysLang);
		t.volumeSliderUI.value = 1;
		t.refreshOptionsPanel();
		// Cancel puts back the language and the music volume of 0.5 that were recorded when the
		// panel opened.
		t.cancelOptionsPanel();
		Assert.Equal("English", sC.sysLang);
		Assert.Equal(0.5f, t.musicM.getMusicVolume(), 4);
		Assert.True(t.mainDock.interactable);
		Host.RunSeconds(1f);
		Assert.Equal("preloader", Application.loadedLevelName);	// Start did not go on
		Modes(t);
		t.oldDifficulty();
		Mode(t, "custom").isOn = true;
		t.skipMinisToggle.isOn = false;
		t.sparkTimeSlider.value = 60;
		t.refreshModePanel();
		t.cancelDifficulty();
		// The panel is reopened to show that Cancel kept the old values, easy and a spark time of
		// 15.
		t.oldDifficulty();	// reopened: the panel shows the kept values
		Assert.True(Mode(t, "easy").isOn);
		Assert.True(t.skipMinisToggle.isOn);
		Assert.Equal(15f, t.sparkTimeSlider.value);
		// No prefs file exists, because no OK was ever pressed.
		Assert.False(File.Exists(saveme.GetPath() + "Anna_prefs" + saveopts.myex));
		CanvasGroup panel = t.reportPanel.GetComponent<CanvasGroup>();
		t.reportPanel.getIn();
		Host.Frame();
		t.reportPanel.getOut();	// closed while it still fades in
		Host.RunSeconds(0.5f);
		Assert.Equal(0f, panel.alpha);
		Assert.False(panel.interactable);
	}

	[Fact]
	public void T9_credits_scroll_after_the_delay_and_close_the_panel_at_the_end()
	{
		mainTitle t = Appear();
		t.creditsPanel.getIn();
		float y0 = t.scrollBase.localPosition.y;
		// After 4.5 seconds the scroll has not moved yet. By 40 seconds it has moved, and by 76 it
		// stops at 872.5 and the panel has faded out.
		t.scrollCredits();
		Host.RunSeconds(4.5f);
		Assert.Equal(y0, t.scrollBase.localPosition.y);
		Assert.Equal(1f, t.creditsPanel.GetComponent<CanvasGroup>().alpha);
		Host.RunSeconds(35.5f);
		Assert.InRange(t.scrollBase.localPosition.y, y0 + 1f, 872f);
		Host.RunSeconds(36f);
		Assert.Equal(872.5f, t.scrollBase.localPosition.y, 2);
		Assert.Equal(0f, t.creditsPanel.GetComponent<CanvasGroup>().alpha);
		// Starting the scroll again resets the position to the start.
		t.scrollCredits();	// shown again: from the start
		Assert.Equal(y0, t.scrollBase.localPosition.y);
	}

	[Fact]
	public void T10_share_posts_to_Facebook_and_a_declined_rating_is_not_asked_again()
	{
		mainTitle t = Appear();
		// Index 0 posts one feed, and indexes 1 and 2 each open one page, in that order.
		t.SocialButton(0);
		Assert.Single(FB.Feeds);
		Assert.Equal("http://onelink.to/crjke8", FB.Feeds[0].link);
		t.SocialButton(1);
		t.SocialButton(2);
		Assert.Equal(new[] { "https://www.facebook.com/lorvevik", "https://twitter.com/lorvevik_off" }, Host.OpenedUrls);
		// A declined answer sets canrate to 1.
		MobileNativeRateUs.Answer = MNDialogResult.DECLINED;
		t.SocialButton(3);
		Assert.Equal(1, PlayerPrefs.GetInt("canrate"));
	}

	[Fact]
	public void T10_rules_a_later_answer_and_a_cancelled_login_change_nothing()
	{
		mainTitle t = Appear();
		// The default answer leaves canrate unset. A rated answer sets it, and a cancelled login
		// posts no feed.
		t.SocialButton(3);
		Assert.Equal(1, MobileNativeRateUs.Shown);
		Assert.False(PlayerPrefs.HasKey("canrate"));
		MobileNativeRateUs.Answer = MNDialogResult.RATED;
		t.SocialButton(3);
		Assert.True(PlayerPrefs.HasKey("canrate"));
		FB.LoginAccepted = false;
		t.SocialButton(0);
		Assert.Empty(FB.Feeds);
	}

	// The support ticket against the account stand-in; mioSys writes its folders under the working folder.
	static void InDataFolder(Action run)
	{
		// The working folder is restored in finally, even when an assertion fails, so later tests
		// start in the original folder.
		string cwd = Directory.GetCurrentDirectory();
		World.Fresh();
		Directory.SetCurrentDirectory(World.Data);
		try { run(); }
		finally { Directory.SetCurrentDirectory(cwd); }
	}

	static mioSys Operator(string email, string password)
	{
		// Each field's text must be set before its setter reads it.
		mioSys ops = Scene.Make<mioSys>("mioSys", null);
		ops.userField.text = email;
		ops.SetUserName();
		ops.passField.text = password;
		ops.SetPassword();
		return ops;
	}

	static void Login(mainTitle t, string email, string password)
	{
		// The same order as for the operator: set the text, then call its setter, and log in last.
		t.userInput.text = email;
		t.SetReportUser();
		t.userPassword.text = password;
		t.SetReportPassword();
		t.ReportLogin();
	}

	static string Status(string email)
	{
		AS_AccountInfo a = new AS_AccountInfo();
		string id = null;
		// This only works for accounts registered with the password "pw". The callback returns the
		// id as text, and the download then fills the account before its status is read.
		AS_MySQLFieldMethods.TryToLogin(email, "pw", m => id = m);
		AS_MySQLFieldMethods.TryToDownload(a, Convert.ToInt32(id), m => { });
		return AS_MySQLFieldMethods.GetFieldValue(a, "status");
	}

	[Fact]
	public void T11_a_ticket_uploads_the_save_the_operator_fixes_it_and_the_game_gets_it_back()
	{
		InDataFolder(() =>
		{
			mainTitle t = Appear(true);
			mioSys ops = Operator("anna@mail.it", "pw");
			// Registration gives status "0" and appends the email to the users list file.
			ops.OnRegistrationRequested();
			Assert.Equal("0", Status("anna@mail.it"));
			Assert.Equal("anna@mail.it", File.ReadAllText(Path.Combine("_GestioneUtenti", "ListaUtenti.txt")).Trim());
			Type(t, "Anna");
			WriteSaves("Anna", "old");
			t.OpenReportPanel();
			Assert.Equal("user profile: Anna", t.descrPlayerName.text);
			// The login uploads the save, moves the status to "1" and stores the profile name
			// under brep.
			Login(t, "anna@mail.it", "pw");
			Assert.Equal("1", Status("anna@mail.it"));
			Assert.Equal("Anna", PlayerPrefs.GetString("brep"));
			Assert.StartsWith("Your game data have been correctly uploaded", t.reportErrorText.text);

			ops.RequestLogin(0);	// the operator downloads the save
			string user = Path.Combine("_GestioneUtenti", "anna@mail.it", "Anna");
			Assert.StartsWith("old_gamestate.txt", File.ReadAllText(Path.Combine(user, "Download", "Anna_gamestate.txt")));
			// The operator places the mended files in the user's Upload folder, and
			// RequestLogin(1) sends them with the message, giving status "2".
			foreach (string s in new[] { "_gamestate.txt", "_actionlist.txt", "_combinerlist.txt" })
				File.WriteAllText(Path.Combine(user, "Upload", "Anna" + s), "fixed" + s);
			ops.userMessage.text = "Mended.";
			ops.SetMessage();
			ops.RequestLogin(1);
			Assert.Equal("2", Status("anna@mail.it"));

			// The next login copies the mended files into the profile's saves, sets the status to
			// "3", shows the operator's message after a newline and removes brep.
			Login(t, "anna@mail.it", "pw");
			Assert.Equal("fixed_gamestate.txt", File.ReadAllText(SaveOf("Anna") + "_gamestate.txt").TrimEnd());
			Assert.Equal("fixed_combinerlist.txt", File.ReadAllText(SaveOf("Anna") + "_combinerlist.txt").TrimEnd());
			Assert.Equal("3", Status("anna@mail.it"));
			Assert.Equal("Your game has been fixed, select player Anna to continue play.", t.reportErrorText.text);
			Assert.Equal("\nMended.", t.reportLoginTextArea.text);
			Assert.False(PlayerPrefs.HasKey("brep"));
			Login(t, "anna@mail.it", "pw");	// shown once, then closed
			Assert.Equal("4", Status("anna@mail.it"));
		});
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void T11_rules_a_bad_login_is_refused_and_a_ticket_without_a_save_is_closed()
	{
		InDataFolder(() =>
		{
			mainTitle t = Appear(true);
			Operator("bruno@mail.it", "pw").OnRegistrationRequested();
			Type(t, "Bruno");
			t.OpenReportPanel();
			// An email without its domain and an empty password are both refused with the same
			// fixed message, before any account check.
			Login(t, "bruno", "pw");
			Assert.Equal("Error: username / password invalid.", t.reportErrorText.text);
			Login(t, "bruno@mail.it", "");
			Assert.Equal("Error: username / password invalid.", t.reportErrorText.text);
			Login(t, "bruno@mail.it", "nope");	// refused by the account system: its message shown as it came
			AS_MySQLFieldMethods.TryToLogin("bruno@mail.it", "nope", m => Assert.Equal(m, t.reportErrorText.text));
			Assert.Equal("0", Status("bruno@mail.it"));
			// Bruno has no save files, so the ticket is closed with status "4". The next login
			// finds no open ticket.
			Login(t, "bruno@mail.it", "pw");
			Assert.StartsWith("You don't have a save game for this player profile.", t.reportErrorText.text);
			Assert.Equal("4", Status("bruno@mail.it"));
			Login(t, "bruno@mail.it", "pw");
			Assert.StartsWith("You don't have an opened ticket.", t.reportErrorText.text);
		});
	}

	[Fact]
	public void T12_quit_asks_the_application_to_quit_and_opens_the_survey_link_when_it_was_loaded()
	{
		// The survey build: the link file beside the build, where the title's Start reads the link, and mainTitle's
		// inspector flag on, as its Awake hands it to saveopts.
		World.Fresh();
		saveme.SetPath(Application.dataPath);
		saveme.SetFileExtension(saveopts.bigfex);
		saveme.AddData("survey-link", "indirizzo");
		saveme.SaveFile(saveopts.linkName);
		// The hook sets the flag on every scene load, and finally removes it so later tests are
		// not affected.
		Action<string> flag = n => saveopts.surveyPellaRa = true;
		Host.OnSceneLoaded += flag;
		mainTitle t;
		try { t = Appear(true); } finally { Host.OnSceneLoaded -= flag; }
		// With the flag on and the link loaded, quitta both requests quitting and opens the stored
		// link.
		t.quitta();
		Assert.True(Host.QuitRequested);
		Assert.Equal(new[] { "survey-link" }, Host.OpenedUrls);
	}
}
