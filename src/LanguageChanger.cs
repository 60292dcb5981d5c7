/*
 * Button hook that switches the game to ClerkGame's next language.
 */
using UnityEngine;

public class LanguageChanger : MonoBehaviour {
    public void ChangeLanguage()
    {
        ClerkGame.SetNextLanguage();
    }
}
