/*
 * On start, waits one frame and then loads the scene named by SceneName.
 */
using System.Collections;
using UnityEngine;

public class LoadScene : MonoBehaviour {
    public string SceneName;

    private IEnumerator Start()
    {
        yield return null;
        Application.LoadLevel(SceneName);
    } 
}
