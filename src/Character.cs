using UnityEngine;
using UnityEngine.UI;
using TouchScript.Gestures;

/// <summary>
/// Персонаж для этапов катсцены: реплики в облачке, анимации, перемещение.
/// </summary>
public class Character : MonoBehaviour
{
    [Header("Character")]
    public GameObject bubble;// облачко реплики, тап по нему закрывает его
    public Text bubbleText;// текст реплики

    private int textId;
    private bool notify;// этап ждёт тапа по облачку

    protected void Awake()
    {
        if (bubble != null)
        {
            TapGesture tapGesture = bubble.GetComponent<TapGesture>();
            if (tapGesture == null)
            {
                tapGesture = bubble.AddComponent<TapGesture>();
            }
            tapGesture.Tapped += OnBubbleTapped;
            bubble.SetActive(false);
        }
    }

    /// <summary>
    /// Показывает реплику TextID в облачке. При перемотке облачко не показывается.
    /// </summary>
    public void Say(EventArgs args)
    {
        if (args.fastForward)
        {
            bubble.SetActive(false);
            return;
        }
        textId = args.TextID;
        notify = args.Notify;
        bubbleText.text = ClerkGame.GetText(textId);
        bubble.SetActive(true);
        Historian.BubblePrint(textId);
    }

    public void ShutUp(EventArgs args)
    {
        bubble.SetActive(false);
    }

    private void OnBubbleTapped(object sender, System.EventArgs e)
    {
        Historian.BubbleClick(textId);
        bubble.SetActive(false);
        if (notify)
        {
            notify = false;
            CutscenePlayer.Instance.OnActEnded(tag);
        }
    }

    /// <summary>
    /// Анимация из этапа: имя состояния в String.
    /// </summary>
    public void Anim(EventArgs args)
    {
        Anim(args.String, args);
    }

    public void Anim(string state, EventArgs args)
    {
        GetComponentInChildren<Animator>().Play(state);
    }

    public void SetPosition(EventArgs args)
    {
        SetPosition(new Vector3(args.Vector.x, args.Vector.y, transform.localPosition.z));
    }

    public virtual void SetPosition(Vector3 position)
    {
        transform.localPosition = position;
    }
}
