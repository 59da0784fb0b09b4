/*
 * Abstract asset base; subclasses decide locking and supply hint and unlocked texts.
 */
using UnityEngine;

public abstract class LockCondition : ScriptableObject
{
    public abstract bool IsLocked { get; } 
    public abstract string UnlockHint { get; }
    public abstract string UnlockedText { get; }
}
