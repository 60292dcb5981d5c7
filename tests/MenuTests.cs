/*
 * Runs the main menu in a simulated player and checks its panels, saves, chapter locks, ads,
 * links, language and Facebook buttons. Open registers the menu scene, five chapter scenes and an
 * "empty" scene that carries each load on to its chapter, then loads the menu. Build lays the menu
 * out in code and refills the static handles each time the menu loads, so a handle read before a
 * reload still points at the old object. Tests call the menu's handlers directly and read the
 * result through those handles, the loads string and the host's logs and prefs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using Facebook.Unity;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Handles to the objects of the menu scene Build made last; Menu and Again rebuild the scene
	/// and replace them all.
	/// </summary>
	static MainMenu m;
	static ButtonScene[] bs;
	static DataHolder dh;
	static ManagerFB fb;
	static PopUpMessage pop;
	static Text msg, version;
	/// <summary>
	/// Names of the non-menu scenes started since the last Check, joined with semicolons: a chapter
	/// load reads "empty;Chapter 3;" because it always passes through the empty scene.
	/// </summary>
	static string loads;

	/// <summary>
	/// Made inactive so components added under it wait to start until Build switches the roots on
	/// at its end.
	/// </summary>
	static GameObject Off(string name, Transform parent)
	{
		GameObject g = Host.Make(name, parent);
		g.SetActive(false);
		return g;
	}

	/// <summary>
	/// The message Text comes first, then one Text under each button, so GetComponentsInChildren
	/// yields message, yes and no in that order, as the clear-saves test expects.
	/// </summary>
	static PopupDialog Dialog(string name, Transform r)
	{
		PopupDialog d = Off(name, r).AddComponent<PopupDialog>();
		d.text = Host.Add<Text>("Text", d.transform);
		d.buttonYes = Host.Add<Button>("Yes", d.transform);
		d.buttonNo = Host.Add<Button>("No", d.transform);
		Host.Add<Text>("Text", d.buttonYes.transform);
		Host.Add<Text>("Text", d.buttonNo.transform);
		return d;
	}

	// The menu scene as the editor lays it out: the SceneManager and DataHolder as root objects of their own.
	static void Build(bool free, int open)
	{
		Host.Loader();
		// The holder is a root of its own and starts inactive, so IsFree and
		// openChaptersForDebugging are already set when its start-up code runs.
		GameObject d = Off("DataHolder", null);
		dh = d.AddComponent<DataHolder>();
		dh.IsFree = free;
		dh.openChaptersForDebugging = open;
		Transform r = Off("Menu", null).transform;
		Host.Add<Camera>("Main Camera", r, "MainCamera").transform.position = new Vector3(0, 0, -10);
		m = Host.Add<MainMenu>("MainMenu", r);
		Transform p = (m.panelMainButtons = Host.Make("Panel Main Buttons", r)).transform;
		m.buttonContinue = Host.Add<Button>("Button Continue", p);
		m.buttonChapters = Host.Add<Button>("Button Chapters", p);
		m.buttonExit = Host.Add<Button>("Button Exit", p);
		m.languageButton = Host.Add<Image>("Button Language", p);
		Host.Add<LanguageChanger>("Language Changer", p);
		m.panelChaptersButtons = Off("Panel Chapters' Buttons", r);
		m.panelChaptersDevGammButtons = Off("Panel Dev Buttons", r);
		p = (m.panelSettingsButtons = Off("Panel Settings", r)).transform;
		m.sliderSound = Host.Add<Slider>("Slider Sound", p);
		// Setting slider.value in a test fires these listeners, which is how the volume tests save
		// the sound and music levels.
		m.sliderSound.onValueChanged.AddListener(m.OnSliderSoundValueChanged);
		m.sliderMusic = Host.Add<Slider>("Slider Music", p);
		m.sliderMusic.onValueChanged.AddListener(m.OnSliderMusicValueChanged);
		m.popupDialog = Dialog("Popup Dialog", r);
		m.popupRate = Dialog("Popup Rate", r);
		m.popupMail = Dialog("Popup Mail", r);
		m.popupLanguage = Off("Window Language", r).AddComponent<WindowLanguage>();
		// 4410 samples at 44100 Hz make a 0.1 s click; the music clip is 441000 samples, 10 s.
		m.soundButton = AudioClip.Create("button", 4410, 1, 44100, false);
		m.music = AudioClip.Create("music", 441000, 1, 44100, false);
		m.languageImages = new Sprite[2];
		for (int i = 0; i < 2; i++) m.languageImages[i] = Sprite.Create(new Texture2D(1, 1, TextureFormat.RGB24, false), new Rect(0, 0, 1, 1), Vector2.zero);
		// Seventeen chapter buttons start locked; every button but the first gets an AdsManager
		// child, so Ad(n) finds one for n from 2 to 17, sixteen blocks in all.
		bs = new ButtonScene[17];
		for (int i = 0; i < 17; i++)
		{
			bs[i] = Host.Add<ButtonScene>("Button Scene " + (i + 1), m.panelChaptersButtons.transform);
			bs[i].interactable = false;
			if (0 < i) Host.Add<AdsManager>("Ad Block", bs[i].transform);
		}
		m.scenesButtons = bs;
		fb = Host.Add<ManagerFB>("ManagerFB", r);
		fb.logInFB = Host.Make("Button Log In", r);
		fb.logOutFB = Host.Make("Button Log Out", r);
		Host.Add<VersionIndicator>("Version", r).label = version = Host.Add<Text>("Version Text", r);
		Transform cv = Host.Make("Canvas2", r).transform;
		pop = Off("PopUpMessage", cv).AddComponent<PopUpMessage>();
		msg = Host.Add<Text>("Message Text", pop.transform);
		Host.Add<PopUpAdsIsNotReady>("PopUpAdsIsNotReady", cv);
		// The holder is switched on before the menu root so its settings are in place when the
		// menu reads them.
		d.SetActive(true);
		r.gameObject.SetActive(true);
	}

	// Scenes in build order: 0 the menu, 1-5 chapters, 6 "empty"; the menu loaded and started.
	static void Open(bool free = false, int open = 0)
	{
		// Scenes get build indices in the order they are added: Menu 0, Chapter 1 to 5 are 1 to 5
		// and empty is 6.
		Player.AddScene("Menu", () => Build(free, open));
		for (int i = 1; i <= 5; i++)
		{
			// n is declared inside the loop so each lambda keeps its own name; capturing i instead
			// would log "Chapter 6" for every chapter.
			string n = "Chapter " + i;
			Player.AddScene(n, () => loads += n + ";");
		}
		Player.AddScene("empty", () => { loads += "empty;"; Host.Add<SceneManager>("SceneManager"); });
		Menu();
	}

	static void Menu()
	{
		Player.Load("Menu");
		Check();
	}

	// Back to the menu the way a chapter leaves for it.
	static void Again()
	{
		SceneManager.instance.LoadScene("Menu");
		Check();
	}

	/// <summary>
	/// Three frames let the loaded scene start; loads is cleared afterwards so scene starts during
	/// the menu load are not counted.
	/// </summary>
	static void Check()
	{
		Player.Frames(3);
		loads = "";
		Assert.DoesNotContain(Player.Log, l => l.StartsWith("Exception:") || l.StartsWith("Error:"));
	}

	static string Shown()
	{
		// Four digits for the main, chapters, settings and dev panels in that order; "0100" means
		// only the chapters panel shows.
		return string.Concat(new[] { m.panelMainButtons, m.panelChaptersButtons, m.panelSettingsButtons, m.panelChaptersDevGammButtons }.Select(g => g.activeSelf ? 1 : 0));
	}

	/// <summary>
	/// One digit per chapter button, 1 when interactable; "11110000000000001" reads chapters 1 to 4
	/// and 17 open.
	/// </summary>
	static string Locks() { return string.Concat(bs.Select(b => b.interactable ? 1 : 0)); }
	/// <summary>
	/// n is the chapter number from 1; true includes inactive objects, so the AdsManager is found
	/// even after its block is hidden.
	/// </summary>
	static AdsManager Ad(int n) { return bs[n - 1].GetComponentInChildren<AdsManager>(true); }
	static bool On(Component c) { return c.gameObject.activeSelf; }

	[Fact]
	public void StartShowsTheMainPanelAndEachButtonItsPanelAlone()
	{
		Host.Reset();
		Open();
		Assert.Equal("1000", Shown());
		// With no saved scene, Continue and Chapters stay hidden; after SetCurrentScene(1) and a
		// reload both show.
		Assert.False(On(m.buttonContinue) || On(m.buttonChapters));
		Assert.True(On(m.buttonExit));
		m.OnButtonChapterClick();
		Assert.Equal("0100", Shown());
		m.OnButtonSettingsClick();
		Assert.Equal("0010", Shown());
		m.OnButtonBackClick();
		Assert.Equal("1000", Shown());
		// In demo mode the chapters button opens the dev panel instead of the chapters panel.
		m.isDemo = true;
		m.OnButtonChapterClick();
		Assert.Equal("0001", Shown());
		Game.SetCurrentScene(1);
		Again();
		Assert.True(On(m.buttonContinue) && On(m.buttonChapters));
	}

	[Fact]
	public void ContinueLoadsTheSavedSceneAtItsActUnlessItIsLocked()
	{
		Host.Reset();
		// A chapter's prefs key set to "inactive" clears that chapter's ad block; chapter 3 starts
		// cleared here.
		PlayerPrefs.SetString("Button Scene 3", "inactive");
		Open(true, 5);
		// With no saved scene, Continue opens the chapters panel instead of loading anything.
		m.OnButtonContinueClick();
		Assert.True(m.panelChaptersButtons.activeSelf);
		m.OnButtonBackClick();
		// Chapter 4 still has its ad block, so Continue falls back to the chapters panel and no
		// scene loads.
		Game.SetCurrentScene(4);
		m.OnButtonContinueClick();
		Assert.True(m.panelChaptersButtons.activeSelf);
		Player.Frames(3);
		Assert.Equal("", loads);
		// Chapter 3's block is cleared, so Continue goes through the empty scene to Chapter 3 and
		// gives the saved act 2 to SceneManager.
		Game.SetCurrentScene(3);
		Game.SetCurrentAct(2);
		m.OnButtonContinueClick();
		Player.Frames(3);
		Assert.Equal("empty;Chapter 3;", loads);
		Assert.Equal(2, SceneManager.instance.fastForwardToAct);
	}

	[Fact]
	public void NewGameAndChapterPickLoadTheirScene()
	{
		Host.Reset();
		Open();
		m.OnButtonNewGameClick();
		Player.Frames(3);
		Assert.Equal("empty;Chapter 1;", loads);
		// New Game leaves fastForwardToAct at -1.
		Assert.Equal(-1, SceneManager.instance.fastForwardToAct);
		Menu();
		// OnButtonSceneClick takes an index from 0: 4 loads Chapter 5.
		m.OnButtonSceneClick(4);
		Player.Frames(3);
		Assert.Equal("empty;Chapter 5;", loads);
	}

	[Fact]
	public void ChapterButtonsOpenTheOpenedChaptersAndKeepAdBlockedOnesLocked()
	{
		Host.Reset();
		Open();
		// Full build, nothing saved: chapters 1 to 4 and 17 open.
		Assert.Equal("11110000000000001", Locks());
		// An opened scene of 6 widens this to chapters 1 to 6 once SetScenesButtons runs.
		Game.SetOpenedScene(6);
		m.SetScenesButtons();
		Assert.Equal("11111100000000001", Locks());
		Host.Reset();
		PlayerPrefs.SetString("Button Scene 2", "inactive");
		Open(true, 5);
		// In the free build with only chapter 2's block cleared, chapters 1, 2 and 17 open.
		Assert.Equal("11000000000000001", Locks());
		// Sixteen blocks minus chapter 2's leave 15 in the active list, and only the cleared block
		// is hidden.
		Assert.Equal(15, DataHolder.adBlocksActiveList.Count);
		Assert.DoesNotContain("Button Scene 2", DataHolder.adBlocksActiveList);
		Assert.True(On(Ad(3)) && !On(Ad(2)));
	}

	[Fact]
	public void SlidersSaveTheVolumesAndTheMusicFollows()
	{
		Host.Reset();
		Open();
		// The second AudioSource on the menu object is the one the test treats as the music
		// player.
		AudioSource music = m.GetComponents<AudioSource>()[1];
		Assert.True(music.isPlaying);
		m.sliderSound.value = 0.4f;
		m.sliderMusic.value = 0.3f;
		Assert.Equal(0.4f, Game.GetVolumeSound());
		Assert.Equal(0.3f, Game.GetVolumeMusic());
		Assert.Equal(0.3f, music.volume);
		// After a reload the sliders and the music volume come back from the saved values.
		Again();
		Assert.Equal(0.4f, m.sliderSound.value);
		Assert.Equal(0.3f, m.sliderMusic.value);
		Assert.Equal(0.3f, m.GetComponents<AudioSource>()[1].volume);
	}

	[Fact]
	public void FirstRunOnAnotherSystemLanguageAsksForTheLanguage()
	{
		Host.Reset();
		// A Russian system language on a first run makes the menu show the language window.
		Player.SystemLanguage = SystemLanguage.Russian;
		Open();
		Assert.True(On(m.popupLanguage));
		// Option 1 picks "ru", closes the window, ends the first run and swaps the language button
		// to the second sprite; text 1113 follows the language, and LanguageChanger switches it
		// back.
		m.popupLanguage.OnSelect(1);
		Assert.Equal("ru", Game.GetLanguage());
		Assert.False(Game.IsFirstRunning() || On(m.popupLanguage));
		Assert.Same(m.languageImages[1], m.languageButton.sprite);
		Assert.Equal("Да", ClerkGame.GetText(1113));
		Object.FindObjectOfType<LanguageChanger>().ChangeLanguage();
		Assert.Equal("Yes", ClerkGame.GetText(1113));
	}

	[Fact]
	public void ClearSavesAsksInTheLanguageLocksTheChaptersAndClearsOnYes()
	{
		Host.Reset();
		Game.SetLanguage("ru");
		Game.SetCurrentScene(2);
		Game.SetOpenedScene(4);
		PlayerPrefs.SetString("Button Scene 4", "inactive");
		Open(true, 3);
		// Chapters 1, 4 and 17 open: 4 has its block cleared and the opened scene is 4.
		Assert.Equal("10010000000000001", Locks());
		m.OnButtonSettingsClick();
		// Asking to clear saves already restores chapter 4's block, in prefs, on screen and in the
		// list of 16, while the dialog is still open, and the dialog shows the question in
		// Russian.
		m.OnButtonClearSavesClick();
		PopupDialog d = m.popupDialog;
		Assert.Equal("Удалить всё сохранённое прохождение?|Да|Нет", string.Join("|", d.GetComponentsInChildren<Text>().Select(t => t.text)));
		Assert.Equal("active", PlayerPrefs.GetString("Button Scene 4"));
		Assert.True(On(Ad(4)));
		Assert.Equal(16, DataHolder.adBlocksActiveList.Count);
		// No keeps the saved scene 2; asking again and answering Yes resets it to 0, hides
		// Continue and locks chapter 4 again.
		d.OnButtonClick(false);
		Assert.False(On(d));
		Assert.Equal(2, Game.GetCurrentScene());
		m.OnButtonClearSavesClick();
		d.OnButtonClick(true);
		Assert.Equal(0, Game.GetCurrentScene());
		Assert.False(On(m.buttonContinue));
		Assert.Equal("10000000000000001", Locks());
		// In the full build the same click leaves every block hidden and the active list empty.
		Host.Reset();
		Open();
		m.OnButtonChapterClick();
		m.OnButtonClearSavesClick();
		Assert.False(On(Ad(4)));
		Assert.Empty(DataHolder.adBlocksActiveList);
	}

	[Fact]
	public void RatePopupComesOnceAfterTheEndAndRateAndMailOpenTheirUrls()
	{
		Host.Reset();
		Game.SetIsFirstRunning();
		Game.SetOpenedScene(17);
		Open();
		Assert.False(On(m.popupRate));
		// After 901 s of play and the last chapter opened, the rate popup shows on the next menu
		// load, and only once: the load after that shows nothing and nothing counts as rated yet.
		Player.Seconds(901, 1f);
		Again();
		Assert.True(On(m.popupRate));
		Again();
		Assert.False(On(m.popupRate) || Game.IsAlreadyRate());
		// Rating marks the game rated and opens the store page first; the mail popup's Yes opens
		// the mail link second.
		m.OnRate(true);
		Assert.True(Game.IsAlreadyRate());
		m.popupMail.OnButtonClick(true);
		Assert.Equal("market://details?id=" + Application.bundleIdentifier, Player.OpenedUrls[0]);
		Assert.StartsWith("mailto:support@game-studio.example?subject=About%20Message%20Quest&body=Dear", Player.OpenedUrls[1]);
		Assert.EndsWith("%20Example%20Studio", Player.OpenedUrls[1]);
	}

	[Fact]
	public void LinksOpenTheirPages()
	{
		Host.Reset();
		Open(true, 3);
		m.OnButtonWebsite();
		m.OnButtonFacebook();
		m.OnButtonVK();
		m.OnButtonTwitter();
		// Buy on chapter 4's block opens the store page as the fifth link, after the four link
		// buttons in call order.
		Ad(4).Buy();
		Assert.Equal(new[] { "http://game-site.example/", "https://www.facebook.com/examplegame/", "https://vk.com/examplegame", "https://twitter.com/examplegame", "https://play.google.com/store/apps/details?id=com.example.messagequest" }, Player.OpenedUrls);
	}

	[Fact]
	public void AFinishedAdUnlocksItsChapterAndOtherOutcomesDoNot()
	{
		Host.Reset();
		Open(true, 3);
		// Offline, an ad attempt shows the connection message; online with no ad ready, the
		// not-ready message.
		Player.InternetReachability = NetworkReachability.NotReachable;
		Ad(4).ShowAd();
		Assert.True(On(pop));
		Assert.Equal("Please check your internet connection and try again", msg.text);
		pop.OkButton();
		Assert.False(On(pop));
		Player.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Ad(4).ShowAd();
		Assert.Equal("Sorry, advertisement isn't ready to be shown", msg.text);
		Player.AdReady = true;
		// Skipped and Failed results leave chapter 4's block active and shown.
		foreach (ShowResult r in new[] { ShowResult.Skipped, ShowResult.Failed })
		{
			Player.AdResult = r;
			Ad(4).ShowAd();
		}
		Assert.Contains("Button Scene 4", DataHolder.adBlocksActiveList);
		Assert.True(On(Ad(4)));
		// A finished ad on chapter 6 clears its block but leaves it locked and the opened scene at
		// 3; a finished ad on chapter 4 raises the opened scene to 4 and unlocks it.
		Player.AdResult = ShowResult.Finished;
		Ad(6).ShowAd();
		Assert.Equal("inactive", PlayerPrefs.GetString("Button Scene 6"));
		Assert.DoesNotContain("Button Scene 6", DataHolder.adBlocksActiveList);
		Assert.False(On(Ad(6)) || bs[5].interactable);
		Assert.Equal(3, Game.GetOpenedScene());
		Ad(4).ShowAd();
		Assert.Equal(4, Game.GetOpenedScene());
		Assert.Equal("10010000000000001", Locks());
		// Afterwards only the chapters panel shows.
		Assert.Equal("0100", Shown());
		PopUpAdsIsNotReady n = Object.FindObjectOfType<PopUpAdsIsNotReady>();
		n.OkButton();
		Assert.False(On(n));
	}

	[Fact]
	public void FacebookLogsInAndOutAndSharesTheStoreLink()
	{
		Host.Reset();
		Open();
		// On menu start FB reports initialised, with the login button shown and the logout button
		// hidden.
		Assert.True(FB.IsInitialized && fb.logInFB.activeSelf);
		Assert.False(fb.logOutFB.activeSelf);
		Player.InternetReachability = NetworkReachability.NotReachable;
		// Offline, login fails with the connection message; online it logs in and swaps the two
		// buttons, and logout swaps them back.
		fb.LogInFB();
		Assert.False(FB.IsLoggedIn);
		Assert.Equal("Please check your internet connection and try again", msg.text);
		Player.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		fb.LogInFB();
		Assert.Equal("You've successfully \n logged in", msg.text);
		Assert.True(FB.IsLoggedIn && fb.logOutFB.activeSelf);
		Assert.False(fb.logInFB.activeSelf);
		fb.LogoutFB();
		Assert.Equal("You've successfully \n logged out", msg.text);
		Assert.True(fb.logInFB.activeSelf);
		Assert.False(FB.IsLoggedIn || fb.logOutFB.activeSelf);
		// Sharing posts a single link, the store page.
		fb.ShareFB();
		Assert.StartsWith("https://play.google.com/store/apps/details?id=", FB.Shared.Single().ToString());
		Assert.Equal("local_1", msg.text);
	}

	[Fact]
	public void VersionLabelShowsTheVersionText()
	{
		Host.Reset();
		Open();
		Assert.Equal("ver. 1.0", version.text);
	}

	[Fact]
	public void OnlyTheFirstDataHolderStaysAndTellsTheVersionAndTheInternet()
	{
		Host.Reset();
		Open(true, 2);
		// A second holder with default inspector values does not change isFreeVersion or the debug
		// chapter count, and after a reload only the first holder remains as the single instance.
		DataHolder first = dh;
		// a chapter's own holder with the inspector's defaults
		Host.Add<DataHolder>("DataHolder");
		Player.Frame();
		Assert.True(DataHolder.isFreeVersion);
		Assert.Equal(2, DataHolder.openChaptersForDebuggingStatic);
		Again();
		Assert.Same(first, Object.FindObjectsOfType<DataHolder>().Single());
		Assert.Same(first, DataHolder.instanse);
		// IsInternetAvailable follows the player's reachability setting.
		Assert.True(DataHolder.IsInternetAvailable());
		Player.InternetReachability = NetworkReachability.NotReachable;
		Assert.False(DataHolder.IsInternetAvailable());
	}

	[Fact]
	public void GameKeepsTheOpenedMarkAndResetKeepsVolumesLanguageAndFlags()
	{
		Host.Reset();
		Player.SystemLanguage = SystemLanguage.Russian;
		Open();
		m.popupLanguage.OnSelect(1);
		m.popupRate.OnButtonClick(false);
		m.sliderSound.value = 0.2f;
		// SetOpenedScene keeps the highest value: 6 then 5 leaves 6.
		Game.SetOpenedScene(6);
		Game.SetOpenedScene(5);
		Assert.Equal(6, Game.GetOpenedScene());
		Game.SetCurrentScene(3);
		Game.SetCurrentAct(1);
		Game.SetGlowingJarStatus(1);
		// ResetSaveData zeroes scene, act, opened scene and jar status; the reload checks show
		// language, first-run and rated flags and the sound volume kept.
		Game.ResetSaveData();
		Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { Game.GetCurrentScene(), Game.GetCurrentAct(), Game.GetOpenedScene(), Game.GetGlowingJarStatus() });
		Again();
		Assert.False(On(m.popupLanguage) || Game.IsFirstRunning());
		Assert.True(Game.IsAlreadyRate());
		Assert.Equal("ru", Game.GetLanguage());
		Assert.Equal(0.2f, m.sliderSound.value);
	}

	[Fact]
	public void ClerkGameGivesEmptyForUnknownIdsAndWrapsTheLanguages()
	{
		Host.Reset();
		// An unknown text id gives an empty string.
		Assert.Equal("", ClerkGame.GetText(4242));
		// The two languages cycle: from "ru" the next is "en", then "ru" again.
		ClerkGame.SetLanguage("ru");
		ClerkGame.SetNextLanguage();
		Assert.Equal("en", ClerkGame.GetCurrentLanguage());
		ClerkGame.SetNextLanguage();
		Assert.Equal("ru", ClerkGame.GetCurrentLanguage());
	}
}
