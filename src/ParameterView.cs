/*
 * Shows the player's attack, defence and HP, and can animate a change between two parameter
 * snapshots. ChangeAnimate runs a timed coroutine of about three seconds. It shows the old values
 * and slides each "+difference" label up while fading it in. After one second it shows the new
 * values, and it clears the labels two seconds later. The level-up count sound plays halfway
 * through, from a SeManager found in the scene.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ParameterView : MonoBehaviour
{
    [SerializeField]
    private Text attackText;

    [SerializeField]
    private Text attackAditionalText;

    [SerializeField]
    private Text deffenceText;

    [SerializeField]
    private Text deffenceAditionalText;

    [SerializeField]
    private Text hpText;

    [SerializeField]
    private Text hpAditionalText;

    /// <summary>
    /// The difference labels start empty, so they show only while an animation is running.
    /// </summary>
    private void Awake()
    {
        attackAditionalText.text = string.Empty;
        deffenceAditionalText.text = string.Empty;
        hpAditionalText.text = string.Empty;
    }

    public void Set(PlayerParameter playerParameter)
    {
        attackText.text = playerParameter.Attack.ToString();
        deffenceText.text = playerParameter.Deffence.ToString();
        hpText.text = playerParameter.Hp.ToString();
    }

    public Coroutine ChangeAnimate(PlayerParameter before, PlayerParameter after)
    {
        return StartCoroutine(ChangeAnimateCoroutine(before, after));
    }

    /// <summary>
    /// Differences are after minus before: attack 10 before and 13 after gives the label "+3".
    /// </summary>
    private IEnumerator ChangeAnimateCoroutine(PlayerParameter before, PlayerParameter after)
    {
        var attackDiff = after.Attack - before.Attack;
        var deffenceDiff = after.Deffence - before.Deffence;
        var hpDiff = after.Hp - before.Hp;

        // Shows the old numbers first, so the labels read as gains still to be added.
        this.Set(before);

        // The resting positions are captured before the labels are shifted down, so DOMove returns
        // each label to where it began.
        var attackOriginalPositin = attackAditionalText.transform.position;
        var deffenceOriginalPositin = deffenceAditionalText.transform.position;
        var hpOriginalPositin = hpAditionalText.transform.position;

        attackAditionalText.text = string.Format("+{0}", attackDiff.ToString());
        deffenceAditionalText.text = string.Format("+{0}", deffenceDiff.ToString());
        hpAditionalText.text = string.Format("+{0}", hpDiff.ToString());

        var duration = 0.15f;
        // Integer division: a 1080-pixel-high screen gives 8 units, and any screen under 128
        // pixels gives no movement.
        var move = (Screen.height / 128) * Vector3.up;

        attackAditionalText.transform.position -= move;
        deffenceAditionalText.transform.position -= move;
        hpAditionalText.transform.position -= move;

        attackAditionalText.transform.DOMove(attackOriginalPositin, duration);
        deffenceAditionalText.transform.DOMove(deffenceOriginalPositin, duration);
        hpAditionalText.transform.DOMove(hpOriginalPositin, duration);

        // Each label's Inspector colour is saved as the fade-in target before being set to clear,
        // so the tween restores that colour.
        var attackColor = attackAditionalText.color;
        var deffenceColor = deffenceAditionalText.color;
        var hpColor = hpAditionalText.color;

        attackAditionalText.color = Color.clear;
        deffenceAditionalText.color = Color.clear;
        hpAditionalText.color = Color.clear;

        attackAditionalText.DOColor(attackColor, duration);
        deffenceAditionalText.DOColor(deffenceColor, duration);
        hpAditionalText.DOColor(hpColor, duration);

        yield return new WaitForSeconds(0.5f);

        FindObjectOfType<SeManager>().PlayLevelUpCount();

        yield return new WaitForSeconds(0.5f);

        // The new values appear one second after the start, after the sound cue.
        this.Set(after);

        yield return new WaitForSeconds(2.0f);

        attackAditionalText.text = string.Empty;
        deffenceAditionalText.text = string.Empty;
        hpAditionalText.text = string.Empty;
    }
}
