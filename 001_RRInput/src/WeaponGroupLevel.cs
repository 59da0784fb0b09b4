/*
 * Serializable pair of a weapon group and an integer level within it; the group is read-only from
 * outside, while groupLevel is a public field.
 */
using System;

[Serializable]
public struct WeaponGroupLevel
{
    [UnityEngine.SerializeField]
    [UnityEngine.Tooltip("Each weapon group has a number of levels. Here we're deciding this actor's level within this weapon group.")]
    WeaponGroup weaponGroup;
    [UnityEngine.Tooltip("This level in the associated weapon group")]
    public int groupLevel;

    // read-only accessors
    public WeaponGroup WeaponGroup { get { return weaponGroup; } }
}
