/*
 * Puts the localized text for the stored id on this object's Text, or on its first child's Text if
 * it has none, when enabled and whenever the id changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonLocalization : MonoBehaviour
{
	private int localizationID;

	public void SetLocalizationID(int id)
	{
		localizationID = id;
		Refresh();
	}

	protected void OnEnable()
	{
		Refresh();
	}

	private void Refresh()
	{
		Text text = GetComponent<Text>();
		if (text == null && 0 < transform.childCount)
			text = transform.GetChild(0).GetComponent<Text>();
		if (text != null)
			text.text = ClerkGame.GetText(localizationID);
	}
}
