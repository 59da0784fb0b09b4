/*
 * Forwards each trigger contact of this collider, with its own transform, to the linked thrown
 * weapon's ShieldHitEnvironmentalObject.
 */
using UnityEngine;

public class ThrowableWeaponCollider_EnvironmentInteractions : MonoBehaviour {

	public ThrowableMeleeWeapon throwableMeleeWeaponScript;

	void OnTriggerEnter(Collider otherCollider)
	{
        throwableMeleeWeaponScript.ShieldHitEnvironmentalObject(transform, otherCollider);	
	}
}
