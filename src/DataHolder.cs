/*
 * Keeps one persistent holder across scenes and copies its inspector settings into statics that
 * other scripts read. While enabled it listens for the TurnOnAllAdBlocks event.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataHolder :MonoBehaviour {
	public static DataHolder instanse;
	public static bool isFreeVersion;
	public bool IsFree;
	public static bool isCaseTheChaptersWindowToOpen { get; set; }
	public static List<string> adBlocksActiveList = new List<string>();
	public static int openChaptersForDebuggingStatic;
	public int openChaptersForDebugging;


	void Awake()
	{
		// Any later copy destroys itself, so the first holder's settings win.
		if (instanse != null){
			Destroy (gameObject);
		}
		else{
			// Only the holder that stays sets these statics.
			isFreeVersion = IsFree;
			openChaptersForDebuggingStatic = openChaptersForDebugging;
			instanse = this;	
			DontDestroyOnLoad(gameObject);
		}
	}
	
	void OnEnable()
	{
		EventManager.StartListening("TurnOnAllAdBlocks", TurnOnAllAdBlocks);
	}
	void OnDisable()
	{
		EventManager.StopListening("TurnOnAllAdBlocks", TurnOnAllAdBlocks);
	}

	void Update()
	{
		IsInternetAvailable();
	}

	void TurnOnAllAdBlocks()
	{
		if (isFreeVersion == true)
		{
			// Includes inactive children, so hidden chapter buttons are switched too. Each block
			// is set to "active" and then told to refresh.
			GameObject go = FindObjectOfType<MainMenu>().panelChaptersButtons;
			AdsManager[] arrAdsManager = go.GetComponentsInChildren<AdsManager>(true);
			foreach (AdsManager eachAdBlock in arrAdsManager)
			{
				eachAdBlock.adblockState = "active";
				eachAdBlock.SetAdsBlock();
			}
		}
		else
			return;
	}

	public static bool IsInternetAvailable()
	{
		// check if internet is reachable
		bool isReachable = Application.internetReachability != NetworkReachability.NotReachable;
		
		// if it's not reachable then don't do anything and return false
		if(isReachable)
			return true;
		else
			return false;
	}
}
