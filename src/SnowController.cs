/*
 * Moves this renderer into the "UI" sorting layer when it starts.
 */
using UnityEngine;

public class SnowController : MonoBehaviour
{
    void Start()
    {
        GetComponent<Renderer>().sortingLayerName = "UI";
    }
}
