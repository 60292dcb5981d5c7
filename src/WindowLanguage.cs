/*
 * Language picker: OnSelect notifies listeners, applies the chosen language, then Confirm records
 * the first run and closes the window.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class WindowLanguage : MonoBehaviour {

	public Action<int> callBackChangeLanguage;
	public Action callBackConfirm;

	public void OnSelect(int index)
	{
		if (callBackChangeLanguage!=null)
			callBackChangeLanguage(index);
			
		// The index must be valid for ClerkGame.Languages.
		ClerkGame.SetLanguage(ClerkGame.Languages[index]);
		Confirm();
	}

	public void Confirm()
	{
		if (callBackConfirm!=null)
			callBackConfirm();
		Game.SetIsFirstRunning();
		this.gameObject.SetActive(false);			
	}
}
