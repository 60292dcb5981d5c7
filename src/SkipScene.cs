/*
 * Loads a scene by name after asking the project's SceneManager singleton to hide its loading
 * screen.
 */
using UnityEngine;

public class SkipScene : MonoBehaviour 
{
    //-----------------------------------------------------------------------------------------------------------------
    public void LoadScene(string sceneName)
    {
        SceneManager.instance.HideLoadingScreen(true);
        Application.LoadLevel(sceneName);
    }

    //-----------------------------------------------------------------------------------------------------------------
}
