/*
 * An asset wrapper that lets a monster group be made and edited in the editor.
 */
using UnityEngine;

[CreateAssetMenu()]
public class MonsterGroupScriptableObject : ScriptableObject
{
    [SerializeField]
    private MonsterGroup content;

    public MonsterGroup Content
    {
        get { return content; }
    }
}
