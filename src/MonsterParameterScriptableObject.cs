/*
 * An asset wrapper that stores one monster's parameters so they can be authored in the editor.
 */
using UnityEngine;

[CreateAssetMenu()]
public class MonsterParameterScriptableObject : ScriptableObject
{
    [SerializeField]
    private MonsterParameter content;
    public MonsterParameter Content {
        get {
            return content;
        }
    }
}
