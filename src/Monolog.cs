using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// Скрипт монолога. Показывает текст по textID в своём окне.
/// </summary>
public class Monolog : MonoBehaviour
{
    public Text textHolder;// Поле с текстом монолога.
    public GameObject holder;// Подокно самого монолога.
    public AudioClip soundTap;// Звук, сопровождающий смену или окончание монолога.
    private int textId = 0;// id текущего текста монолога, 0 - монолог не показан.
    /// <summary>
    /// Сначала окно спрятано.
    /// </summary>
    private void Awake()
    {
        holder.SetActive(false);
    }
    /// <summary>
    /// Показывает текст монолога по textID.
    /// </summary>
    /// <param name="args">Аргументы. Юзается только textID.</param>
    public void Say(EventArgs args)
    {
        if (textId != 0)
        {
            Sound.Instance.Play(soundTap);
            Historian.MonologClick(textId);
        }

        textId = args.TextID;       

        string monolog = ClerkGame.GetText(textId);
        Historian.MonologSay(textId);
        if (!string.IsNullOrEmpty(monolog))
        {
            holder.SetActive(true);
            textHolder.text = monolog;
        }

        CustomCursor.SetState(CustomCursor.CursorState.Usual);
    }   
    
    /// <summary>
    /// Прячет окно монолога.
    /// </summary>
    /// <param name="args">Аргументы. Не юзается.</param>
    public void ShutUp(EventArgs args)
    {
        Sound.Instance.Play(soundTap);

        CustomCursor.SetState(CustomCursor.CursorState.Uninteractive);
        CustomCursor.SetIsInteractiveStatic(false);

        Historian.MonologClick(textId);
        textId = 0;

        holder.SetActive(false);
    }
}
