using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using BradaNo.Tools;

public class PhysicalProjectileWeapon : ProjectileWeaponBase
{
	//member fields

	public Grenade PhysicalProjectile;

    //this weapon's base damage, when this weapon explodes and touches an npc actor
    public float MaxExplosionBaseDamagePts;
    //this weapon's deal damage, when it touches a player
    [Tooltip("If this weapon's explosion comes in contact with a player, we want it to deal less damage, for the purpose of balancing. We don't want a player to accidentily kill himself so easily.")]
    public float ExplosionDamagePlayerPts;
    [System.NonSerialized] 
    public ObscuredFloat ExplosionDamagePlayerPts_online = 45f;
}
