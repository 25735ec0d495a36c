/*
 * A monster that chases the player on the NavMesh, fights once in reach, takes damage and plays a
 * death sequence. `Initialize` must run before the first `Update`, because it sets the agent, the
 * target and the audio source that `Update` and the coroutines use. Once its distance to the
 * player falls inside both radii plus 0.1, the monster starts one battle coroutine that attacks
 * every `Duration` seconds until the player's HP is gone. Damage to zero HP starts the death
 * coroutine, which raises `OnDeadEvent` and destroys the object. `StopAndDestroy` removes it
 * without a death sequence.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

[RequireComponent(typeof(NavMeshAgent))]
public class Monster : MonoBehaviour
{
    [SerializeField]
    private UnityEvent onDead;

    public UnityEvent OnDeadEvent
    {
        get { return onDead; }
    }

    int currentHp;

    [SerializeField]
    AnimatingIndicator hpIndicator;

    [SerializeField]
    private PopUpTextsView damageView;

    [SerializeField]
    private PopUpTextsView expView;

    private NavMeshAgent navMeshAgent;
    private Player currentTarget;

    public int CurrentHp { get { return currentHp; } }

    public SpriteRenderer SpriteRenderer
    {
        get
        {
            return GetComponentInChildren<SpriteRenderer>();
        }
    }

    MonsterParameter monsterParameter;

    bool battling;
    Coroutine battleCoroutine;

    [SerializeField]
    private AudioClip attackClip;

    [SerializeField]
    private AudioClip deadClip;

    private AudioSource audioSource;

    /// <summary>
    /// Sets HP and hides the HP bar at once; the bar is only shown after the first hit.
    /// </summary>
    public void Initialize(MonsterParameter paramter)
    {
        this.currentHp = paramter.HP;
        this.monsterParameter = paramter;
        this.hpIndicator.Initialize(currentHp);
        this.hpIndicator.SetValue(currentHp);
        this.hpIndicator.Hide(0);

        currentTarget = FindObjectOfType<Player>();

        navMeshAgent = GetComponent<NavMeshAgent>();
        navMeshAgent.updateRotation = false;
        navMeshAgent.autoRepath = true;

        audioSource = GetComponent<AudioSource>();
    }

    private void Update()
    {
        // The destination is set again each frame, so the agent follows a moving player.
        navMeshAgent.destination = currentTarget.transform.position;

        SpriteRenderer.flipX = (currentTarget.transform.position.x - transform.position.x) < 0;


        // The `!= 0` test skips frames where the agent reports no distance yet. The extra 0.1 lets
        // contact count a little before the two radii touch.
        if (battling == false && navMeshAgent.remainingDistance != 0 && navMeshAgent.remainingDistance < (navMeshAgent.radius + currentTarget.Radius + 0.1f))
        {
            StartBattle(currentTarget);
        }
    }

    public void Damage(int attack, Vector3 attackerPosition)
    {
        // A dead monster ignores further hits, so the death coroutine starts only once.
        if (currentHp <= 0)
        {
            return;
        }
        // For example, attack 5 against defence 8 still deals 1, and HP is clamped so it never
        // goes below 0.
        var damage = Mathf.Max(attack - monsterParameter.Deffence, 1); // 最低1ダメージ
        currentHp = Mathf.Max(currentHp - damage, 0);

        damageView.Play(damage);

        hpIndicator.Show();
        hpIndicator.AnimateValue(currentHp);
        if (currentHp <= 0)
        {
            StartCoroutine(DeadCoroutine(attackerPosition));
        }
        else
        {
            // Pushes the sprite 0.25 units away from the attacker as a hit reaction.
            var direction = 0.25f * (transform.position - attackerPosition).normalized;
            transform.DOPunchPosition(direction, 0.125f);
        }
    }


    private void StartBattle(Player player)
    {
        // `battling` is never reset, so each monster starts at most one battle.
        if(battling)
        {
            return;
        }
        battling = true;
        if (currentHp > 0)
        {
            battleCoroutine = StartCoroutine(BattleCoroutine(player));
        }
    }

    private IEnumerator BattleCoroutine(Player player)
    {
        // すぐに攻撃されるかもしれないので、0からduration秒の間に待機して攻撃が始まる
        var randomWaitDuration = monsterParameter.Duration * UnityEngine.Random.value;

        // If the monster dies during this wait, the checks below skip its attacks.
        yield return new WaitForSeconds(randomWaitDuration);

        if (player.CurrentHp > 0 && currentHp > 0)
        {
            yield return Attack(player);
        }

        while (true)
        {
            yield return new WaitForSeconds(monsterParameter.Duration);

            // The loop and the coroutine end only when the player is dead.
            if (player.CurrentHp <= 0)
            {
                break;
            }

            if (currentHp > 0)
            {
                yield return Attack(player);
            }
        }
    }

    private IEnumerator Attack(Player player)
    {
        var position = this.transform.position;
        // Lunges to the player over 0.1 s, then returns to where it started.
        yield return this.transform.DOMove(player.transform.position, 0.1f).WaitForCompletion();
        // Killed during the lunge: the death sequence moves it now, and a dead monster deals no hit.
        if (currentHp <= 0)
        {
            yield break;
        }
        if(ConfigUtility.IsEnableSound())
        {
            audioSource.volume = 0.5f;
            audioSource.PlayOneShot(attackClip);
        }
        player.PlayHit(monsterParameter.Attack);
        yield return this.transform.DOMove(position, 0.2f).WaitForCompletion();
    }

    private IEnumerator DeadCoroutine(Vector3 attackerPosition)
    {
        // Stops the agent from moving the transform, so the tweens below control the position.
        navMeshAgent.updatePosition = false;
        Destroy(hpIndicator.gameObject);

        // Knocks the monster back 1 unit away from the attacker, then shakes it along the z axis
        // around the landing point.
        var direction = 1f * (transform.position - attackerPosition).normalized;
        var blowPosition = transform.position + direction;
        yield return this.transform.DOMove(blowPosition, 0.07f).WaitForCompletion();

        yield return new WaitForSeconds(0.05f);

        var basePosition = transform.position;

        yield return this.transform.DOMove(basePosition + 0.2f * Vector3.forward, 0.05f).WaitForCompletion();
        yield return this.transform.DOMove(basePosition - 0.1f * Vector3.forward, 0.05f).WaitForCompletion();
        yield return this.transform.DOMove(basePosition + 0.1f * Vector3.forward, 0.05f).WaitForCompletion();
        yield return this.transform.DOMove(basePosition, 0.05f).WaitForCompletion();
        OnDeadEvent.Invoke();

        Destroy(damageView.gameObject);
        // The shown EXP is rounded down, for example 1.5 × 7 = 10.5 shows "+10".
        expView.Play(string.Format("+{0}", Mathf.FloorToInt(currentTarget.ExperienceTimesValue * monsterParameter.Exp)));

        if(ConfigUtility.IsEnableSound())
        {
            audioSource.volume = 0.25f;
            audioSource.PlayOneShot(deadClip);
        }
        // Waits for the particle effect to finish before destroying the object.
        yield return GetComponentInChildren<MonsterDeadEffect>().Play();
        Destroy(gameObject);
    }

    public Coroutine StopAndDestroy()
    {
        return StartCoroutine(StopAndDestroyCoroutine());
    }

    private IEnumerator StopAndDestroyCoroutine()
    {
        // Stops the attack loop first, so no attack lands during the 0.25 s fade.
        if (battleCoroutine != null)
        {
            StopCoroutine(battleCoroutine);
            battleCoroutine = null;
        }
        yield return SpriteRenderer.DOColor(Color.clear, 0.25f).WaitForCompletion();
        Destroy(gameObject);
    }
}
