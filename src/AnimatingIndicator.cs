using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HP and EXP bar: the front fill moves first and a lagging fill follows it after a delay.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class AnimatingIndicator : MonoBehaviour
{
    [SerializeField]
    private Image frontFill;

    [SerializeField]
    private Image intermediateFill;

    private float maxValue = 1;

    private Tweener frontTween;

    private Tweener intermediateTween;

    public float MaxValue => maxValue;

    /// <summary>
    /// The value the front fill shows, in the units given to Initialize.
    /// </summary>
    public float Value => frontFill.fillAmount * maxValue;

    public void Initialize(float maxValue)
    {
        this.maxValue = maxValue;
    }

    /// <summary>
    /// Sets both fills at once, stopping any animation.
    /// </summary>
    public void SetValue(float value)
    {
        frontTween?.Kill();
        intermediateTween?.Kill();
        frontFill.fillAmount = Ratio(value);
        intermediateFill.fillAmount = Ratio(value);
    }

    public void AnimateValue(float value, float duration = 0.1f, float delay = 0.3f, float intermediateDuration = 0.2f)
    {
        frontTween?.Kill();
        intermediateTween?.Kill();
        frontTween = frontFill.DOFillAmount(Ratio(value), duration);
        intermediateTween = intermediateFill.DOFillAmount(Ratio(value), intermediateDuration).SetDelay(delay);
    }

    public void Show()
    {
        GetComponent<CanvasGroup>().alpha = 1;
    }

    public Tweener Hide(float duration)
    {
        return GetComponent<CanvasGroup>().DOFade(0, duration);
    }

    private float Ratio(float value)
    {
        return maxValue > 0 ? Mathf.Clamp01(value / maxValue) : 0;
    }
}
