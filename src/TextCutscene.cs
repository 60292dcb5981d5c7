/*
 * Forwards print and clear events to Character's Say and ShutUp.
 */
using UnityEngine;

public class TextCutscene : Character
{
    public void Print(EventArgs args)
    {
        Say(args);
    }

    public void Clear(EventArgs args)
    {
        ShutUp(args);
    }
}
