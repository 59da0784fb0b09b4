/*
 * Adds explosion settings to a droppable weapon. AIPipeBombCombatController.CountdownOver spawns
 * explosionObj from the spawn pool at the bomb copy's position and passes
 * MaxExplosionBaseDamagePts on as that explosion's maximum damage.
 */
using UnityEngine;

public class DroppableExplosiveWeapon : DroppableWeapon
{
    [Tooltip("The most damage that the explosion that comes from this weapon will do to its target. This damage will attempted to be applied to targets at the very center of the blast radius. Note: This might be modified if the target has armor or something")]
    public float MaxExplosionBaseDamagePts;
    [Tooltip("If this weapon's explosion comes in contact with a player, we want it to deal less damage, for the purpose of balancing. We don't want a player to accidentily kill himself so easily.")]
    public float ExplosionDamagePlayerPts;
    [Tooltip("The explosion that will be generated when this weapon's fuse runs out")]
    public GameObject explosionObj;
}
