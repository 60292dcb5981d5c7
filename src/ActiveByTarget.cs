using UnityEngine;

public class ActiveByTarget : MonoBehaviour {

	// Use this for initialization
	void Start () {
        gameObject.SetActive(false);
    }
}
