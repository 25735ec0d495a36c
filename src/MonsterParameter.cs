/*
 * Inspector-set stats for one monster type. `Deffence` is subtracted from incoming attack,
 * `Duration` is the number of seconds between attacks, and soul points default to 1.
 */
using System;
using UnityEngine;

[Serializable]
public class MonsterParameter
{
    [SerializeField]
    private int hp;

    public int HP
    {
        get { return hp; }
    }

    [SerializeField]
    private int attack;

    public int Attack
    {
        get { return attack; }
    }

    [SerializeField]
    private int deffence;

    public int Deffence
    {
        get { return deffence; }
    }

    [SerializeField]
    private float duration;

    public float Duration
    {
        get { return duration; }
    }

    [SerializeField]
    private int exp;

    public int Exp
    {
        get { return exp; }
    }

    [SerializeField]
    private int soulPoint = 1;

    public int SoulPoint { get { return soulPoint; } }
}
