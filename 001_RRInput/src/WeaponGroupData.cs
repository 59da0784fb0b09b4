/*
 * Four tiers of weapon groups that ChooseWeaponToDrop picks from with one random roll. Below 0.025
 * selects very low, below 0.1 low, below 0.4 medium, and anything else high. An empty tier passes
 * the roll on to the next check.
 */
using System;
using UnityEngine;

// I suggest checking out WeaponDropDataContainer to get an idea of how this is used.
[Serializable]
public class WeaponGroupData {
    /// <summary>
    /// This is the last tier checked, so if it is empty when reached, no weapon drops.
    /// </summary>
    [Tooltip("If you put weapon groups in this array, the actor will randomly pick one to give to the player when he dies. What specific weapon the player gets depends on his level for that weapon group.")]
    public WeaponGroup[] weaponGroupsToDropHighChance;
    [Tooltip("If you put weapon groups in this array, the actor will randomly pick one to give to the player when he dies. What specific weapon the player gets depends on his level for that weapon group.")]
    public WeaponGroup[] weaponGroupsToDropMediumChance;
    [Tooltip("If you put weapon groups in this array, the actor will randomly pick one to give to the player when he dies. What specific weapon the player gets depends on his level for that weapon group.")]
    public WeaponGroup[] weaponGroupsToDropLowChance;
    [Tooltip("If you put weapon groups in this array, the actor will randomly pick one to give to the player when he dies. What specific weapon the player gets depends on his level for that weapon group.")]
    public WeaponGroup[] weaponGroupsToDropVeryLowChance;
}
