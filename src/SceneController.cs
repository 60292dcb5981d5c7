/*
 * Runs a scene's acts on top of GameDirector. On Awake it records the scene start, stores the
 * scene's build index as opened and current, and resets the act to 0. It then either plays the
 * acts or finishes the level at once. Gameplay objects register through AddGameplay so ShowHelp
 * can reach them. Each finished act advances the act stored in Game.
 */
using UnityEngine;
using System.Collections.Generic;
using TouchScript;
using System;

public class SceneController : GameDirector
{
	[Header("Scene Controller")]
	public string nextLevelName = string.Empty;
    public bool isCanHelp = true;

    List<Gameplay> allGameplay = new List<Gameplay>();

	protected void Awake()
	{
		base.Awake();

		var currentSceneName = Application.loadedLevelName;
	    Historian.SceneStart(currentSceneName);

	    var currentSceneIndex = Application.loadedLevel;

	    Game.SetOpenedScene(currentSceneIndex);
	    Game.SetCurrentScene(currentSceneIndex);
	    Game.SetCurrentAct(0);

	    // The larger of the two wins. With fastForwardToAct 3, skipCount 1 and three acts,
	    // skipCount becomes 3 and the level completes without playing.
	    skipCount = Mathf.Max(SceneManager.instance.fastForwardToAct, skipCount);

		if(skipCount < acts.Length)
		{
			PlaySceneController();
		}
	    else
	    {
	    	CompleteLevel();
	    }
	}

	protected void Start()
	{
		Resources.UnloadUnusedAssets();
	}

	public void PlaySceneController()
	{
		Play(GetName(), "CompleteLevel", false);
	}

	public void LoadLevel(string name)
	{
		SceneManager.instance.LoadScene(name, -1);
	}

	public void CompleteLevel()
	{
	    Historian.SceneFinish(Application.loadedLevelName);
        
        PauseButton pauseButton = GameObject.Find("Pause Button").GetComponent<PauseButton>();
        pauseButton.SetEnabledGameplay(false);
        //on end of each chapter show the screen of chapters (ADVERT)
        string buttonChapterThatWasOpened = "Button Scene " + (Application.loadedLevel + 1);
        // Scene index 4 gives "Button Scene 5". In the free version, an entry in the ad list sends
        // the player to build index 20 with the chapters flag set instead of to nextLevelName.
        if (DataHolder.isFreeVersion == true && DataHolder.adBlocksActiveList.Contains(buttonChapterThatWasOpened))
        {
            DataHolder.isCaseTheChaptersWindowToOpen = true;
            Application.LoadLevel(20);
        }
        else
	        LoadLevel(nextLevelName);
	}

    public void AddGameplay(Gameplay gameplay)
    {
        allGameplay.Add(gameplay);
    }

    public void ShowHelp()
    {
        if (isCanHelp)
        {
            for (int i = 0, max = allGameplay.Count; i < max; i++)
            {
                var eachGameplay = allGameplay[i];
                eachGameplay.DoHelp();
            }
        }
    }

	public override void OnActStart()
	{
		var currentActIndex = GetCurrentActIndex();

        // Only the first act that actually plays hides the loading screen.
        if(currentActIndex == skipCount)
        {
        	SceneManager.instance.HideLoadingScreen(false);
        }
	}

	public override void OnActComplete()
	{
		var currentActIndex = GetCurrentActIndex();
		var nextActIndex = currentActIndex + 1;

		// Saves the act after the one just finished.
		Game.SetCurrentAct(nextActIndex);
	}
}
