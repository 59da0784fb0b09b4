using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/*
 * The projectile type that does a raytrace from the player's collider, 
 * used for: machine guns / shotguns - anything that was a raycasthit with logic before :)
 */
public class RayTraceProjectileWeapon : ProjectileWeaponBase
{
    public enum AutoAimMode
    {
		SHORT_RANGE, 	// Like shotgun - Effectively turns auto-aim off
		MEDIUM_RANGE, 	// --SAME AS LONG---
		LONG_RANGE		// At 1.0f, the light's pixel radius will stay pretty much where it was meant at close and far range
    }

    [SerializeField]
    [Tooltip("At closest range, our weapon will use this distance from the crosshair as our autoaim zone (based on a 1280x720 screen - it will be scaled down accordingly on different resolutions). The auto aim mode will determine " +
		"how much this radius changes with distance.")]

    public float autoAimCloseRangePxRadiusStandard = 18;

    [Tooltip("The longer range our weapon, the less our auto aim pixel radius will diminish as our target is farther from our player.")]
    public AutoAimMode autoAimMode;

    [SerializeField]
	[Tooltip("The line tracer that will appear when the AI is using this gun, so the player can see who's shooting at him.")]
	public LineRenderer bulletTracerPrefab;

    [Tooltip("The substance tag for the raytrace projectile that will be shot out of this weapon. This is used for creating the correct impact effect")]
    public TAGSubstance bulletRayTraceSubstanceTag;

	/// <summary>
	/// When this weapon makes a killshot (HP becomes 0) on an RRActor, this force will be applied to the resulting ragdoll
	/// </summary>
	[Tooltip("When this weapon makes a killshot (HP becomes 0) on an RRActor, this force will be applied to the resulting ragdoll")]
	public float KillShotForce = 10;

    public float RayTraceBulletDamage = 5;
    public float RayTraceBulletDamageForAI = 5;		// Should reflect the old gun game.
    public ObscuredFloat rayTraceBulletDamageOnline;

    [Tooltip("How far our raytrace will go")]
    public float RayTraceDistance = 300;

    /// <summary>
    /// If our potential target is farther away, from the weapon holder, than this distance, auto aim will not help.
    /// </summary>
    [Tooltip("If our potential target is farther away, from the weapon holder, than this distance, auto aim will not help.")]
    public float MaxTargetDistanceForAutoAim = 100;
}
