/*
 * Skill button with a cooldown. A click invokes the configured event and then disables the button
 * for the set duration. A cover image's fill drains from full to empty while a text counts down
 * the seconds, and the button becomes usable again when the fill tween ends.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(Button))]
public class SkillButton : MonoBehaviour
{
    [SerializeField]
    private UnityEvent onClick;

    [SerializeField]
    private Image intermediateCover;

    [SerializeField]
    private Image cover;

    [SerializeField]
    private Text countDownText;

    /// <summary>
    /// Cooldown length in seconds, set through SetDuration. At zero, the cooldown tweens last no
    /// time.
    /// </summary>
    private float duration;

    private Color intermediateColor;

    public UnityEvent OnClick { get { return onClick; } }

    /// <summary>
    /// Keeps the Inspector colour of the intermediate cover for later clicks, and hides the cover
    /// until a cooldown starts.
    /// </summary>
    private void Awake()
    {
        intermediateColor = intermediateCover.color;
        intermediateCover.color = Color.clear;
    }

    public void SetDuration(float duration)
    {
        this.duration = duration;
    }

    public void OnClickButton()
    {
        onClick.Invoke();
        StartCoroutine(OnClickCoroutine());
    }

    private IEnumerator OnClickCoroutine()
    {
        var button = GetComponent<Button>();
        // Blocking the button stops a second click from starting an overlapping cooldown.
        button.interactable = false;

        intermediateCover.color = this.intermediateColor;
        cover.fillAmount = 1;
        // Counts from the duration down to zero in linear time, with two decimals: 3 seconds shows
        // "3.00", then "1.50" halfway through.
        countDownText.DOTextFloat(duration, 0, duration, it => string.Format("{0,2:0.00}", it)).SetEase(Ease.Linear);

        // Waits on the fill tween alone, so the re-enable follows the cover drain.
        yield return cover.DOFillAmount(0.0f, duration).SetEase(Ease.Linear).WaitForCompletion();

        countDownText.text = string.Empty;
        button.interactable = true;

        // The tint fades out over 0.1 seconds after the button is already clickable again.
        intermediateCover.DOColor(Color.clear, 0.1f);
    }
}
