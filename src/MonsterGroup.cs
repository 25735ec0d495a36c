/*
 * Describes one monster encounter: a name, the monsters in it, and how it counts as defeated.
 * `Value` is a single number paired with that defeat type, and each flag is true for exactly one
 * type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MonsterGroup
{
    [SerializeField]
    private string name;
    [SerializeField]
    private List<MonsterData> monsterDataList;
    [SerializeField]
    private MonsterGroupDefeatType defeatType;
    [SerializeField]
    private int value;

    public string Name
    {
        get { return name; }
    }

    public List<MonsterData> MonsterDataList
    {
        get { return monsterDataList; }
    }

    public int Value
    {
        get { return value; }
    }

    public bool IsDefeatCount
    {
        get { return defeatType == MonsterGroupDefeatType.DefeatCount; }
    }

    public bool IsBoss
    {
        get { return defeatType == MonsterGroupDefeatType.Boss; }
    }
}
