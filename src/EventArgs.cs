using UnityEngine;

/// <summary>
/// Аргументы, которые этап катсцены передаёт вызываемому методу.
/// </summary>
public class EventArgs
{
    public int TextID;
    public Vector2 Vector;
    public string String;
    public bool Notify;// ждать OnActEnded от получателя
    public bool fastForward;
}
