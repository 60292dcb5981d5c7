/*
 * Plays a cutscene's stages in order, sending each stage's function to every object with its tag.
 * When a stage asks to be notified, it waits for an OnActEnded call with that tag. Only one
 * cutscene plays at a time: Play stops the current one, and Stop bumps the run counter so the
 * running coroutine sees a stale number and quits. Fast-forward runs every stage at once with no
 * waiting, then finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Проигрывает этапы катсцены по очереди. Instance - плеер сцены.
/// </summary>
public class CutscenePlayer : MonoBehaviour
{
    public static CutscenePlayer Instance;

    public bool IsPlaying { get { return desc != null; } }

    private CutsceneDesc desc;
    private int runs;// номер проигрывания: Stop меняет его, и старый Run выходит
    private string waitTag;// тег этапа, чьего OnActEnded ждём

    protected virtual void Awake()
    {
        Instance = this;
    }

    protected void OnDisable()
    {
        Stop(desc);
    }

    public void Play(CutsceneDesc desc, bool fastForward)
    {
        Stop(this.desc);
        this.desc = desc;
        Historian.CutsceneStart(desc.name);
        if (fastForward)
        {
            for (int i = 0; i < desc.Stages.Count; i++)
            {
                RunStage(desc.Stages[i], true);
            }
            Finish();
        }
        else
        {
            StartCoroutine(Run(runs));
        }
    }

    public void OnActEnded(string tag)
    {
        // A tag other than the awaited one is ignored, and so is any call when nothing is awaited.
        if (tag == waitTag)
        {
            waitTag = null;
        }
    }

    /// <summary>
    /// Останавливает катсцену, если играет именно она.
    /// </summary>
    public void Stop(CutsceneDesc desc)
    {
        if (desc != null && desc == this.desc)
        {
            runs++;
            waitTag = null;
            this.desc = null;
        }
    }

    private IEnumerator Run(int run)
    {
        List<CutsceneDesc.Stage> stages = desc.Stages;
        for (int i = 0; i < stages.Count; i++)
        {
            CutsceneDesc.Stage stage = stages[i];
            // waitTag is set before RunStage so that a receiver calling OnActEnded during the send
            // still clears it.
            waitTag = stage.Notify ? stage.Tag : null;
            RunStage(stage, false);
            while (run == runs && waitTag != null)
            {
                yield return null;
            }
            // The delay is skipped if the run was stopped while waiting. A stop during the delay
            // is caught by the check below.
            if (run == runs && 0 < stage.Delay)
            {
                yield return new WaitForSeconds(stage.Delay);
            }
            if (run != runs)
            {
                yield break;
            }
        }
        Finish();
    }

    private void RunStage(CutsceneDesc.Stage stage, bool fastForward)
    {
        if (!string.IsNullOrEmpty(stage.Sound))
        {
            Sound.Instance.Play(new EventArgs { String = stage.Sound, fastForward = fastForward });
        }
        if (!string.IsNullOrEmpty(stage.Tag))
        {
            EventArgs args = new EventArgs { TextID = stage.TextID, Vector = stage.Vector, String = stage.String, Notify = stage.Notify, fastForward = fastForward };
            GameObject[] targets = GameObject.FindGameObjectsWithTag(stage.Tag);
            for (int i = 0; i < targets.Length; i++)
            {
                // DontRequireReceiver skips tagged objects that lack the function instead of
                // reporting an error.
                targets[i].SendMessage(stage.Function, args, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    // Состояние чистится до колбэка: он может сразу запустить следующую катсцену.
    private void Finish()
    {
        CutsceneDesc done = desc;
        desc = null;
        waitTag = null;
        Historian.CutsceneFinish(done.name);
        done.Complete();
    }
}
