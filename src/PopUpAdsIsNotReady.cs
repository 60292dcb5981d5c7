/*
 * Closes this popup by deactivating its own object when OK is pressed.
 */
using UnityEngine;

public class PopUpAdsIsNotReady : MonoBehaviour {
	public void OkButton()
	{
		this.gameObject.SetActive(false);
	}

}
