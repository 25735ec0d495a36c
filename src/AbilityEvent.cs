/*
 * Serializable UnityEvent carrying an AbilityShownData, so listeners can be assigned in the
 * inspector.
 */
using UnityEngine.Events;

[System.Serializable]
public class AbilityEvent : UnityEvent<AbilityShownData>
{
}
