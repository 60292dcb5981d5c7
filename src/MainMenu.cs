/*
 * Drives the main menu. Start sets up the screen: it removes the scene receiver holder, sets the
 * cursor, enables buttons from saved progress, fills the volume sliders, unlocks chapter buttons,
 * and shows the main panel. It then creates the click and music audio sources and may open the
 * language or rate popup. Button handlers switch panels through HideAll, load scenes through
 * SceneManager, and change settings through Game. Popup results come back through delegates that
 * Start subscribes to.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
	public bool isDemo;
	public bool fastStart;

	[Header("Main Screen")]
    public GameObject panelMainButtons;
    public Button buttonContinue;
    public Button buttonChapters;
    public Button buttonExit;

	[Header("Screen Chapters")]
	public GameObject panelChaptersButtons;
	public GameObject panelChaptersDevGammButtons;

	[Header("Screen Settings")]
	[Space(0)]
	public GameObject panelSettingsButtons;
	public Slider sliderSound;
	public Slider sliderMusic;

	public PopupDialog popupDialog;
	public WindowLanguage popupLanguage;
	public ButtonScene[] scenesButtons;

	[Header("Sounds")]
	public AudioClip soundButton;
	public AudioClip music;

	public PopupDialog popupRate;
	public PopupDialog popupMail;

	private AudioSource audioSource;
	private AudioSource audioSourceMusic;

	[Header("Languages")]
	public Sprite[] languageImages;
	public Image languageButton;

    public bool adsShow = true;
	/// <summary>
	/// Static, so the rate popup opens at most once per application session even if the menu scene
	/// is reloaded.
	/// </summary>
	private static bool IsAlreadyShowRatePopup = false;

	/// <summary>
	/// Continues from the saved scene, but only if its chapter button name is not in the active
	/// ad-block list. Example: saved scene 3 checks "Button Scene 3" and then loads index 2 with
	/// the saved act. Otherwise it opens the chapters panel.
	/// </summary>
	public void OnButtonContinueClick()
	{
		PlaySound(soundButton);

		int level = Game.GetCurrentScene();
		string levelNameForListAdBlocks = "Button Scene " + level;
		// With an empty ad-block list the chapters panel is turned on first, even when the scene
		// is then loaded below.
		if (DataHolder.adBlocksActiveList.Count == 0)
		{
			panelChaptersButtons.SetActive(true);
		}
		if (0 < level && !DataHolder.adBlocksActiveList.Contains(levelNameForListAdBlocks))
		{
			int act = Game.GetCurrentAct();
			SceneManager.instance.LoadScene(level - 1, act);
		}
		else
		{
			panelChaptersButtons.SetActive(true);
		}
	}

	public void OnButtonNewGameClick()
	{
		PlaySound(soundButton);
		SceneManager.instance.LoadScene(0, -1);
	}

	public void OnButtonChapterClick()
	{
		PlaySound(soundButton);
		// The isDemo flag selects panelChaptersDevGammButtons instead of the normal chapters
		// panel.
		HideAll();
		if (isDemo)
		{
			panelChaptersDevGammButtons.SetActive(true);
		}
		else
		{
			panelChaptersButtons.SetActive(true);
		}
	}

	public void OnButtonSettingsClick()
	{
		PlaySound(soundButton);
		HideAll();
		panelSettingsButtons.SetActive(true);
	}

	public void OnButtonExitClick()
	{
		PlaySound(soundButton);
		Application.Quit();
	}

	public void OnButtonBackClick()
	{
		PlaySound(soundButton);
		HideAll();
		panelMainButtons.SetActive(true);
	}

	/// <summary>
	/// Reuses the shared dialog: it sets the text and button localization ids, adds ResetSaves to
	/// its callback, then calls Refresh so the new ids are shown.
	/// </summary>
	public void OnButtonClearSavesClick()
	{
		PlaySound(soundButton);
		popupDialog.gameObject.SetActive(true);
		popupDialog.locTextID = 1112;
		popupDialog.locButtonYesID = 1113;
		popupDialog.locButtonNoID = 1114;
		popupDialog.callBack += ResetSaves;
		popupDialog.Refresh();
		// Raised as soon as the dialog opens, before the player answers.
		EventManager.TriggerEvent("TurnOnAllAdBlocks");

	}

	public void OnButtonSceneClick(int level)
	{
		PlaySound(soundButton);
		SceneManager.instance.LoadScene(level, -1);
	}

	public void OnButtonLanguage()
	{
		PlaySound(soundButton);
		popupLanguage.gameObject.SetActive(true);
	}

	public void OnButtonWebsite()
	{
		Application.OpenURL("http://game-site.example/");
	}

	public void OnButtonFacebook()
	{
		Application.OpenURL("https://www.facebook.com/examplegame/");
	}

	public void OnButtonVK()
	{
		Application.OpenURL("https://vk.com/examplegame");
	}

	public void OnButtonTwitter()
	{
		Application.OpenURL("https://twitter.com/examplegame");
	}

	/// <summary>
	/// The null check covers calls that arrive before Start has created the music source.
	/// </summary>
	public void OnSliderMusicValueChanged(float value)
	{
		Game.SetVolumeMusic(value);
		if (audioSourceMusic != null)
			audioSourceMusic.volume = Game.GetVolumeMusic();
	}

	/// <summary>
	/// The click sound uses the volume from before this change, because it is read before
	/// SetVolumeSound runs.
	/// </summary>
	public void OnSliderSoundValueChanged(float value)
	{
		PlaySound(soundButton);
		Game.SetVolumeSound(value);
	}

	public void OnChangeLanguage(int index)
	{
		PlaySound(soundButton);
	}

	public void OnLanguageConfirm()
	{
		PlaySound(soundButton);
		UpdateLanguageButton();
	}


	/// <summary>
	/// Maps a language code to an index in languageImages, so the array needs ten entries in this
	/// order; an unknown code leaves the sprite as it is.
	/// </summary>
	private void UpdateLanguageButton()
	{
		string language = ClerkGame.GetCurrentLanguage();
		switch (language)
		{
			case "en":
				languageButton.sprite = languageImages[0];
				break;
			case "ru":
				languageButton.sprite = languageImages[1];
				break;
			case "fr":
				languageButton.sprite = languageImages[2];
				break;
			case "de":
				languageButton.sprite = languageImages[3];
				break;
			case "ne":
				languageButton.sprite = languageImages[4];
				break;
			case "es":
				languageButton.sprite = languageImages[5];
				break;
			case "pl":
				languageButton.sprite = languageImages[6];
				break;
			case "ua":
				languageButton.sprite = languageImages[7];
				break;
			case "jp":
				languageButton.sprite = languageImages[8];
				break;
			case "pt":
				languageButton.sprite = languageImages[9];
				break;
		}
	}

	/// <summary>
	/// Marks the game as rated on either answer, so the rate popup is not offered again; only "yes"
	/// opens the store page for Application.bundleIdentifier.
	/// </summary>
	public void OnRate(bool value)
	{
		PlaySound(soundButton);
		if (value)
		{
			Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
		}

		Game.SetIsAlreadyRate();
	}
	public void OnMail(bool value)
	{
		PlaySound(soundButton);
		if (value)
		{
			Game.SetIsAlreadyRate();
			string email = "support@game-studio.example";
			// EscapeURL encodes spaces as "+", and these are swapped for "%20" so mail clients
			// show spaces in the subject and body.
			string subject = WWW.EscapeURL("About Message Quest").Replace("+", "%20");
			string body = WWW.EscapeURL("Dear, Example Studio").Replace("+", "%20");
			Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
		}
	}

	protected void Start()
	{
		// The order matters: PlaySound stays silent in every step before the audio sources are
		// created further down.
		GameObject receiver = GameObject.Find(SceneManager.ReceiverHolderName);
		if (receiver != null) Destroy(receiver);
		CustomCursor.SetState(CustomCursor.CursorState.Usual);

		// With fastStart the continue action runs before the buttons and panels are set up.
		if (fastStart)
			OnButtonContinueClick();

		SetMainButtons();
		SetSettings();
		// Shows only the main panel; SetScenesButtons below ends the same way.
		OnButtonBackClick();

		SetScenesButtons();


		if (DataHolder.isCaseTheChaptersWindowToOpen)
		{
			OnButtonChapterClick();
		}

		UpdateLanguageButton();

		audioSource = this.gameObject.AddComponent<AudioSource>();
		transform.position = Camera.main.transform.position;											// audio Source
		audioSourceMusic = this.gameObject.AddComponent<AudioSource>();
		audioSourceMusic.volume = Game.GetVolumeMusic();
		if (music!=null){
		audioSourceMusic.clip = music;
		audioSourceMusic.loop = true;
		audioSourceMusic.Play();
		}
		if (Game.IsFirstRunning())
		{
			SystemLanguage languageSystem = Application.systemLanguage;
			string gameLanguage = Game.GetLanguage();
			// On a first run, an English game setting on a non-English system opens the language
			// picker instead of marking the first run as done.
			if ("en" == gameLanguage && languageSystem != SystemLanguage.English)
			{
				OnButtonLanguage();
			}
			else
			{
				Game.SetIsFirstRunning();
			}
		}
		else if (Game.IsGameOver() && !Game.IsAlreadyRate() && 900 < Time.time && !IsAlreadyShowRatePopup)
		{
			IsAlreadyShowRatePopup = true;
			popupRate.gameObject.SetActive(true);
		}

		// These subscriptions happen on each Start of this menu object.
		popupLanguage.callBackChangeLanguage += OnChangeLanguage;
		popupLanguage.callBackConfirm += OnLanguageConfirm;

		popupRate.callBack += OnRate;
		popupMail.callBack += OnMail;
		// Frees assets left unreferenced by the scene that led here.
		Resources.UnloadUnusedAssets();
	}

	private void SetMainButtons()
	{
		// Continue and Chapters appear only once a scene past 0 is saved.
		bool isActive = 0 < Game.GetCurrentScene();
		buttonContinue.gameObject.SetActive(isActive);
		isActive = 0 < Game.GetCurrentScene();
		buttonChapters.gameObject.SetActive(isActive);

		// Exit is shown only on desktop players and editors.
		switch (Application.platform)
		{
			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.WindowsEditor:
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.LinuxPlayer:
				buttonExit.gameObject.SetActive(true);
				break;
			default:
				buttonExit.gameObject.SetActive(false);
				break;
		}
	}

	public void SetScenesButtons()
	{
		int chaptersCount = scenesButtons.Length;
		// The full version sets the opened scene to 4; the free version uses
		// DataHolder.openChaptersForDebuggingStatic.
		if (!DataHolder.isFreeVersion)
		{
			Game.SetOpenedScene(4);
		}
		else
		{
			Game.SetOpenedScene(DataHolder.openChaptersForDebuggingStatic);
		}

		int chapterOpened = Game.GetOpenedScene();
		// Clamped so the loops stay inside scenesButtons.
		chapterOpened = Mathf.Min(chapterOpened, chaptersCount);

		if (DataHolder.isFreeVersion && DataHolder.adBlocksActiveList.Count == 0)
		{
			OnButtonChapterClick();
		}

		DataHolder.adBlocksActiveList.Sort();

		// Buttons below the opened count become interactable unless their name is in the ad-block
		// list; blocked buttons keep their current state.
		for (int i = 0; i < chapterOpened; i++)
		{
			if (!DataHolder.adBlocksActiveList.Contains(scenesButtons[i].name))
			{
				scenesButtons[i].interactable = true;
			}
		}

		// The rest are disabled, apart from index 16. Example: 4 opened and 18 buttons enable 0 to
		// 3, disable 4 to 17, and re-enable 16.
		for (int i = chapterOpened; i < chaptersCount; i++)
		{
			scenesButtons[i].interactable = false;
			if (16 == i)
			{
				scenesButtons[i].interactable = true;
			}
		}

		// Returns to the main panel, which also hides a chapters panel opened earlier in this
		// method.
		OnButtonBackClick();
	}

	private void SetSettings()
	{
		sliderSound.value = Game.GetVolumeSound();
		sliderMusic.value = Game.GetVolumeMusic();
	}

	/// <summary>
	/// Turns off every menu panel and popup, so each screen change starts from nothing visible.
	/// </summary>
	private void HideAll()
	{
		panelMainButtons.SetActive(false);
		panelChaptersButtons.SetActive(false);
		panelSettingsButtons.SetActive(false);
		popupDialog.gameObject.SetActive(false);
		panelChaptersDevGammButtons.gameObject.SetActive(false);
		popupLanguage.gameObject.SetActive(false);
		popupRate.gameObject.SetActive(false);
		popupMail.gameObject.SetActive(false);
	}

	/// <summary>
	/// On "yes" it wipes the save data and recomputes the main and chapter buttons from the reset
	/// state.
	/// </summary>
	private void ResetSaves(bool value)
	{
		PlaySound(soundButton);
		if (value)
		{
			Game.ResetSaveData();
			SetMainButtons();
			SetScenesButtons();
		}
	}


	#region SoundFunctions
	private void PlaySound(AudioClip clip)
	{
		float volume = Game.GetVolumeSound();
		PlaySound(clip, volume);
	}
	private void PlaySound(AudioClip clip, float volume)
	{
		if (clip != null && audioSource != null)
		{
			audioSource.PlayOneShot(clip, volume);
		}
	}
	#endregion
}
