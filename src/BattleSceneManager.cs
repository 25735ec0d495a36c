/*
 * Runs one battle floor. StartGame connects the UI, the skill buttons and the reactive soul-point
 * and experience values to the player, then a respawn coroutine spawns the floor's monsters wave
 * by wave. Each monster death goes through DefeatMonster, which updates counters and the reactive
 * values, and their subscriptions drive level-ups and the views. Clearing a floor, rebirth and
 * death each call Stop, fade the cover image to black, then raise OnFinishLevel, OnRebirth or
 * OnDead with the player parameters. Statistics are loaded or created in Awake and saved on floor
 * change, death and app pause.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BattleSceneManager : MonoBehaviour {
	[SerializeField] private Button menuButton;
	[SerializeField] private Button closeButton;
	[SerializeField] private RectTransform bottomUp;
	[SerializeField] private SkillButton skillButtonSingle0;
	[SerializeField] private SkillButton skillButtonDouble0;
	[SerializeField] private SkillButton skillButtonDouble1;
	[SerializeField] private AutoArea autoArea;
	[SerializeField] private LevelExpView levelExpView;
	[SerializeField] private Button rebirthButton;
	[SerializeField] private Button abilityListButton;
	[SerializeField] private List<FingerView> rebirthFingers;
	[SerializeField] private ParameterView parameterView;
	[SerializeField] private NextFloorButton nextFloorButton;
	[SerializeField] private FingerView nextFloorFinger;
	[SerializeField] private Text floorNameText;
	[SerializeField] private RebirthEffect rebirthEffect;
	[SerializeField] private AbilityListView abilityListView;
	[SerializeField] private PlayerParameterEvent onUpdate;
	[SerializeField] private RebirthConfirmView rebirthConfirmView;
	[SerializeField] private Image cover;

	/// <summary>
	/// Monsters killed on this floor across all waves; reset in StartGame and compared with
	/// monsterGroup.Value to unlock the next floor.
	/// </summary>
	private int defeatMonsterCount;

	public Image Cover => cover;
	public PlayerParameterEvent OnUpdate => onUpdate;
	[SerializeField] private PlayerParameterEvent onFinishLevel;
	public PlayerParameterEvent OnFinishLevel => onFinishLevel;

	[SerializeField] private PlayerParameterEvent onRebirth;
	public PlayerParameterEvent OnRebirth => onRebirth;

	[SerializeField] private PlayerParameterEvent onDead;
	public PlayerParameterEvent OnDead => onDead;


	private PlayerParameter playerParameter;
	private IntReactiveProperty soulPoint;
	public IntReactiveProperty SoulPoint => soulPoint;
	private IntReactiveProperty exp;
	public IntReactiveProperty Exp => exp;

	private MonsterGroup monsterGroup;
	private Statistics statistics;
	/// <summary>
	/// When true, reaching the defeat count moves up a floor at once instead of waiting for the
	/// next-floor button; seeded from saved config and toggled by that button.
	/// </summary>
	private bool autoGoNextFloor;

	/// <summary>
	/// Counters are incremented later without null checks, so a first run creates and saves an
	/// initial record here.
	/// </summary>
	private void Awake() {
		if (StatisticsUtility.HasStatistics()) {
			statistics = StatisticsUtility.Load();
		} else {
			statistics = Statistics.CreateInitial();
			StatisticsUtility.Save(statistics);
		}
	}

	public void StartGame(MonsterGroup monsterGroup, PlayerParameter initialPlayerParameter) {
		if (monsterGroup.IsBoss) {
			FindObjectOfType<BgmManager>().PlayBoss();
		} else {
			FindObjectOfType<BgmManager>().PlayBattle();
		}

		playerParameter = initialPlayerParameter;
		this.monsterGroup = monsterGroup;
		floorNameText.text = monsterGroup.Name;

		// Both reactive values start from the parameters; the subscriptions attached below receive
		// these starting values immediately.
		soulPoint = new IntReactiveProperty(playerParameter.CurrentTotalSoulPoint);
		exp = new IntReactiveProperty(playerParameter.Exp);

		defeatMonsterCount = 0;
		autoGoNextFloor = ConfigUtility.IsEnableAutoGo();
		var player = FindObjectOfType<Player>();
		player.SetParameter(playerParameter);

		player.ExperienceTimesValue = playerParameter.ExperienceTimesValue;

		player.OnDeadPlayerEvent.AddListener(() => { StartCoroutine(OnDeadCoroutine()); });
		menuButton.onClick.AddListener(ShowBottomUp);
		closeButton.onClick.AddListener(HideBottomUp);
		// With the second special attack released, the two-button layout replaces the single
		// button; in both layouts the cooldowns come from the parameters.
		if (playerParameter.IsReleasedSpecialAttack1) {
			skillButtonSingle0.gameObject.SetActive(false);
			skillButtonDouble0.gameObject.SetActive(true);
			skillButtonDouble1.gameObject.SetActive(true);
			skillButtonDouble0.OnClick.AddListener(() => player.PlaySpecialAttack0());
			skillButtonDouble1.OnClick.AddListener(() => player.PlaySpecialAttack1());
			skillButtonDouble0.SetDuration(playerParameter.SpecialAttack0Duration());
			skillButtonDouble1.SetDuration(playerParameter.SpecialAttack1Duration());
		} else {
			skillButtonSingle0.gameObject.SetActive(true);
			skillButtonDouble0.gameObject.SetActive(false);
			skillButtonDouble1.gameObject.SetActive(false);
			skillButtonSingle0.OnClick.AddListener(() => player.PlaySpecialAttack0());
			skillButtonSingle0.SetDuration(playerParameter.SpecialAttack0Duration());
		}
		abilityListButton.onClick.AddListener(() => {
			var soulPoint = playerParameter.CurrentTotalSoulPoint;
			var ids = playerParameter.ReleasedAbilityIdList;
			var list = AbilityDefinition.LoadAbilityDefinitionList();
			abilityListView.Show(AbilityShownData.CreateShowList(list, ids, soulPoint));
		});

		// Rebirth is only possible at max level, and the fingers point at the button then.
		rebirthButton.interactable = playerParameter.IsMaxLevel;
		rebirthButton.onClick.AddListener(OnClickRebirthButton);

		if (playerParameter.IsMaxLevel) {
			foreach (var finger in rebirthFingers) {
				finger.Show();
			}
		}


		// Subscribing emits the current value at once, so CurrentSoulPoint is derived immediately:
		// a total of 150 with a previous total of 100 gives 50.
		soulPoint
			.Subscribe(currentTotalSoulPoint => {
				playerParameter.CurrentSoulPoint = currentTotalSoulPoint - playerParameter.PreviousTotalSoulPoint;
				levelExpView.SetSoulPoint(currentTotalSoulPoint);
			} )
			.AddTo(gameObject);

		exp
			.Subscribe(currentExp => {
				// At max level experience is ignored; DefeatMonster also stops adding it.
				if (playerParameter.IsMaxLevel) {
					return;
				}

				var isLevelUp = false;
				// Snapshot taken before leveling so the parameter view can animate from the old
				// values to the new ones.
				var previousPlayerParameter = playerParameter.Copy();
				playerParameter.Exp = currentExp;
				// Levels up as many times as the new Exp allows, pushing each step to the player,
				// and stops once max level is reached.
				while (true) {
					if (playerParameter.CanLevelUp) {
						playerParameter.LevelUp();
						player.SetParameter(playerParameter);
						isLevelUp = true;
					} else {
						break;
					}

					if (playerParameter.IsMaxLevel) {
						break;
					}
				}

				levelExpView.Set(playerParameter);

				if (isLevelUp) {
					parameterView.ChangeAnimate(previousPlayerParameter, playerParameter);
					rebirthButton.interactable = playerParameter.IsMaxLevel;
					FindObjectOfType<LevelUpMessageView>().Show(playerParameter.Level);
					if (playerParameter.IsMaxLevel) {
						foreach (var finger in rebirthFingers) {
							finger.Show();
						}
					}
				} else {
					parameterView.Set(playerParameter);
				}

				// If leveling changed Exp, writing it back runs this handler once more with that
				// value; an unchanged value raises no notification, which ends the loop.
				this.exp.Value = playerParameter.Exp;
			})
			.AddTo(gameObject);

		levelExpView.Initialize();
		levelExpView.Set(playerParameter);
		parameterView.Set(playerParameter);

		// Boss floors hide the next-floor button; they advance only when the whole group dies,
		// handled in MonsterRespawnCorotutine.
		if (monsterGroup.IsBoss) {
			nextFloorButton.transform.parent.gameObject.SetActive(false);
			nextFloorFinger.gameObject.SetActive(false);
		} else {
			// Once the defeat count is met the button moves up a floor; before that it toggles
			// auto-advance and saves the choice.
			nextFloorButton.OnClick.AddListener(() => {
				if (defeatMonsterCount >= monsterGroup.Value) {
					StartCoroutine(UpfloorCoroutine());
				} else {
					autoGoNextFloor = !autoGoNextFloor;
					autoArea.SetState(autoGoNextFloor);
					ConfigUtility.SetEnableAutoGo(autoGoNextFloor);
				}
			} );
		}

		// On defeat-count floors the button label shows how many monsters remain, starting at
		// monsterGroup.Value.
		if (monsterGroup.IsDefeatCount) {
			nextFloorButton.ChildText.text = $"残り{monsterGroup.Value}体";
		}

		cover.color = Color.black;
		cover.DOColor(Color.clear, 0.25f);
		autoArea.SetState(autoGoNextFloor);
		nextFloorButton.ChangeColorInactive();

		// The first wave spawns after a 1 s delay, while the cover fades in over 0.25 s.
		StartCoroutine(MonsterRespawnCorotutine(1f));
	}


	/// <summary>
	/// Freezes the battle: stops the player, disables input on the Views canvas group and removes
	/// every live monster. Each ending coroutine calls this before fading out.
	/// </summary>
	public void Stop() {
		var player = FindObjectOfType<Player>();
		player.Stop();
		var cg = FindObjectOfType<Views>().GetComponent<CanvasGroup>();
		cg.interactable = false;
		var monsters = FindObjectsOfType<Monster>();
		foreach (var monster in monsters) {
			monster.StopAndDestroy();
		}
	}

	private IEnumerator RebirthCoroutine() {
		Stop();
		var player = FindObjectOfType<Player>();
		// The camera stops following the player so the rebirth effect plays in place.
		Camera.main.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2D>().RemoveCameraTarget(player.transform, 0f);
		yield return rebirthEffect.Play(player.transform);
		yield return cover.DOColor(Color.black, 0.5f).WaitForCompletion();
		yield return new WaitForSeconds(0.5f);
		onRebirth.Invoke(playerParameter);
	}

	public IEnumerator UpfloorCoroutine() {
		// Boss floors pause 1.5 s after the last kill before fading out.
		if (monsterGroup.IsBoss) {
			yield return new WaitForSeconds(1.5f);
		}
		Stop();
		var player = FindObjectOfType<Player>();
		yield return cover.DOColor(Color.black, 0.5f).WaitForCompletion();
		yield return new WaitForSeconds(0.5f);
		statistics.upFloorCount++;
		StatisticsUtility.Save(statistics);
		onFinishLevel.Invoke(playerParameter);
	}

	/// <summary>
	/// Called from each monster's death listener. With Value 10, the 7th kill shows 3 remaining;
	/// the 10th either starts the floor change when auto-advance is on or lights the next-floor
	/// button.
	/// </summary>
	private void DefeatMonster(MonsterParameter monsterParameter) {
		statistics.defeatEnemyCount++;
		defeatMonsterCount++;
		if (monsterGroup.IsDefeatCount) {
			if (defeatMonsterCount >= monsterGroup.Value) {
				if (autoGoNextFloor) {
					StartCoroutine(UpfloorCoroutine());
				} else {
					ChangeNextFloorAcceessable();
				}
			} else {
				nextFloorButton.ChildText.text = $"残り{monsterGroup.Value - defeatMonsterCount}体";
			}
		}

		soulPoint.Value += monsterParameter.SoulPoint;
		if (!playerParameter.IsMaxLevel) {
			// Experience is scaled and floored: a multiplier of 1.5 with 7 exp adds 10.
			exp.Value += Mathf.FloorToInt(playerParameter.ExperienceTimesValue * monsterParameter.Exp);
		}
		onUpdate.Invoke(playerParameter);
	}

	/// <summary>
	/// Confirm starts the rebirth sequence; cancel only hides the dialog.
	/// </summary>
	private void OnClickRebirthButton() {
		HideBottomUp();
		rebirthConfirmView.Show(
			() => {
				rebirthConfirmView.Hide();
				StartCoroutine(RebirthCoroutine());
			},
			() => { rebirthConfirmView.Hide(); }
		);
	}

	private void ChangeNextFloorAcceessable() {
		nextFloorButton.ChangeColorActive();
		nextFloorButton.ChildText.text = "次の階へ";
		nextFloorFinger.Show();
	}

	/// <summary>
	/// Spawns one wave. When its collection empties, a boss floor ends, and otherwise the next wave
	/// is scheduled after 0.1 s. First() makes each wave react only once.
	/// </summary>
	private IEnumerator MonsterRespawnCorotutine(float delay) {
		yield return new WaitForSeconds(delay);
		var monsters = CreateMonsters(monsterGroup);
		monsters
			.ObserveCountChanged().Where(it => it == 0)
			.First()
			.Subscribe(_ =>
				{
					if (monsterGroup.IsBoss) {
						StartCoroutine(UpfloorCoroutine());
					} else {
						StartCoroutine(MonsterRespawnCorotutine(0.1f));
					}
				} )
			.AddTo(gameObject);
	}

	/// <summary>
	/// Creates one monster per entry as a child of this object: the boss at the area centre, others
	/// at random spots, each faded in from transparent over 0.2 s. Each death credits the kill
	/// before removing the monster, so the removal that empties the list comes after its rewards
	/// are counted.
	/// </summary>
	private IReadOnlyReactiveCollection<Monster> CreateMonsters(MonsterGroup monsterGroup) {
		var monsterArea = FindObjectOfType<MonsterArea>();

		var list = new ReactiveCollection<Monster>();
		foreach (var monsterData in monsterGroup.MonsterDataList) {
			var position = monsterGroup.IsBoss ? monsterArea.GetCenterPosition() : monsterArea.GetRandomPosition();
			var monster = Instantiate(monsterData.MonsterPrefab, position, monsterData.MonsterPrefab.transform.rotation, transform);
			var monsterParameter = monsterData.MonsterParameter;
			monster.Initialize(monsterParameter);
			monster.SpriteRenderer.color = Color.clear;
			monster.SpriteRenderer.DOColor(Color.white, 0.2f);
			monster.OnDeadEvent.AddListener(() => {
				DefeatMonster(monsterParameter);
				list.Remove(monster);
			} );
			list.Add(monster);
		}

		return list;
	}


	/// <summary>
	/// The death count rises at once but is saved only after the 2 s pause and the 3 s fade.
	/// </summary>
	private IEnumerator OnDeadCoroutine() {
		statistics.deadCount++;
		yield return new WaitForSeconds(2f);
		yield return cover.DOColor(Color.black, 3f).WaitForCompletion();
		StatisticsUtility.Save(statistics);
		onDead.Invoke(playerParameter);
	}

	private void ShowBottomUp() {
		var duration = 0.2f;
		// Slides the panel's anchors up from below the screen to cover the bottom 40% in 0.2 s;
		// HideBottomUp moves them back to -0.45 through -0.05.
		bottomUp.DOAnchorMin(new Vector2(0, 0), duration);
		bottomUp.DOAnchorMax(new Vector2(1, 0.4f), duration);
	}

	private void HideBottomUp() {
		var duration = 0.2f;
		bottomUp.DOAnchorMin(new Vector2(0, -0.45f), duration);
		bottomUp.DOAnchorMax(new Vector2(1, -0.05f), duration);
	}

	/// <summary>
	/// Saves statistics when the app pauses and reloads them on resume.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus) {
			StatisticsUtility.Save(statistics);
		} else {
			statistics = StatisticsUtility.Load();
		}
	}
}
