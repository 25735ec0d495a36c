/*
 * Runs a review-request dialogue on a YesNoView. The first Yes leads to a second question, and a
 * Yes there opens the Google Play page. A No at either step skips ahead. Every path ends in
 * OnLast, which shows a thank-you message, deactivates both views and invokes the stored callback.
 */
using System.Collections;
using System;
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class ReviewSuggestionView : MonoBehaviour
{
    [SerializeField]
    private YesNoView yesNoView;

    [SerializeField]
    private SingleMessageView singleMessageView;

    private Action callback;

    /// <summary>
    /// Supplies an empty action, so OnLast always has a callback to invoke.
    /// </summary>
    public void Show()
    {
        this.Show(() => { });
    }

    /// <summary>
    /// The YesNoView runs these handlers only after it has faded out.
    /// </summary>
    public void Show(Action callback)
    {
        yesNoView.gameObject.SetActive(true);

        this.callback = callback;

        yesNoView.Show("「スライムハンター」\n楽しんでいただいていますか？", 0.5f, () => {
            StartCoroutine(this.OnClickYesFirst());
        }, () => {
            StartCoroutine(this.OnLast());
        });
    }

    /// <summary>
    /// The 0.5 second pause leaves a gap between the two questions.
    /// </summary>
    private IEnumerator OnClickYesFirst()
    {
        yield return new WaitForSeconds(0.5f);

        this.yesNoView.Show("よかったらリビューで\n楽しいところ・好きなところを\n教えてくれませんか？", 0.5f, () => {
            StartCoroutine(this.OnClickYesSecond());
        }, () => {
            StartCoroutine(this.OnLast());
        });
    }

    /// <summary>
    /// The store page opens first, and then the thank-you sequence follows.
    /// </summary>
    private IEnumerator OnClickYesSecond()
    {
        yield return new WaitForSeconds(0.5f);
        SocialMediaUtility.OpenGooglePlay();

        yield return this.OnLast();
    }

    private IEnumerator OnLast()
    {
        singleMessageView.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.5f);
        // The thank-you sequence is a 0.5s wait, a 0.5s fade-in, a 1s hold, a 0.5s fade-out and a
        // 0.5s wait, about three seconds before the callback.
        yield return singleMessageView.Show(0.5f, "ありがとうございました。").WaitForCompletion();
        yield return new WaitForSeconds(1.0f);
        yield return singleMessageView.Hide(0.5f).WaitForCompletion();
        yield return new WaitForSeconds(0.5f);

        singleMessageView.gameObject.SetActive(false);
        yesNoView.gameObject.SetActive(false);

        this.callback();
    }

    /// <summary>
    /// Plays this object's AudioSource only when the sound setting is on.
    /// </summary>
    public void PlayButtonSound()
    {
        if (ConfigUtility.IsEnableSound())
        {
            GetComponent<AudioSource>().Play();
        }
    }
}
