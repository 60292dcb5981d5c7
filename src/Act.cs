/*
 * Declares shared enums for direction, facing, orientation and language, a serializable Response
 * record, and IAct, the play, complete, reset and pause contract for game actions.
 */
using UnityEngine;
using System;

public enum Direction {Left,Up,Right,Down};
public enum Facing {Left,Right};
public enum Orientation{Vertical,Horizontal};
public enum Language{Ru,En};

[Serializable]
public struct Response
{
    public String text;
    public int id;
    public string currentText;
    public int nextQuestionID;
}


public interface IAct{
	void Play(string callbackObject, string callbackFunction, bool fastForward = false);
	void Complete();
	void ResetState();
	void Pause();
    string GetName();
}
