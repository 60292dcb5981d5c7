/*
 * Button handler that closes a popup by deactivating its game object.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpMessage : MonoBehaviour {

	public void OkButton()
	{
		this.gameObject.SetActive (false);
	}

}
