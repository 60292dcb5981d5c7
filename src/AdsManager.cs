/*
 * Gates a chapter button behind a rewarded ad in the free version. Each block keeps an "active" or
 * "inactive" flag in PlayerPrefs under the name of its parent ButtonScene, and mirrors the active
 * names in DataHolder.adBlocksActiveList. ShowAd plays a rewarded video, and a finished view
 * clears the flag, hides the block, may advance the opened scene and refreshes the main menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class AdsManager : MonoBehaviour {

    bool isInternetConect;
    /// <summary>
    /// Set by SetAdsBlock and used by adblockState as its PlayerPrefs key.
    /// </summary>
    string adBlockName;

    [SerializeField]
    string gameID = "YOUR_GAME_ID";
    string googleStore = "https://play.google.com/store/apps/details?id=com.example.messagequest";

    // Initialize the Ads service:
    public void Awake()
    {
        // In the paid version the block is simply deactivated.
        if (DataHolder.isFreeVersion)
        {
            SetAdsBlock();
        }
        else
        {
            gameObject.SetActive(false);
        }
        Advertisement.Initialize(gameID);
    }

    /// <summary>
    /// Writes the message into the first Text of the first PopUpMessage under "Canvas2", which may
    /// be inactive, then shows it.
    /// </summary>
    public static void PopUpMessage(string message) 
	{
		GameObject canvas = GameObject.Find ("Canvas2");
		PopUpMessage[] popups = canvas.GetComponentsInChildren<PopUpMessage> (true);
		Text[] text = popups[0].gameObject.GetComponentsInChildren<Text>(true);
		text[0].text = message;
		popups[0].gameObject.SetActive (true);
	}

    /// <summary>
    /// An "active" state shows the block and adds the chapter name once. An "inactive" state
    /// removes the name and hides the block. Any other value changes nothing.
    /// </summary>
    public void InitialSetAdsBlock(string chapterName)
    {
        bool adAddToList = DataHolder.adBlocksActiveList.Contains(chapterName);
        if (adblockState == "active")
        {
            gameObject.SetActive(true);
            if (!adAddToList)
            {
                DataHolder.adBlocksActiveList.Add(chapterName);
            }
        }
        else if (adblockState == "inactive")
        {
            if (adAddToList)
            {
                DataHolder.adBlocksActiveList.Remove(chapterName);
            }
            gameObject.SetActive(false);
        }
    }

    public void SetAdsBlock()
    {
        // The first ButtonScene among the parents, inactive ones included, supplies the key.
        adBlockName = GetComponentsInParent<ButtonScene>(true)[0].name;
        bool adAddToList = DataHolder.adBlocksActiveList.Contains(adBlockName);
        if (adblockState == "active")
        {
            gameObject.SetActive(true);
            if (!adAddToList)
            {
                DataHolder.adBlocksActiveList.Add(adBlockName);
            }
        }
        else if (adblockState == "inactive")
        {
            if (adAddToList)
            {
                DataHolder.adBlocksActiveList.Remove(adBlockName);
            }
            gameObject.SetActive(false);
        }
    }
	
	public void Buy()
	{
		Application.OpenURL (googleStore);
	}

    public string adblockState
    {
        get
        {
            // A missing key reads as "active", so every block starts locked.
            return PlayerPrefs.GetString(adBlockName, "active");
        }
        set
        {
            PlayerPrefs.SetString(adBlockName, value);
        }
    }

    public void ShowAd()
    {
        // Create an options object and assign the delegate:
        var options = new ShowOptions { resultCallback = HandleShowResult };

        // Connectivity is checked before readiness, so offline users get the connection message.
        if (DataHolder.IsInternetAvailable())
        {
            // Show the ad:
            if (Advertisement.IsReady())
            {
                Advertisement.Show("rewardedVideo", options);
            }
            else
            {
                PopUpMessage("Sorry, advertisement isn't ready to be shown");
            }
        }
        else
        {
            PopUpMessage("Please check your internet connection and try again");
        }
    }

    // Handle the result of showing an ad:
    void HandleShowResult(ShowResult result)
    {
        // Only a finished view gives the reward. The result arrives later through this callback.
        if (result == ShowResult.Finished)
        {
            Debug.Log("Video completed - Offer a reward to the player");
            RewardForViewedAd();
        }
        else if (result == ShowResult.Skipped)
        {
            Debug.LogWarning("Video was skipped - Do NOT reward the player");
        }
        else if (result == ShowResult.Failed)
        {
            Debug.LogError("Video failed to show");
        }
    }

    void RewardForViewedAd()
    {
        // Saving "inactive" keeps the block hidden when SetAdsBlock runs on later loads.
        adblockState = "inactive";
        DataHolder.adBlocksActiveList.Remove(adBlockName);
        gameObject.SetActive(false);
        WhenPreviosChapterUnlockedDo();
    }

    void WhenPreviosChapterUnlockedDo()
    {
         // The chapter number is parsed from the characters after the first twelve. For example,
         // number 5 with opened scene 4 gives a difference of 1, so scene 5 opens. With opened
         // scene 3 the opened scene stays unchanged.
         int adblockChapterNum = int.Parse(adBlockName.Substring(12) );
         if (adblockChapterNum - Game.GetOpenedScene() == 1)
         {
            Game.SetOpenedScene(adblockChapterNum);

         }
        // The buttons are rebuilt after any scene change so that the unlocked chapter shows.
        FindObjectOfType<MainMenu>().SetScenesButtons();
        FindObjectOfType<MainMenu>().OnButtonChapterClick();
    }
}
