/*
 * An editor-created asset that holds a list of ability ids treated as released when debugging a
 * battle.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu()]
public class DebugAbilityScriptableObject : ScriptableObject
{
    [SerializeField]
    private List<long> releasedAbilityIdList;
    public List<long> ReleasedAbilityIdList
    {
        get { return releasedAbilityIdList; }
    }
}
