/*
 * Drives the hero on a NavMesh. A coroutine started in Start picks the living Monster with the
 * shortest walking path, walks to it, marks it as the attack target and waits for it to die before
 * choosing the next. Update regenerates hp, steers toward the current target and turns the sprite
 * left or right. Attack animation events land in FireAttackEvent, which damages the attack target
 * or, for the second special attack, everything in range. Maximum hp lives in an
 * IntReactiveProperty, so a new maximum from SetParameter rescales the current hp.
 */
using System;
using System.Collections;
using System.Linq;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

[RequireComponent(typeof(NavMeshAgent))]
public class Player : MonoBehaviour
{
    /// <summary>
    /// Fraction of maximum hp regained per second in Update, so an empty bar refills in 30 seconds;
    /// with a maximum of 5 that is about 0.17 hp per second.
    /// </summary>
    private const float HpRecoverySpeed = 1f / 30;
    [SerializeField]
    AnimatingIndicator hpIndicator;
    [SerializeField]
    UnityEvent onDeadPlayerEvent;

    public float CurrentHp { get { return currentHp; } }
    public UnityEvent OnDeadPlayerEvent { get { return onDeadPlayerEvent; } }

    NavMeshAgent navMeshAgent;
    Monster currentTarget;
    Monster attackTarget;
    Animator animator;
    SpriteRenderer spriteRenderer;
    bool specialAttacking0;
    bool specialAttacking1;
    bool lastFlipX;
    bool attacking;
    float currentHp;
    int attackValue;
    int deffenceValue;
    float specialAttack0Times;
    float specialAttack1Range;

    public bool IsAnySpecialAttacking { get { return specialAttacking0 || specialAttacking1; } }
    public float Radius { get; private set; }
    public int Attack { get { return attackValue; } }
    public int Deffence { get { return deffenceValue; } }
    IntReactiveProperty hpReactiveProperty;
    Coroutine mainLoop;
    public float ExperienceTimesValue { get; set; }

    void Awake()
    {
        attackValue = 1;
        deffenceValue = 1;
        hpReactiveProperty = new IntReactiveProperty(5);
        currentHp = hpReactiveProperty.Value;
        hpIndicator.Initialize(currentHp);
        // Pairs each maximum with the one before it, so the handler runs only when the maximum
        // changes and never for the starting value.
        hpReactiveProperty
            .Buffer(2, 1)
            .Subscribe(it =>
            {
                var beforeValue = it[0];
                var afterValue = it[1];
                // Keeps the same fraction of the bar when the maximum changes: 3 of 5 becoming a
                // maximum of 8 gives 3 / 5 * 8 = 4.8.
                var ratio = currentHp / beforeValue;
                currentHp = ratio * afterValue;
                hpIndicator.Initialize(afterValue);
                hpIndicator.SetValue(currentHp);
            })
            .AddTo(gameObject);
        navMeshAgent = GetComponent<NavMeshAgent>();
        navMeshAgent.updateRotation = false;
        animator = GetComponentInChildren<Animator>();
        Radius = navMeshAgent.radius;
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        GetComponentInChildren<EventBinder>()
            .UnityEvent
            .AddListener(FireAttackEvent);
    }

    void Start()
    {
        mainLoop = StartCoroutine(MainLoop());
    }

    IEnumerator MainLoop()
    {
        // Polls once a second until some Monster with hp above zero exists; the nearest by path
        // length becomes the first target.
        while (true)
        {
            currentTarget = FindObjectsOfType<Monster>()
                .Where(it => it.CurrentHp > 0)
                .OrderBy(it => CalculateMonsterDistance(it))
                .FirstOrDefault();
            if (currentTarget == null)
            {
                // not found.
                yield return new WaitForSeconds(1f);
                continue;
            }

            break;
        }
        // found.
        var path = new NavMeshPath();
        navMeshAgent.CalculatePath(currentTarget.transform.position, path);
        navMeshAgent.SetPath(path);
        while (true)
        {
            yield return new WaitForEndOfFrame();
            // Waits for arrival: the remaining distance must be within the stopping distance, and
            // a zero reading is not counted as arrival.
            yield return new WaitUntil(() => navMeshAgent.remainingDistance != 0 && navMeshAgent.remainingDistance <= navMeshAgent.stoppingDistance);

            SetAttackingTarget(currentTarget);
            navMeshAgent.isStopped = true;
            yield return new WaitUntil(() => currentTarget.CurrentHp <= 0);
            SetDefault();
            yield return new WaitForSeconds(.5f);
            while (true)
            {
                // Chooses the nearest other living Monster, retrying every 0.1 seconds until one
                // exists.
                currentTarget = FindObjectsOfType<Monster>()
                    .Where(it => it.CurrentHp > 0)
                    .OrderBy(it => CalculateMonsterDistance(it))
                    .Where(it => it != currentTarget)
                    .FirstOrDefault();
                if (currentTarget != null)
                {
                    break;
                }
                yield return new WaitForSeconds(0.1f);
            }
            SetDefault();
            var p = new NavMeshPath();
            navMeshAgent.ResetPath();
            navMeshAgent.CalculatePath(currentTarget.transform.position, p);
            navMeshAgent.SetPath(p);
            // Stopped when the last target was reached; the hero walks to the new one.
            navMeshAgent.isStopped = false;
        }
    }

    public void SetParameter(PlayerParameter playerParameter)
    {
        attackValue = playerParameter.Attack;
        deffenceValue = playerParameter.Deffence;
        // A changed maximum hp fires the rescaling subscription set up in Awake.
        hpReactiveProperty.Value = playerParameter.Hp;
        specialAttack0Times = playerParameter.SpecialAttack0Times();
        specialAttack1Range = playerParameter.SpecialAttack1Range();
    }

    public void PlaySpecialAttack0()
    {
        // The flag makes PlayHit ignore damage until the next attack event clears it in
        // FireAttackEvent.
        specialAttacking0 = true;
        transform.DOPunchPosition(Vector3.forward, 0.25f);
        animator.Play("Attack");
    }

    public void PlaySpecialAttack1()
    {
        specialAttacking1 = true;
        transform.DOPunchPosition(Vector3.forward, 0.25f);
        animator.Play("Attack");
    }

    public void PlayNormalAttackWithButton()
    {
        if (currentHp <= 0)
        {
            return;
        }
        var currentInfo = animator.GetCurrentAnimatorStateInfo(0);
        if (!currentInfo.IsName("Hit"))
        {
            animator.Play("Attack");
        }
    }

    public void PlayHit(int monsterAttack)
    {
        // While either special attack is pending the hero takes no damage and plays no hit
        // reaction.
        if (!IsAnySpecialAttacking)
        {
            animator.Play("Hit");
            // Damage is attack minus defence but at least 1: attack 3 against defence 1 deals 2,
            // attack 1 against defence 5 still deals 1.
            var damageValue = Mathf.Max(monsterAttack - deffenceValue, 1);
            currentHp = Mathf.Max(currentHp - damageValue, 0);
            hpIndicator.AnimateValue(currentHp, 0.1f, 0.3f, 0.2f);
            // At zero hp the main loop stops, the death animation plays and listeners of the dead
            // event are notified; Update also stops regenerating.
            if (currentHp <= 0)
            {
                StopCoroutine(mainLoop);
                animator.Play("Dead");
                OnDeadPlayerEvent.Invoke();
            }
        }
    }

    /// <summary>
    /// Measures walking distance rather than straight-line distance, so a Monster behind an
    /// obstacle can rank farther than one that looks closer.
    /// </summary>
    float CalculateMonsterDistance(Monster monster)
    {
        var path = new NavMeshPath();
        // An unreachable Monster gets float.MaxValue, so it sorts after every reachable one.
        if (navMeshAgent.CalculatePath(monster.transform.position, path))
        {
            // Sums the lengths between consecutive corners, seeded with the first corner so the
            // first step adds zero: corners (0,0,0), (3,0,0), (3,0,4) give 0 + 3 + 4 = 7.
            return path.corners
                .Aggregate(new { distance = 0f, point = path.corners.First() }, (acc, p) => new { distance = acc.distance + Vector3.Distance(acc.point, p), point = p })
                .distance;
        }
        else
        {
            // 見つからなかった。
            return float.MaxValue;
        }
    }

    public void SetAttackingTarget(Monster currentTarget)
    {
        attacking = true;
        attackTarget = currentTarget;
        // Faces the target at the moment attacking begins; Update keeps it facing the target while
        // attacking.
        spriteRenderer.flipX = attackTarget.transform.position.x - transform.position.x > 0;
    }

    public void SetDefault()
    {
        attacking = false;
        attackTarget = null;
    }

    void Update()
    {
        if (currentHp <= 0)
        {
            return;
        }
        // Regenerates hp each frame, clamped to the current maximum; the early return above stops
        // this after death.
        currentHp = Mathf.Clamp(currentHp + hpReactiveProperty.Value * Time.deltaTime * HpRecoverySpeed, 0, hpReactiveProperty.Value);
        hpIndicator.SetValue(currentHp);

        if (navMeshAgent == null)
        {
            return;
        }
        animator.SetFloat("Speed", navMeshAgent.velocity.sqrMagnitude);
        if (attacking)
        {
            if (attackTarget == null)
            {
                lastFlipX = spriteRenderer.flipX;
            }
            else
            {
                var flip = attackTarget.transform.position - transform.position;
                var flipX = flip.x >= 0;
                spriteRenderer.flipX = flipX;
                lastFlipX = flipX;
            }
        }
        else
        {
            // While not attacking, the destination is refreshed every frame, so the agent follows
            // a target that moves.
            if (currentTarget != null)
            {
                navMeshAgent.destination = currentTarget.transform.position;
            }
            var x = navMeshAgent.velocity.x;
            // Faces the direction of horizontal movement and keeps the last facing when standing
            // still, so the sprite does not snap back.
            var flipX = x == 0 ? lastFlipX : x >= 0;
            spriteRenderer.flipX = flipX;
            lastFlipX = flipX;
        }
    }

    public void Stop()
    {
        if (mainLoop != null)
        {
            StopCoroutine(mainLoop);
            mainLoop = null;
        }
        navMeshAgent.destination = transform.position;
        animator.SetFloat("Speed", 0);
        SetDefault();
        currentTarget = null;
    }

    void FireAttackEvent()
    {
        // The second special attack hits an area after a delay instead of the single attack
        // target.
        if (specialAttacking1)
        {
            StartCoroutine(SpecialAttack1());
        }
        else if (attackTarget != null)
        {
            // The first special attack multiplies attack and rounds down: a multiplier of 2.5 with
            // attack 3 gives 7.
            var attack = specialAttacking0 ?
                Mathf.FloorToInt(specialAttack0Times * attackValue) :
                attackValue;
            attackTarget.Damage(attack, transform.position);
            FindObjectOfType<SeManager>().PlayAttack();
        }
        // Both flags clear after every attack event, so a special attack covers exactly one hit
        // and its damage immunity ends with it.
        specialAttacking0 = false;
        specialAttacking1 = false;
    }

    IEnumerator SpecialAttack1()
    {
        yield return new WaitForSeconds(0.25f);
        // Picks every Monster within specialAttack1Range of the hero and deals the plain attack
        // value to each, with one attack sound per hit.
        var targets = FindObjectsOfType<Monster>()
            .Where(it => Vector3.Distance(it.transform.position, transform.position) <= specialAttack1Range);
        foreach (var target in targets)
        {
            target.Damage(attackValue, transform.position);
            FindObjectOfType<SeManager>().PlayAttack();
        }
        yield return new WaitForSeconds(0.2f);
    }
}
