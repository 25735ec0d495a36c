/*
 * Starts a battle scene directly from inspector assets. It copies the debug asset's released ids
 * into the player parameter, then hands the monster group and player to the battle manager.
 */
using System.Linq;
using System;
using UnityEngine;

public class BattleDebug : MonoBehaviour
{
    [SerializeField]
    private MonsterGroupScriptableObject monsterGroup;
    [SerializeField]
    private PlayerParameter playerParameter;
    [SerializeField]
    private DebugAbilityScriptableObject ability;

    [Serializable]
    public class SkillReleased
    {
        public long id;
        public bool released;
    }

    public void Start()
    {
        // `ToList` copies the ids, so later releases change the player's list and not the asset's.
        playerParameter.ReleasedAbilityIdList = ability.ReleasedAbilityIdList.ToList();
        FindObjectOfType<BattleSceneManager>().StartGame(monsterGroup.Content, playerParameter);
    }
}
