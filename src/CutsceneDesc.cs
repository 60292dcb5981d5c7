using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Описание катсцены: этапы, которые CutscenePlayer проигрывает по очереди.
/// </summary>
public class CutsceneDesc : ScriptableObject, IAct
{
    [Serializable]
    public class Stage
    {
        public string Tag;// тег объектов, которым шлётся Function
        public string Function;
        public string String;
        public int TextID;
        public Vector2 Vector;
        public bool Notify;
        public string Sound;// звук в начале этапа
        public float Delay;// секунд до следующего этапа
    }

    public List<Stage> Stages = new List<Stage>();

    private string callbackObject;
    private string callbackFunction;

    public void Play(string callbackObject, string callbackFunction, bool fastForward = false)
    {
        this.callbackObject = callbackObject;
        this.callbackFunction = callbackFunction;
        CutscenePlayer.Instance.Play(this, fastForward);
    }

    /// <summary>
    /// Вызывается плеером по окончании: сообщает колбэку и забывает его.
    /// </summary>
    public void Complete()
    {
        string obj = callbackObject;
        string function = callbackFunction;
        callbackObject = null;
        callbackFunction = null;
        if (!string.IsNullOrEmpty(obj) && !string.IsNullOrEmpty(function))
        {
            GameObject.Find(obj).SendMessage(function);
        }
    }

    public void ResetState()
    {
    }

    public void Pause()
    {
        CutscenePlayer.Instance.Stop(this);
    }

    public string GetName()
    {
        return name;
    }
}
