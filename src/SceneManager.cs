/*
 * Keeps one SceneManager alive across scenes and loads levels through an intermediate empty scene.
 * LoadScene records the target and the fast-forward act, freezes the current frame as a loading
 * screen, and then loads the empty level. When a SceneManager in that level wakes up, it finds the
 * surviving instance, calls onNewLevel to load the recorded target, and removes itself. Start sets
 * up Google Play Games, signs the user in and logs the achievement descriptions.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class SceneManager : MonoBehaviour {
	public bool isLimitedEditionGame;
	public int openedScenesInLimitedEdition;

	public static string ReceiverHolderName {
		get {
			return "Curtain Loading";
		}
	}

	public static SceneManager instance;
	public GameObject frameReceiver;
	public string emptyLevelName = "empty";
	/// <summary>
	/// -1 means no index is pending; onNewLevel then falls back to nextLevelName.
	/// </summary>
	public int nextLevelIndex = -1;
	public int fastForwardToAct;
	public string nextLevelName;
	
	public void LoadScene(int index, int act = -1) {
		// Adds one to the index, so LoadScene(2) loads build index 3.
		StartCoroutine(LoadSceneCoroutine(index + 1, null, act));
	}

	public void LoadScene(string sceneName, int act = -1) {
		StartCoroutine(LoadSceneCoroutine(-1, sceneName, act));
	}
	
	public IEnumerator LoadSceneCoroutine(int index = -1, string sceneName = null, int act = -1) {
		SetLoadingScreen();
		fastForwardToAct = act;
		nextLevelIndex = index;
		nextLevelName = sceneName;
		// Waits one frame after showing the loading screen, and only then loads the empty level.
		yield return null;
		Application.LoadLevel(emptyLevelName);
	}

	public void SetLoadingScreen() {
		int width = Screen.width;
		int height = Screen.height;
		// Renders the main camera once into an offscreen texture with a 24-bit depth buffer and
		// copies the pixels into a Texture2D. The camera and the active texture are reset
		// afterwards, so normal rendering resumes.
		RenderTexture rt = new RenderTexture(width, height, 24);
		Camera camera = Camera.main;
		camera.targetTexture = rt;
		Texture2D screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);

		camera.Render();
		RenderTexture.active = rt;
		screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		screenShot.Apply();
		camera.targetTexture = null;
		RenderTexture.active = null;
		Destroy(rt);

		GameObject receiver = GameObject.Find(ReceiverHolderName);
		if (null == receiver) {
			// The loading screen is created once and kept across scene loads, so later calls reuse
			// it.
			receiver = Instantiate(frameReceiver);
			receiver.name = ReceiverHolderName;
			DontDestroyOnLoad(receiver);
		}

		Image screenshot = receiver.transform.FindChild("Screenshot Image").GetComponent<Image>();
		if (screenshot != null) {
			screenshot.enabled = true;
			Color color = screenshot.color;
			color.a = 1f;
			screenshot.color = color;
			// The screenshot becomes a centred sprite at 40 pixels per unit, shown fully opaque.
			screenshot.sprite = Sprite.Create(screenShot, new Rect(0f, 0f, width, height), new Vector2(0.5f, 0.5f), 40);
		}

        Image back = receiver.transform.FindChild("Back Image").GetComponent<Image>();
		Color backColor = back.color;
		backColor.a = 1f;
		back.color = backColor;

        Text text = receiver.transform.GetComponentInChildren<Text>();
		Color textColor = text.color;
		textColor.a = 1f;
		text.color = textColor;
	}
	public void HideLoadingScreen( bool immediately = false ) {
		GameObject loadingScreen = GameObject.Find( ReceiverHolderName );
		if (loadingScreen != null) {
			if (immediately) {
				// Immediate hiding disables only the first Image found under the screen; otherwise
				// the whole screen fades out over 0.25 seconds.
				Image image = loadingScreen.GetComponentInChildren<Image>();
				if (image != null) {
					image.enabled = false;
				}
			}
			else {
				StandardAnimations.DoVanishingUI(loadingScreen, 0.25f, null, false);
			}
		}
	}
	
	protected void Awake(){
		if (null == instance) {
			instance = this;
			// The first instance survives every scene load.
			DontDestroyOnLoad(instance);
		} else {
			// A later copy only hands control to the surviving instance and then destroys its own
			// component.
			instance.onNewLevel();
			Destroy(this);
		}
	}

	protected void Start() {
		Debug.Log("Try to init Google Play Games");
		// Setup errors are only logged, so sign-in is still attempted after a failed setup.
		try {
			var config = new PlayGamesClientConfiguration.Builder()
				.Build();
			PlayGamesPlatform.InitializeInstance(config);
			// recommended for debugging:
			PlayGamesPlatform.DebugLogEnabled = true;
			// Activate the Google Play Games platform
			PlayGamesPlatform.Activate();
		} catch (Exception e) {
			Debug.Log("Exception: " + e);
		}

		Debug.Log("Try to authenticate");
		try {
			if (!Social.localUser.authenticated) {
				// authenticate user:
				Social.localUser.Authenticate((bool success) => {
					if (success) {
						Debug.Log("Authentication successful");
						string userInfo = "Username: " + Social.localUser.userName +
							"\nUser ID: " + Social.localUser.id +
							"\nIsUnderage: " + Social.localUser.underage;
						Debug.Log(userInfo);
						this.showAuthenticatedPopup();
					}
					else {
						Debug.Log("Authentication failed");
					}
				});
			} else { 
				this.showAuthenticatedPopup();
			}
		} catch (Exception e) {
			Debug.Log("Exception: " + e);
		}
	}

	private void showAuthenticatedPopup() {
		Social.LoadAchievementDescriptions((IAchievementDescription[] descriptions) => {
			if (descriptions.Length > 0) {
				Debug.Log("Got " + descriptions.Length + " achievement descriptions");
				string text = "Achievement Descriptions:\n";
				foreach (IAchievementDescription description in descriptions) {
					text += "\t" + description.id + " " +
						description.title + " " +
						description.unachievedDescription + "\n";
				}
				Debug.Log(text);
			} else {
				Debug.Log("Failed to load achievement descriptions");
			}
		});
	}
	
	private void onNewLevel(){
		Resources.UnloadUnusedAssets();
		// An index takes priority over a name. Both are cleared afterwards so a later Awake does
		// not load the same level again.
		if (nextLevelIndex != -1) {
			Application.LoadLevel(nextLevelIndex);
		}else if (!string.IsNullOrEmpty(nextLevelName)){
			Application.LoadLevel(nextLevelName);
		}
		nextLevelIndex = -1;
		nextLevelName = null;
	}
}
