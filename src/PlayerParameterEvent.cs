/*
 * A concrete subclass of the generic event, so events that carry a player parameter can be
 * serialized and wired up in the inspector.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class PlayerParameterEvent : UnityEvent<PlayerParameter>
{
}
