/*
 * Pairs a monster prefab with the stats it is initialized with, as set in the inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class MonsterData
{
    [SerializeField]
    private Monster monsterPrefab;

    [SerializeField]
    private MonsterParameter monsterParameter;

    public Monster MonsterPrefab
    {
        get { return monsterPrefab; }
    }

    public MonsterParameter MonsterParameter
    {
        get { return monsterParameter; }
    }
}
