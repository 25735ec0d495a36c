/*
 * Plays the rebirth scene and lets the player spend soul points on abilities. Show stores the
 * player parameters and callbacks, then returns a coroutine that ends only when hasFinished turns
 * true. The main coroutine fades the player in and speaks, then either goes straight to After or
 * offers an ad. When it offers an ad, it hands control to the button handlers and just waits on
 * the flag. Each branch shown ends by running After, which shows the ability list, waits for the
 * close button and sets the flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Advertisements;
using DG.Tweening;

/// <summary>
/// 転生シーンを管理します.
/// </summary>
public class RebirthSceneManager : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer player = null;

    [SerializeField]
    private SpriteRenderer goddes = null;

    [SerializeField]
    private TargetLight targetLight = null;

    [SerializeField]
    private Image frontCover = null;

    [SerializeField]
    private MessageView messageView = null;

    [SerializeField]
    private AbilityReleaseView abilityReleaseView = null;

    [SerializeField]
    private AbilityReleaseMessageView abilityReleaseMessageView = null;

    [SerializeField]
    private Button closeButton = null;

    [SerializeField]
    private AdsConfirmView adsConfirmView = null;

    // 終了したか
    private bool hasFinished = false;

    // プレイヤーの初期値
    private PlayerParameter playerParameter = null;

    // 能力選択
    private Action<AbilityDefinition> onSelectAbility = null;

    /// <summary>
    /// Receives the doubled parameters after a finished ad, so the caller can save them.
    /// </summary>
    private Action<PlayerParameter> onUpdatePlayerParameter = null;

    // 広告
    private bool isEnableAd = false;

    // 表示
    public Coroutine Show(
        PlayerParameter playerParameter,
        Action<AbilityDefinition> onSelectAbility,
        Action<PlayerParameter> onUpdatePlayerParameter,
        bool isEnableAd)
    {
        // BGM再生
        FindObjectOfType<BgmManager>().PlayMain();

        // Kept and changed in place: a finished ad doubles CurrentSoulPoint on this same object.
        this.playerParameter = playerParameter;
        // Wraps the caller's handler so that every selection first shows the release message.
        this.onSelectAbility = (ability) =>
        {
            this.abilityReleaseMessageView.Show(ability);
            onSelectAbility.Invoke(ability);
        };
        this.isEnableAd = isEnableAd;
        this.onUpdatePlayerParameter = onUpdatePlayerParameter;
        return this.StartCoroutine(this.ShowCoroutine());
    }

    // メイン表示
    IEnumerator ShowCoroutine()
    {
        // Reset so that a second Show waits for its own run of After.
        this.hasFinished = false;
        // Starts with the player invisible and the screen black, then fades the cover away over
        // 2.5 s.
        this.player.color = Color.clear;
        this.frontCover.color = Color.black;

        // 出現演出
        yield return this.frontCover.DOColor(Color.clear, 2.5f).SetEase(Ease.Linear).WaitForCompletion();
        yield return this.targetLight.Show(0.25f);
        yield return this.player.DOColor(Color.white, 1.0f).WaitForCompletion();
        yield return this.targetLight.Hide(0.25f);
        yield return new WaitForSeconds(1.0f);
        
        // 案内　
        this.messageView.NameText = "女神";
        yield return this.messageView.ShowTextMessage("勇者よ、よくぞここまで強くなりました");
        yield return new WaitForSeconds(1.5f);

        yield return this.messageView.ShowTextMessage($"そして勇者よ、\n{playerParameter.CurrentSoulPoint}魂P\n集めたのですね");
        yield return new WaitForSeconds(1.5f);

        // 新たな能力
        yield return this.messageView.ShowTextMessage("集めた魂Pをつかい、\n新たな能力を授けましょう");
        yield return new WaitForSeconds(1.5f);

        var adWrapper = UnityEngine.Object.FindObjectOfType<AdsWrapper>();
        // The ad offer needs the caller's permission, an AdsWrapper in the scene and an ad that is
        // ready; otherwise the flow goes straight to After.
        if (this.isEnableAd && adWrapper != null && adWrapper.IsReady())
        {          
            // 案内
            yield return this.messageView.ShowTextMessage("今ならば私の力で\n集めた魂Pを2倍にできます");
            yield return new WaitForSeconds(1.5f);

            // 案内表示
            this.adsConfirmView.Show(
                new UnityAction(() => 
                {
                    this.StartCoroutine(this.OnClickAdYes());
                }),
                new UnityAction(() =>
                {
                    this.StartCoroutine(this.OnClickAdNo());
                })
            );
        }
        else
        {
            yield return this.After();
        }

        // 終了判定
        yield return new WaitUntil(() => this.hasFinished);
    }

    // 拒否
    IEnumerator OnClickAdNo()
    {
        this.adsConfirmView.Hide();
        yield return new WaitForSeconds(0.5f);

        yield return this.messageView.ShowTextMessage($"そうですか、わかりました");
        yield return new WaitForSeconds(1.0f);

        yield return this.After();
    }

    // 承認
    IEnumerator OnClickAdYes()
    {
        this.adsConfirmView.Hide();
        // The screen goes black over 3 s before the ad shows.
        yield return this.frontCover.DOColor(Color.black, 3.0f).WaitForCompletion();
        yield return new WaitForSeconds(0.5f);

        // 広告
        var adWrapper = UnityEngine.Object.FindObjectOfType<AdsWrapper>();
        // The flow goes on only once the ad reports a result, and that callback starts a new
        // coroutine on this object.
        adWrapper.Show((showResult) =>
        {
            this.StartCoroutine(this.OnAdResult(showResult));
        });
    }

    // 広告結果
    IEnumerator OnAdResult(ShowResult showResult)
    {
        this.messageView.MessageText = string.Empty;

        yield return new WaitForSeconds(0.5f);
        yield return this.frontCover.DOColor(Color.clear, 3.0f).WaitForCompletion();
        yield return new WaitForSeconds(0.5f);

        // Only a finished ad doubles the points; a skipped or failed one goes straight to After.
        if (showResult == ShowResult.Finished)
        {
            // Example: 30 collected with 100 carried over shows 30 becoming 60 and a total of 160;
            // the text is built before the value itself changes.
            var before = this.playerParameter.CurrentSoulPoint;
            var doubled = before * 2;
            var total = this.playerParameter.PreviousTotalSoulPoint + doubled;

            // 数値更新
            var message = $"集めた{before} 魂P は、{doubled}魂P になりました。\n前回集めた分と合わせて、今{total} 魂P持っています。";
            yield return this.messageView.ShowTextMessage(message);
            yield return new WaitForSeconds(1.5f);
            // Doubled on the stored object and then handed to onUpdatePlayerParameter.
            this.playerParameter.CurrentSoulPoint *= 2;
            this.onUpdatePlayerParameter(this.playerParameter);
        }

        yield return this.After();
    }

    // 最後の後
    IEnumerator After()
    {
        // The candidates come from all definitions, the ids already released and the current total
        // soul points.
        var abilityDefinitioinList = AbilityDefinition.LoadAbilityDefinitionList();
        var abilityList = AbilityShownData.CreateReleaseCandidateList(
            abilityDefinitioinList,
            playerParameter.ReleasedAbilityIdList,
            playerParameter.CurrentTotalSoulPoint
        );

        // 新たな能力
        yield return this.messageView.ShowTextMessage($"さぁ、さらに強くなるために\n新たな力を授けましょう");
        yield return new WaitForSeconds(1.0f);
        // Not yielded, so the ability list opens without waiting for this text to finish.
        this.messageView.ShowTextMessage($"あなたは今、 {playerParameter.CurrentTotalSoulPoint} 魂P持っています。");

        // 能力リスト
        this.abilityReleaseView.Set(abilityList, this.onSelectAbility);
        yield return this.abilityReleaseView.Show();

        // 閉じる
        yield return OnClickCoroutine.UntilOnClick(this.closeButton);
        yield return this.abilityReleaseView.Hide();
        yield return new WaitForSeconds(0.5f);
        yield return this.messageView.ShowTextMessage($"さぁ勇者よ。新たな力を手に、\nもう一度ゼロから強くなるのです");

        // 演出
        yield return this.targetLight.Show(0.5f);
        // The player rises half a unit over one second, pauses, shoots 10 units up in half a
        // second, and the screen goes black before the flag is set.
        var playerOriginalPosition = this.player.transform.position;
        yield return this.player.transform.DOMove(playerOriginalPosition + 0.5f * Vector3.up, 1f).WaitForCompletion();
        yield return new WaitForSeconds(1.0f);
        yield return this.player.transform.DOMove(playerOriginalPosition + 10f * Vector3.up, 0.5f).WaitForCompletion();
        yield return this.frontCover.DOColor(Color.black, 0.5f).WaitForCompletion();
        this.hasFinished = true;
    }

    // 能力リスト更新
    public void UpdateAbilityList(PlayerParameter currentPlayerParameter, Action<AbilityDefinition> onSelectAbility)
    {
        // Called after each purchase: clears the text, shows the new total, and rebuilds the
        // candidate list from the parameters passed in.
        this.messageView.MessageText = string.Empty;
        this.messageView.ShowTextMessage($"あなたは今、 {currentPlayerParameter.CurrentTotalSoulPoint} 魂P持っています。");

        var abilityDefinitioinList = AbilityDefinition.LoadAbilityDefinitionList();
        var abilityList = AbilityShownData.CreateReleaseCandidateList(
            abilityDefinitioinList,
            currentPlayerParameter.ReleasedAbilityIdList,
            currentPlayerParameter.CurrentTotalSoulPoint
        );
        // Rewraps the handler the same way Show does, so the release message still shows first.
        this.abilityReleaseView.Set(abilityList, (ability) =>
        {
            this.abilityReleaseMessageView.Show(ability);
            onSelectAbility.Invoke(ability);
        });
    }
}
