/*
 * Connects the game to the Facebook SDK for initialization, login, logout and feed sharing, and
 * keeps the login and logout buttons in step with the session. Awake starts SDK initialization and
 * Unity Ads, and hides the logout button until a login succeeds. Login and share first check
 * connectivity through DataHolder and report failures or outcomes through AdsManager popups. SDK
 * results come back asynchronously through AuthCallback and ShareCallback.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;

public class ManagerFB : MonoBehaviour {

	public GameObject logInFB;
	public GameObject logOutFB;
	public Sprite logo;
	private string googleStore = "https://play.google.com/store/apps/details?id=com.welrazo.messagequest" ;
	private string imgApp="https://images.example/share.png";

	void Awake()
	{
		InitFB();
		// Logout is hidden at start; AuthCallback shows it after a successful login, and LogoutFB
		// hides it again.
		logOutFB.SetActive (false);
		// Unity Ads
		UnityEngine.Advertisements.Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
	}

	public void InitFB()
	{
		// Init runs only once per process; later calls just log an app activation.
		if (!FB.IsInitialized)
		{
			// Initialize the Facebook SDK
			FB.Init(InitCallback,OnHideUnity);
		}
		else
		{
			// Already initialized, signal an app activation App Event
			FB.ActivateApp();
			Debug.Log(" Initialized the Facebook SDK successfully");
		}
	}
	private void InitCallback()
	{
		if (FB.IsInitialized){
			// Already initialized, signal an app activation App Event
			FB.ActivateApp();
			Debug.Log(" Initialized the Facebook SDK successfully");
		}
		else{
			Debug.Log("Failed to Initialize the Facebook SDK");
		}
	}

	private void OnHideUnity (bool isGameShown)
	{
		// timeScale 0 freezes time-scaled updates while the SDK overlay covers the game, and 1
		// restores normal speed.
		if (!isGameShown){
			// Pause the game - we will need to hide
			Time.timeScale = 0;
		}
		else
		{
			// Resume the game - we're getting focus again
			Time.timeScale = 1;
		}
	}
	public void LogInFB()
	{
		if (DataHolder.IsInternetAvailable ()) {
			// Read permissions requested at login; AuthCallback logs each one that was granted.
			var perms = new List<string>(){"public_profile", "email", "user_friends"};
			FB.LogInWithReadPermissions(perms, AuthCallback);
		} else {
			AdsManager.PopUpMessage("Please check your internet connection and try again");
		}
	}
	private void AuthCallback(ILoginResult result) {
		// If login fails or is cancelled without an error message, neither branch runs and the
		// buttons stay unchanged.
		if (FB.IsLoggedIn) {
			AccessToken aToken = AccessToken.CurrentAccessToken;
			// AccessToken class will have session details
			// Print current access token's User ID
			Debug.Log(aToken.UserId);
			// Print current access token's granted permissions
			foreach (string perm in aToken.Permissions) {
				Debug.Log(perm);
			}
			logInFB.SetActive(false);
			logOutFB.SetActive(true);
			AdsManager.PopUpMessage("You've successfully \n logged in");
		} else if (!string.IsNullOrEmpty(result.Error))
		{
			Debug.Log("ShareLink Error: "+result.Error);
			AdsManager.PopUpMessage(result.Error);
		}
	}
	public void LogoutFB()
	{
		if (FB.IsLoggedIn)
		{
		FB.LogOut();
		
		logInFB.SetActive(true);
		logOutFB.SetActive(false);

			AdsManager.PopUpMessage("You've successfully \n logged out");
		}
	}
	public void ShareFB()
	{
		if (DataHolder.IsInternetAvailable ()) {
			Uri url=new Uri(googleStore);
			FacebookDelegate<IShareResult>shareCallback=ShareCallback;
			// Only the link and picture URIs are filled; the empty strings leave the other feed
			// fields blank.
			FB.FeedShare("",url,"","","",new Uri(imgApp),"",shareCallback);
		} else {
			AdsManager.PopUpMessage("Please check your internet connection and try again");
		}
	}
	private void ShareCallback (IShareResult result) {
		// Branches are checked in order: error, then cancel, then a returned post id, which is
		// shown to the user as is, and finally a generic success message.
		if (!string.IsNullOrEmpty(result.Error))
		{
			Debug.Log("ShareLink Error: "+result.Error);
			AdsManager.PopUpMessage(result.Error);
		} else if (result.Cancelled)
		{
			Debug.Log("Canselled");
		}
		else if (!string.IsNullOrEmpty(result.PostId))
		{
			Debug.Log(result.PostId);
			AdsManager.PopUpMessage(result.PostId);
		}
		else
		{
			Debug.Log("ShareLink success!");
			AdsManager.PopUpMessage("You've successfully \n posted the link");
		}
	}
	
}
