/*
 * Holds a stun baton's effects, light and sounds for the combat controllers. It also keeps one
 * on-contact discharge instance, made from a prefab on first use.
 */
using System;
using BradaNo.Tools;
using UnityEngine;

public class StunningMeleeWeapon : MeleeWeaponBase
{

	[Tooltip("The electrical burst that appears when our stun baton discharges without making contact with another rider.")]
	public ParticleSystem nonContactDischarge;

	private StunBatonDischarge onContactDischargeSystem;

	[Tooltip("The electrical burst that appears when our stun baton actually makes contact with another rider.")]
	public StunBatonDischarge contactDischargePrefab;

	[Tooltip("The little light that shines whenever we do an attack.")]
	public Light nonContactDischargeLight;

	[Tooltip("The sound that plays when we try to stun someone but don't connect.")]
	public AudioSource stunBatonAttemptAudio;

	[Tooltip("The sound that plays when we successfully stun somebody.")]
	public AudioSource stunBatonContactAudio;

	public void CreateOnContactDischargeSystem()
	{
		this.onContactDischargeSystem = UnityEngine.Object.Instantiate<StunBatonDischarge>(this.contactDischargePrefab);
	}

	public void PlayOnContactDischargeSystem(Transform locationForDischarge)
	{
		// Created lazily once, then reused. Each play moves the instance to the given transform
		// and parents it there, so it follows that object until the next play.
		if (this.onContactDischargeSystem == null)
		{
			this.CreateOnContactDischargeSystem();
		}
		this.onContactDischargeSystem.transform.position = locationForDischarge.position;
		this.onContactDischargeSystem.transform.parent = locationForDischarge;
		this.onContactDischargeSystem.PlayDischarge();
	}
}
