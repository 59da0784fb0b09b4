/*
 * Configures a swingable melee weapon: attack speeds and base damage for player, online player and
 * AI, crit attack effects, deflect breaking and durability. Start turns the weapon off when it
 * sits in a scene with no game mode outside online play. For online actors that are not online AI,
 * Start switches the player speed to the online value. The damage getter picks the online value,
 * the broken value or the base value. CanBeDeflected narrows the base rule by the deflect-breaking
 * setting.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using BradaNo.Tools;
using UnityEngine;

public class SwingableMeleeWeapon : MeleeWeaponBase
{
	public enum MeleeWeaponAttackSpeed
	{
		SLOWEST,
		VERY_SLOW,
		SLOW,
		FAST
	}

	public enum BreakDeflectAbility
	{
		NEVER_BREAKS_DEFLECTS,
		ALWAYS_BREAKS_DEFLECTS,
		ONLY_BREAKS_DEFLECTS_WHEN_USED_BY_PLAYER
	}

	[Tooltip("How fast is this weapon when used by a player?  This value will influence animation speed, and other parameters")]
	public SwingableMeleeWeapon.MeleeWeaponAttackSpeed playerWpnAttackSpeed;

	public SwingableMeleeWeapon.MeleeWeaponAttackSpeed onlinePlayerWpnAttackSpeed;

	[Tooltip("How fast is this weapon when used by an AI?  This value will influence animation speed, and other parameters")]
	public SwingableMeleeWeapon.MeleeWeaponAttackSpeed AIWpnAttackSpeed;

	public float WeaponBaseAttackDamagePts;

	public ObscuredFloat WeaponBaseAttackDamagePtsOnline;

	public float WeaponBaseAttackDamagePtsForAI;

	[Tooltip("All of the different audio sources that can play when we throw an attack. This way it won't be the same sound every time.")]
	public AudioSource[] AttackAudioSources;

	[SerializeField]
	[Tooltip("Where we'll place our particle effect that we'll play when the player does a critical attack (this is in addition to the critical attack weapon trail.)")]
	private Transform critAttackEffectPlacement;

	[Tooltip("The particle effect that will play when the player uses this weapon for a critical attack (this is in addition to the critical attack weapon trail.)")]
	[SerializeField]
	private ParticleSystem critAttackPartEffectPrefab;

	[SerializeField]
	[Tooltip("When the opponent attempts to deflect this weapon, the weapon will break through and hit the opponent anyway.")]
	private SwingableMeleeWeapon.BreakDeflectAbility breakDeflectAbility;

	private ParticleSystem critAttackParticleEffect;

	public static float MaxPossibleWeaponDurability = 100f;

	[Range(1f, 100f)]
	[SerializeField]
	[Tooltip("Whenever the player gets this weapon, its durability is set to this value. It then is reduced when the weapon hits something  AI actors don't have to worry about this.")]
	protected float DurabilityInitForPlayer = 100f;

	private const float BrokenWeaponAttackPowerMultiplier = 0.33f;

	private const float BrokenWeaponAttackColliderSizeMultiplier = 0.689f;

	public bool CurrentlyInProcessOfThrowingWeapon { get; set; }

	protected override void Start()
	{
		if (RRGameMode.Current == null && !OnlineMultiplayerController.onlineModeOn)
		{
			PDLogger.LogWarning(this, "Setup-Our weapon was left in our scene as a standalone! Don't do this! Destroying now");
			enabled = false;
			return;
		}
		if (OnlineMultiplayerController.onlineModeOn && !associatedActor.IsOnlineAI)
		{
			// Overwrites the serialized player speed, so later reads of playerWpnAttackSpeed get
			// the online speed.
			playerWpnAttackSpeed = onlinePlayerWpnAttackSpeed;
		}
		CurrentlyInProcessOfThrowingWeapon = false;
		base.Start();
	}

	public ParticleSystem CritAttackParticleEffect
	{
		get
		{
			// Made on first read from the prefab, placed at the placement transform's pose and
			// parented to that transform's parent, then reused. With no prefab it logs, calls the
			// error pause and returns null.
			if (critAttackParticleEffect == null)
			{
				if (critAttackPartEffectPrefab != null)
				{
					critAttackParticleEffect = UnityEngine.Object.Instantiate(critAttackPartEffectPrefab);
					Transform effectTransform = critAttackParticleEffect.transform;
					effectTransform.position = critAttackEffectPlacement.position;
					effectTransform.rotation = critAttackEffectPlacement.rotation;
					effectTransform.SetParent(critAttackEffectPlacement.parent);
				}
				else
				{
					PDLogger.LogWarning(this, "No critical attack particle effect prefab setup for this weapon.");
					RRUtility.ErrorPause();
				}
			}
			return critAttackParticleEffect;
		}
	}

    public bool IsBroken { get; private set; }

    public float GetPlayerWeaponDamagePoints()
	{
        // Online, the online damage value is returned as it is, broken or not.
        if (OnlineMultiplayerController.onlineModeOn) return WeaponBaseAttackDamagePtsOnline;

		if (IsBroken)
		{
			// Example: a base of 30 while broken gives 30 × 0.33 = 9.9.
			return WeaponBaseAttackDamagePts * BrokenWeaponAttackPowerMultiplier;
		}
		return WeaponBaseAttackDamagePts;
	}

	public override bool CanBeDeflected()
	{
		if (!base.CanBeDeflected())
		{
			return false;
		}
		// With ONLY_BREAKS_DEFLECTS_WHEN_USED_BY_PLAYER, a player's swing can't be deflected while
		// an AI's can, if the base allows it. NEVER_BREAKS_DEFLECTS leaves the base answer
		// unchanged.
		if (this.breakDeflectAbility == SwingableMeleeWeapon.BreakDeflectAbility.ALWAYS_BREAKS_DEFLECTS || (this.breakDeflectAbility == SwingableMeleeWeapon.BreakDeflectAbility.ONLY_BREAKS_DEFLECTS_WHEN_USED_BY_PLAYER && this.associatedActor.IsPlayer))
		{
			return false;
		}
		return true;
	}
}
