/*
 * Runs a yes/no popup whose message and button labels come from localization ids. Awake finds or
 * adds a ButtonLocalization on the text and both buttons, then applies the ids. Callers change the
 * ids and call Refresh, and OnButtonClick hides the popup and passes the answer to callBack.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PopupDialog : MonoBehaviour
{
	public Text text;
	public Button buttonYes;
	public Button buttonNo;
	 
	public int locTextID;
	public int locButtonYesID;
	public int locButtonNoID;
	/// <summary>
	/// A multicast delegate: every handler added with += receives each answer.
	/// </summary>
	public Action<bool> callBack;
	private ButtonLocalization btnLocText;
	private ButtonLocalization btnLocYes;
	private ButtonLocalization btnLocNo;

	/// <summary>
	/// Needs Awake to have run, since the three localization references are set there.
	/// </summary>
	public void Refresh()
	{
            btnLocText.SetLocalizationID(locTextID);
            btnLocYes.SetLocalizationID(locButtonYesID);
            btnLocNo.SetLocalizationID(locButtonNoID);
    }

	public void OnButtonClick(bool value)
	{
		// Hides the popup before invoking handlers, so a handler can reopen it.
		gameObject.SetActive(false);
		if (callBack != null)
		{
			callBack(value);
		}
    }


    protected void Awake()
	{
        btnLocText = text.GetComponent<ButtonLocalization>();
        if (null == btnLocText)
		btnLocText = text.gameObject.AddComponent<ButtonLocalization>();
        btnLocYes = buttonYes.GetComponent<ButtonLocalization>();
        if (null == btnLocYes)
            btnLocYes = buttonYes.gameObject.AddComponent<ButtonLocalization>();
        btnLocNo = buttonNo.GetComponent<ButtonLocalization>();
        if (null == btnLocNo)        
		btnLocNo = buttonNo.gameObject.AddComponent<ButtonLocalization>();
		Refresh();
	}
}
