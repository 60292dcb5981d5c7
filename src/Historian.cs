/*
 * Times how long players take to click past monolog lines and speech bubbles, and how long
 * gameplay sections last, then reports the results through Unity Analytics. Each Say, Print or
 * Start call stores a start time in a static dictionary keyed by text id or Gameplay object. The
 * matching Click or Finish call computes the elapsed milliseconds and sends two events: a generic
 * one with scene and language details, and one whose name encodes the level, language and id. It
 * then drops the entry. DialogChoose reports straight away, and the private AddLine overloads
 * format tab-separated lines for the Unity console.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using DateTime = System.DateTime;

public static class Historian
{
    /// <summary>
    /// When false, AddLine logs nothing.
    /// </summary>
    public static bool isOn = true;
    public static string fileName = "mq.log";
    public static string prefix = "#MQ# ";

    /// <summary>
    /// Pending timings: an entry lives from its start call until the matching click or finish
    /// removes it, so a click or finish with no prior start sends nothing.
    /// </summary>
    private static Dictionary<Gameplay, DateTime> gameplayTimes = new Dictionary<Gameplay, DateTime>();
    private static Dictionary<int, DateTime> bubbleTimes = new Dictionary<int, DateTime>();
    private static Dictionary<int, DateTime> monologTimes = new Dictionary<int, DateTime>();

    public static void SceneStart(string name)
    {
    }

    public static void SceneFinish(string name)
    {
    }

    /// <summary>
    /// Drops any earlier pending start for the same id, so the timing runs from the most recent
    /// showing.
    /// </summary>
    public static void MonologSay(int textId)
    {
        if (monologTimes.ContainsKey(textId)) {
            monologTimes.Remove(textId);
        }

        DateTime time = DateTime.Now;
        monologTimes.Add(textId, time);
    }

    public static void MonologClick(int textId)
    {
        if (monologTimes.ContainsKey(textId)) {
            DateTime start = monologTimes[textId];
            // Uses the local clock, and the int cast truncates the fraction, so 1.5007 seconds is
            // reported as 1500.
            System.TimeSpan difference = DateTime.Now - start;
            string result = string.Empty;
            Dictionary<string, object> dictionary = new Dictionary<string, object>(){
                {"scene", Application.loadedLevelName},
                {"txtid", textId},
                {"lngg", ClerkGame.GetCurrentLanguage()},
                { "time", (int)difference.TotalMilliseconds }
            };
            result = Analytics.CustomEvent("monolog", dictionary).ToString();

            dictionary = new Dictionary<string, object>() {
                { "time", (int)difference.TotalMilliseconds }
            };
            // For example, level index 3, language "en" and text id 42 give the event name
            // "3_monolog_en_42", carrying only the time.
            result = Analytics.CustomEvent(string.Format("{0}_monolog_{1}_{2}", Application.loadedLevel, ClerkGame.GetCurrentLanguage(), textId), dictionary).ToString();
            // After this, a second click on the same text sends nothing until MonologSay records
            // it again.
            monologTimes.Remove(textId);
        }
    }
    /// <summary>
    /// Same restart rule as MonologSay, but in its own dictionary, so a bubble and a monolog with
    /// the same id are timed independently.
    /// </summary>
    public static void BubblePrint(int textId)
    {
        if (bubbleTimes.ContainsKey(textId)) {
            bubbleTimes.Remove(textId);
        }

        DateTime time = DateTime.Now;
        bubbleTimes.Add(textId, time);
    }

    public static void BubbleClick(int textId)
    {
        if (bubbleTimes.ContainsKey(textId)) {
            DateTime start = bubbleTimes[textId];
            System.TimeSpan difference = DateTime.Now - start;
            string result = string.Empty;
            Dictionary<string, object> dictionary = new Dictionary<string, object>(){
                {"scene", Application.loadedLevelName},
                {"txtid", textId},
                {"lngg", ClerkGame.GetCurrentLanguage()},
                { "time", (int)difference.TotalMilliseconds }
            };
            result = Analytics.CustomEvent("bubble", dictionary).ToString();

            dictionary = new Dictionary<string, object>() {
                { "time", (int)difference.TotalMilliseconds }
            };
            // Same naming scheme as the monolog event with "bubble" in the middle, e.g.
            // "3_bubble_en_42".
            result = Analytics.CustomEvent(string.Format("{0}_bubble_{1}_{2}", Application.loadedLevel, ClerkGame.GetCurrentLanguage(), textId), dictionary).ToString();
            bubbleTimes.Remove(textId);
        }

    }


    public static void CutsceneStart(string name)
    {
    }

    public static void CutsceneFinish(string name)
    {
    }

    public static void GameplayStart(Gameplay gameplay)
    {
        DateTime time = DateTime.Now;
        // Unlike the text timers, a repeated start is ignored, so the time counts from the first
        // start until the finish.
        if (!gameplayTimes.ContainsKey(gameplay)) {
            gameplayTimes.Add(gameplay, time);
        }
    }

    public static void GameplayFinish(Gameplay gameplay)
    {
        if (gameplayTimes.ContainsKey(gameplay)) {
            DateTime start = gameplayTimes[gameplay];
            System.TimeSpan difference = DateTime.Now - start;
            string result = string.Empty;
            Dictionary<string, object> dictionary = new Dictionary<string, object>(){
                {"scene", Application.loadedLevelName},
                {"name", gameplay.name},
                { "time", (int)difference.TotalMilliseconds }
            };
            result = Analytics.CustomEvent("gameplay", dictionary).ToString();

            dictionary = new Dictionary<string, object>() {
                { "time", (int)difference.TotalMilliseconds }
            };
            // Named by level index and gameplay.name, e.g. "5_gameplay_Chest" for a gameplay
            // object named Chest.
            result = Analytics.CustomEvent(string.Format("{0}_gameplay_{1}", Application.loadedLevel, gameplay.name), dictionary).ToString();
            gameplayTimes.Remove(gameplay);
        }
    }
    /// <summary>
    /// Sends one event with the dialog name, question id and next id; no timing is involved.
    /// </summary>
    public static void DialogChoose(string dialogName, int questionsId, int nextId)
    {
        string result = string.Empty;
        Dictionary<string, object> dictionary = new Dictionary<string, object>(){
            {"scene", Application.loadedLevelName},
            {"name", dialogName},
            {"qid", questionsId},
            {"nid", nextId}
        };
        result = Analytics.CustomEvent("dialog_choose", dictionary).ToString();
    }
    private static void AddLine(string text, object arg)
    {
        AddLine(string.Format(text, arg));
    }

    private static void AddLine(string text, params object[] args)
    {
        AddLine(string.Format(text, args));
    }

    /// <summary>
    /// Appends each key and value after the text, all separated by tabs: text "x" with {a: 1}
    /// becomes "x\ta\t1\t".
    /// </summary>
    private static void AddLine(string text, Dictionary<string, object> dict)
    {
        string extra = string.Format("{0}\t", text);
        foreach (var item in dict) {
            extra += string.Format("{0}\t{1}\t", item.Key, item.Value);
        }

        AddLine(extra);
    }

    private static void AddLine(string text)
    {
        // Returns on web player platforms before isOn is even checked.
        if (Application.platform == RuntimePlatform.WebGLPlayer
            || Application.platform == RuntimePlatform.OSXWebPlayer
            || Application.platform == RuntimePlatform.WindowsWebPlayer)
            return;


        if (isOn) {
            string filePath = string.Empty;

            if (Application.platform == RuntimePlatform.IPhonePlayer)
                filePath = "/private";
            filePath += Application.persistentDataPath + "/" + fileName;

            // Line layout is prefix, tab, local timestamp, tab, text, newline, written through
            // Debug.Log.
            string message = string.Format("{0}\t{1}\n", DateTime.Now, text);
            message = string.Format("{0}\t{1}", prefix, message);
            Debug.Log(message);
        }
    }
}
