/*
 * Shows a speaker name and message text. ShowTextMessage types the message out one character at a
 * time.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// メッセージの表示を行うクラス。
/// </summary>
public class MessageView : MonoBehaviour {

    [SerializeField]
    private Text messageText;

    [SerializeField]
    private Text nameText;

    public string NameText {
        get {
            return nameText.text;
        }

        set {
            nameText.text = value;
        }
    }

    public string MessageText {
        get {
            return messageText.text;
        }

        set {
            messageText.text = value;
        }
    }

    public Coroutine ShowTextMessage(string message, float speedPerText = 0.05f) {
        return StartCoroutine(ShowTextMessageCoroutine(message, speedPerText));
    }

    private IEnumerator ShowTextMessageCoroutine(string message, float speedPerText = 0.05f) {
        messageText.text = string.Empty;
        // Typing time grows with length: 20 characters at 0.05 s each take 1 s, and an empty
        // message finishes at once. A null message fails here on Length.
        var duration = message.Length * speedPerText;
        yield return messageText.DOText(message, duration).SetEase(Ease.Linear).WaitForCompletion();
    }
}
