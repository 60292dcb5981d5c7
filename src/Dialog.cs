/*
 * Runs a branching dialog as an act: Play shows the first question, and each chosen response looks
 * up the question carrying the response's next id. A next id that matches no question ends the
 * dialog. Every question adds a new phrase object under this one, and all of them are destroyed
 * together in ResetState. Complete calls ResetState before sending the callback message to the
 * named object. Fast-forward completes at once without showing anything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Диалог как акт: вопрос за вопросом в репликах DialogsPhrase, ответ ведёт к следующему вопросу.
/// </summary>
public class Dialog : MonoBehaviour, IAct
{
    [Serializable]
    public class Question
    {
        public int id;
        public Facing facing;// сторона собеседника
        public Sprite sprite;// картинка собеседника
        public Response[] responses;// от одного до трёх ответов
    }

    public DialogsPhrase phrasePrefab;
    public Question[] questions;

    private Question current;
    private List<DialogsPhrase> phrases = new List<DialogsPhrase>();
    private string callbackObject;
    private string callbackFunction;

    public void Play(string callbackObject, string callbackFunction, bool fastForward = false)
    {
        this.callbackObject = callbackObject;
        this.callbackFunction = callbackFunction;
        if (fastForward)
        {
            Complete();
        }
        else
        {
            Show(questions[0]);
        }
    }

    /// <summary>
    /// Выбран ответ index текущего вопроса.
    /// </summary>
    public void NextPhrase(int index)
    {
        // This needs a question on show; current is null before the first Show and after
        // ResetState.
        int nextId = current.responses[index].nextQuestionID;
        Historian.DialogChoose(name, current.id, nextId);
        // Array.Find returns null when no id matches. For example, a response with nextQuestionID
        // 0 and no question of id 0 ends the dialog.
        Question next = Array.Find(questions, q => q.id == nextId);
        if (next != null)
        {
            Show(next);
        }
        else
        {
            Complete();
        }
    }

    // Каждый вопрос - новая реплика: SetLeft отражает ту, на которой вызван.
    private void Show(Question question)
    {
        current = question;
        DialogsPhrase phrase = Instantiate(phrasePrefab);
        phrase.transform.SetParent(transform, false);
        phrase.gameObject.SetActive(true);
        phrase.dialog = this;
        phrases.Add(phrase);
        if (question.facing == Facing.Left)
        {
            phrase.SetLeft(question.sprite);
        }
        else
        {
            phrase.SetRight(question.sprite);
        }
        Response[] r = question.responses;
        // At least one response is expected, and when there are more than three only the first
        // three are shown.
        if (r.Length == 1)
        {
            phrase.SetText(r[0].id);
        }
        else if (r.Length == 2)
        {
            phrase.SetVariants(r[0].id, r[1].id);
        }
        else
        {
            phrase.SetVariants(r[0].id, r[1].id, r[2].id);
        }
    }

    public void Complete()
    {
        ResetState();
        // Nothing is sent if either callback name is empty.
        if (!string.IsNullOrEmpty(callbackObject) && !string.IsNullOrEmpty(callbackFunction))
        {
            GameObject.Find(callbackObject).SendMessage(callbackFunction);
        }
    }

    // Убирает показанные реплики.
    public void ResetState()
    {
        for (int i = 0; i < phrases.Count; i++)
        {
            Destroy(phrases[i].gameObject);
        }
        phrases.Clear();
        current = null;
    }

    public void Pause()
    {
    }

    public string GetName()
    {
        return name;
    }
}
