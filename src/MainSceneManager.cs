/*
 * Drives the game's scene sequence from one persistent object. At start it chooses the opening, an
 * interrupted rebirth or a restart, and after that it loops through battle, death and rebirth
 * scenes, each loaded with LoadSceneMode.Single. Save data is loaded, changed and saved at most
 * steps, so each step reads what the previous one wrote. Battle outcomes arrive as events on
 * BattleSceneManager, and each handler clears all of them before starting the next coroutine.
 * sceneState marks when a battle is live, so that pausing and resuming the app rebuilds that
 * battle with offline experience added.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// メインシーンを管理します.
/// </summary>
[RequireComponent(typeof(AdsWrapper))]
public class MainSceneManager : MonoBehaviour
{
    /// <summary>
    /// Set once each scene finishes loading; only Battle is ever tested, by OnApplicationPause.
    /// </summary>
    private enum SceneState
    {
        None,
        Opening,
        Battle,
        Dead,
        Rebirth,
    }

    /// <summary>
    /// Floor index that, once reached, shows the suggestion prompt unless its flag is already set.
    /// </summary>
    private const int ReviewSuggestFloorIndex1 = 20;

    /// <summary>
    /// Indexed by saveData.FloorIndex; its Count is the number of floors, and reaching it sends the
    /// player to rebirth.
    /// </summary>
    [SerializeField]
    private List<MonsterGroupScriptableObject> monsterGroupList = null;

    [SerializeField]
    private SingleMessageView respawnView = null;

    [SerializeField]
    private ReviewSuggestionView reviewSuggestedView = null;

    [SerializeField]
    private AudioSource respawnAudioSource = null;

    [SerializeField]
    private YesNoView updateSuggestView = null;

    private SceneState sceneState = SceneState.None;

    // アプリ一時停止時
    private void OnApplicationPause(bool pauseStatus)
    {
        // A pause or resume outside a live battle is ignored, including while a restart is under
        // way.
        if (this.sceneState != SceneState.Battle)
        {
            return;
        }
        var battleSceneManager = FindObjectOfType<BattleSceneManager>();  
        if (pauseStatus)
        {
            // On pause the battle is stopped behind a black cover; on resume it is not continued
            // but rebuilt.
            battleSceneManager.Cover.color = Color.black;
            battleSceneManager.Stop();
        }
        else
        {
            // The cover stays black while OnRestartGame runs. That coroutine ends by reloading the
            // battle scene through OnNextFloor, which sets Battle again; until then a second
            // pause and resume start no second restart.
            battleSceneManager.Cover.color = Color.black;
            this.sceneState = SceneState.None;
            this.StartCoroutine(this.OnRestartGame());
        }
    }

    // 計算
    int CalculateExperience(SaveData saveData, TimeSpan duration)
    {
        // 12時間の回復率
        var magnification = 0.0;
        // magnification is the share of twelve hours that has passed, capped at 1; six hours gives
        // 0.5, and a negative duration gives a negative share.
        var halfDayDuration = TimeSpan.FromHours(12.0);
        if (duration > halfDayDuration)
        {
            magnification = 1.0;
        }
        else
        {
            magnification = duration.TotalMilliseconds / halfDayDuration.TotalMilliseconds;
        }

        // レベル
        var currentLevel = saveData.PlayerParameter.Level;
        // These five terms telescope to (L+4)³−(L−1)³; at level 1 that is 125, so six hours away
        // yields (int)(125×0.5) = 62, because the cast truncates toward zero.
        var maxExperience =
            Calculator.NeedExperience(currentLevel) +
            Calculator.NeedExperience(currentLevel + 1) +
            Calculator.NeedExperience(currentLevel + 2) +
            Calculator.NeedExperience(currentLevel + 3) +
            Calculator.NeedExperience(currentLevel + 4);

        // 経験値算出
        return (int)(maxExperience * magnification);
    }

    // 前データの復元
    IEnumerator OnRestartGame()
    {
        // アップデート案内
        if (RemoteSettingsWrapper.NeedUpdate)
        {
            // The update prompt is awaited before anything else; yes calls OpenApplicationStore,
            // and no just lets the restart continue.
            yield return this.updateSuggestView.Show(RemoteSettingsWrapper.LatestReleasedVersionName, 0.5f,
                new UnityAction(() =>
                {
                    SocialMediaUtility.OpenApplicationStore();
                }),
                new UnityAction(() =>
                {
                    // nop
                })
            );
        }

        yield return new WaitForSeconds(0.5f);

        // 経験値獲得
        var saveData = SaveDataUtility.Load();
        // Offline time, measured on the local clock from the saved timestamp.
        var duration = DateTime.Now - saveData.LastUpdated;
        var additionalExperience = this.CalculateExperience(saveData, duration);
        // A gain of zero or less, such as after the clock is moved back, skips both the save and
        // the message.
        if (additionalExperience > 0)
        {
            // 経験値
            saveData.PlayerParameter.Exp += additionalExperience;
            SaveDataUtility.Save(saveData);

            // 表示
            this.respawnView.gameObject.SetActive(true);
            // The message fades in over 0.5 s and holds for 1 s, the sound plays, and 2 s later
            // the message fades out and is hidden.
            yield return this.respawnView.Show(0.5f, $"経験値{additionalExperience}を得た!").WaitForCompletion();
            yield return new WaitForSeconds(1.0f);
            this.respawnAudioSource.Play();
            yield return new WaitForSeconds(2.0f);
            yield return this.respawnView.Hide(0.5f).WaitForCompletion();
            this.respawnView.gameObject.SetActive(false);
        }

        yield return new WaitForSeconds(0.5f);

        // Reloaded so that the next battle starts from what was just saved.
        this.OnNextFloor(SaveDataUtility.Load());
    }

    // 起動時処理
    void Awake()
    {
        // Keeps this object and its coroutines alive across every Single-mode scene load that
        // follows; without it, each load would end the flow.
        DontDestroyOnLoad(this.gameObject);

        if (SaveDataUtility.HasSaveData())
        {
            // A save flagged IsRebirthing means the app closed inside the rebirth sequence, which
            // is resumed here without the ad offer.
            if (SaveDataUtility.Load().IsRebirthing)
            {
                this.StartCoroutine(this.OnRebirth(isEnableAd: false));
            }
            else
            {
                this.StartCoroutine(this.OnRestartGame());
            }
        }
        else
        {
            this.StartCoroutine(this.ShowOpening());
        }

        // 広告読み込み開始
        this.GetComponent<AdsWrapper>().Initialize();
    }

    // オープニング
    IEnumerator ShowOpening()
    {
        // 会話シーン
        yield return SceneManager.LoadSceneAsync("conversation", LoadSceneMode.Single);
        // sceneState changes only after the new scene has loaded.
        this.sceneState = SceneState.Opening;

        // 表示 & 完了まで待機
        var conversationSceneManager = FindObjectOfType<ConversationSceneManager>();
        yield return conversationSceneManager.ShowOpening();

        // 最初のデータ作成
        var saveData = SaveData.CreateInitial();
        // The first save is written only once the opening conversation has finished.
        SaveDataUtility.Save(saveData);

        // 次のフロア
        this.OnNextFloor(saveData);
    }

    // 次のフロアへ
    void OnNextFloor(SaveData saveData)
    {
        // Every route into a battle, whether from the opening, a restart, a death or a rebirth,
        // passes through here.
        this.StartCoroutine(this.OnNextBattle(saveData));
    }

    // 次のバトル
    IEnumerator OnNextBattle(SaveData saveData)
    {
        // バトルシーン
        yield return SceneManager.LoadSceneAsync("battle", LoadSceneMode.Single);
        this.sceneState = SceneState.Battle;

        // バトル
        // データコンテナ取得
        var monsterGroup = this.monsterGroupList[saveData.FloorIndex].Content;
        var playerParameter = saveData.PlayerParameter;

        // リスナー
        var battleSceneManager = FindObjectOfType<BattleSceneManager>();

        // Every end-of-battle handler clears all four events first, so a later event from the same
        // battle cannot start a second transition, nor a pause and resume restart the ended battle.
        Action clearListeners = () =>
        {
            this.sceneState = SceneState.None;
            battleSceneManager.OnRebirth.RemoveAllListeners();
            battleSceneManager.OnFinishLevel.RemoveAllListeners();
            battleSceneManager.OnUpdate.RemoveAllListeners();
            battleSceneManager.OnDead.RemoveAllListeners();
        };

        // ステータス更新：データも保存
        battleSceneManager.OnUpdate.AddListener(new UnityAction<PlayerParameter>(p =>
        {
            // Every progress update is saved at once, so a restart resumes with the latest
            // parameters.
            saveData.UpdatePlayerParameter(p);
            SaveDataUtility.Save(saveData);
        }));

        // レベル達成
        battleSceneManager.OnFinishLevel.AddListener(new UnityAction<PlayerParameter>(p =>
        {
            // リスナー掃除
            clearListeners();

            // フロア更新
            saveData.IncrementFloorIndex();
            // Past the last floor the same save marks the rebirth, so a restart before the rebirth
            // scene is up resumes the rebirth instead of loading a floor that does not exist.
            saveData.IsRebirthing = saveData.FloorIndex >= monsterGroupList.Count;
            SaveDataUtility.Save(saveData);

            // 転生
            if (saveData.FloorIndex >= monsterGroupList.Count)
            {
                var statistics = StatisticsUtility.Load();
                statistics.rebirthCount++;
                StatisticsUtility.Save(statistics);
                this.StartCoroutine(this.OnRebirth(isEnableAd: true));
            }
            else
            {
                // レビュー案内
                if (saveData.FloorIndex == ReviewSuggestFloorIndex1 && !FlagUtility.IsReviewSuggested1())
                {
                    reviewSuggestedView.Show(new Action(() =>
                    {
                        FlagUtility.SetTrueReviewSuggested();
                        this.OnNextFloor(saveData);
                    }));
                }
                else
                {
                    this.OnNextFloor(saveData);
                }
            }
        }));

        // レベルを落として転生
        battleSceneManager.OnRebirth.AddListener(new UnityAction<PlayerParameter>(p =>
        {
            // Chosen rebirth: the parameters are saved and the rebirth is counted before the scene
            // changes.
            saveData.UpdatePlayerParameter(p);
            SaveDataUtility.Save(saveData);

            var statistics = StatisticsUtility.Load();
            statistics.rebirthCount++;
            StatisticsUtility.Save(statistics);

            // リスナー掃除
            clearListeners();
            this.StartCoroutine(this.OnRebirth(isEnableAd: true));
        }));

        // 死亡
        battleSceneManager.OnDead.AddListener(new UnityAction<PlayerParameter>(p =>
        {
            // リスナー掃除
            clearListeners();
            // Death passes the final parameters on, so OnDead can save them together with the
            // floor reset.
            this.StartCoroutine(this.OnDead(saveData, p));
        }));

        battleSceneManager.StartGame(monsterGroup, playerParameter);
    }

    // 死亡
    IEnumerator OnDead(SaveData saveData, PlayerParameter playerParameter)
    {
        // データ保存
        saveData.UpdatePlayerParameter(playerParameter);
        // The floor is reset but the player's parameters are kept, so the next battle starts from
        // the reset floor at the same strength.
        saveData.ReserFloorIndex();
        SaveDataUtility.Save(saveData);

        // 会話シーン
        yield return SceneManager.LoadSceneAsync("conversation", LoadSceneMode.Single);
        this.sceneState = SceneState.Dead;

        // 表示 & 完了まで待機
        var conversationSceneManager = FindObjectOfType<ConversationSceneManager>();
        yield return conversationSceneManager.ShowDead();

        // 最初のフロア
        this.OnNextFloor(saveData);
    }

    /// <summary>
    /// Runs the rebirth scene and then rebuilds the player; the ad offer is on after a battle and
    /// off when resuming at launch.
    /// </summary>
    IEnumerator OnRebirth(bool isEnableAd)
    {
        // 転生シーン
        yield return SceneManager.LoadSceneAsync("rebirth", LoadSceneMode.Single);
        this.sceneState = SceneState.Rebirth;

        // 転生シーンの開始を記録
        {
            // The save is flagged first, so closing the app anywhere in this scene resumes it at
            // the next launch through Awake.
            var s = SaveDataUtility.Load();
            s.IsRebirthing = true;
            SaveDataUtility.Save(s);
        }

        // 表示 & 完了まで待機
        var rebirthSceneManager = FindObjectOfType<RebirthSceneManager>();
        // Both callbacks load, change and save the save data themselves, so the read below picks
        // up every ability release and soul-point doubling made in the scene.
        yield return rebirthSceneManager.Show(
            SaveDataUtility.Load().PlayerParameter,
            this.OnReleaseAbility,
            (upadtedPlayerParameter) =>
            {
                var s = SaveDataUtility.Load();
                s.UpdatePlayerParameter(upadtedPlayerParameter);
                SaveDataUtility.Save(s);
            },
            isEnableAd
        );

        // 統計情報
        // ※最後にセーブされたデータを読む
        var updatedSaveData = SaveDataUtility.Load();
        var updatedPlayerParameter = updatedSaveData.PlayerParameter;
        // Statistics may not exist yet, in which case a fresh record is started.
        var statistics = StatisticsUtility.HasStatistics() ? StatisticsUtility.Load() : Statistics.CreateInitial();
        // Counts the levels gained this run: reaching level 10 adds 9 level-ups and 10³−1 = 999
        // experience.
        statistics.levelUpCount += updatedPlayerParameter.Level - 1;
        statistics.totalExp += Calculator.TotalExperience(updatedPlayerParameter.Level);
        StatisticsUtility.Save(statistics);

        // データ更新
        var nextPlayerParameter = updatedSaveData.PlayerParameter.Rebirth();
        updatedSaveData.UpdatePlayerParameter(nextPlayerParameter);
        updatedSaveData.ReserFloorIndex();
        // IsRebirthing is cleared in the same save as the rebuilt parameters, so an interruption
        // before this point repeats the whole rebirth scene.
        updatedSaveData.IsRebirthing = false;
        SaveDataUtility.Save(updatedSaveData);

        // 戻る
        this.OnNextFloor(updatedSaveData);
    }

    // 能力解放
    void OnReleaseAbility(AbilityDefinition ability)
    {
        // 再読込
        var saveData = SaveDataUtility.Load();
        // Each purchase reloads the save, so several purchases in a row build on one another.
        var playerParameter = saveData.PlayerParameter;

        // データ保存
        playerParameter.ReleasedAbilityIdList.Add(ability.Id);
        // The cost comes off CurrentSoulPoint; for example, 50 points minus an ability costing 20
        // leaves 30.
        playerParameter.CurrentSoulPoint -= ability.Point;
        saveData.UpdatePlayerParameter(playerParameter);
        SaveDataUtility.Save(saveData);

        // 表示が古い可能性があるので誤認を避けるため、更新してあげる
        var abilityDefinitioinList = AbilityDefinition.LoadAbilityDefinitionList();
        var abilityList = AbilityShownData.CreateReleaseCandidateList(
            abilityDefinitioinList,
            playerParameter.ReleasedAbilityIdList,
            playerParameter.CurrentTotalSoulPoint
        );
        var rebirthSceneManager = UnityEngine.Object.FindObjectOfType<RebirthSceneManager>();
        // Passes itself again, so every later selection in the list takes this same path.
        rebirthSceneManager.UpdateAbilityList(playerParameter, this.OnReleaseAbility);
    }
}
