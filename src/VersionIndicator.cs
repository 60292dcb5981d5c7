/*
 * Fills a UI Text with "ver. 1." followed by the contents of the "version" text resource.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class VersionIndicator : MonoBehaviour
{
    public Text label;
    protected void Start ()
    {
        if (label != null)
        {
            TextAsset verText = Resources.Load<TextAsset>("version");
            label.text = "ver. 1." + verText.text;
        }

	}
}
