using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Скрипт, исполняющий действия на сцене. Проигрывает "акты" по очереди. 
/// Сами акты обрабатывают команды к персонажам, реплики, фоновую музыку и
/// потенциально другие игровые действия.
/// </summary>
public class GameDirector : Gameplay
{
    [Header("Game Director")]
    public int startIndex;
    public int skipCount;
    public UnityEngine.Object[] acts;
    public bool isRepeated = false;
	private bool isSkip = false;
	public bool IsSkip { get { return isSkip; } }
	private IAct[] actsArray;
    private int currentActIndex;
	private bool playNext;
	private bool playing;
    private Dictionary<string, IAct> actDictionary = new Dictionary<string, IAct>();
	protected void Awake() 
	{
        base.Awake();
        ActFunctions.ConvertObjects(acts, out actsArray, actDictionary);
        ResetState();
	}
	/// <summary>
	/// Играет акт с индексом из списка. Выбирает следующий по номеру акт, при его наличии.
	/// Когда актов не остается, при повторе играет их по новой, иначе завершается.
	/// </summary>
	/// <param name="index">Номер "акта" в списке.</param>
	private void PlayAct(int index)
    {
        if (0 <= index && index < actsArray.Length)
        {
			playNext = true;
			while (0 <= index && index < actsArray.Length && playNext)
            {
				playNext = false;
				actsArray[index].ResetState();
				bool skipping = (isFastForward || index < skipCount);
				if (index == skipCount && 0 < skipCount)
				{
					CustomCursor.SetState(CustomCursor.CursorState.Usual);
				}	
				playing = true;
				OnActStart();
				actsArray[index].Play(name, "ActComplete", skipping);
				playing = false;
				index = currentActIndex;
	        }
			if (playNext)
			{
				PlayAct(index);
			}
		}
		else
		{
            if (isRepeated)
            {
                for (int i = 0, c = actsArray.Length; i < c; i++)
                {
                    IAct act = actsArray[i];
                    act.ResetState();
                }
                currentActIndex = startIndex;
                PlayAct(currentActIndex);
            }
            else
            {
                Complete();	
            }
		}
	}
	private void ActComplete()
    {
        OnActComplete();
		currentActIndex++;
		if (playing && !isFastForward)
		{
			playNext = true;		
		}
		else
		{
			PlayAct(currentActIndex);
		}
	}

	public override void onPlay()
	{	
        if (actsArray != null && currentActIndex < actsArray.Length)
        {
            for (int i = 0, c = actsArray.Length; i < c; i++)
            {
                IAct act = actsArray[i];
                act.ResetState();
            }
            PlayAct(currentActIndex);
        }
	}
    public override void onPause()
    {
        if (actsArray != null && currentActIndex < actsArray.Length)
			actsArray[currentActIndex].Pause();
    }
    public override void ResetState()
    {
        base.ResetState();
        currentActIndex = startIndex;
    }

    public virtual void OnActStart()
    {
    }
    public virtual void OnActComplete()
    {
    }
    public int GetCurrentActIndex()
    {
        return currentActIndex;
    }
}
