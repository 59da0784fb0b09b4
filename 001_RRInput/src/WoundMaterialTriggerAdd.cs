/*
 * Appends a wound material when the rider is hit: sharp metal picks the sharp wound, blunt metal
 * or wood picks the blunt one, and any other substance adds nothing. It does nothing online or
 * before the master wound script has registered.
 */
using UnityEngine;
using BradaNo.Tools;

public class WoundMaterialTriggerAdd : WoundMaterialTrigger
{
	public override void TriggerWoundMaterial(TAGSubstance substanceOfWeaponThatAttackedMe)
	{
		if (OnlineMultiplayerController.onlineModeOn || this.MasterWoundMatScript == null)
			return;

		if (substanceOfWeaponThatAttackedMe is TAGSubstanceMetalSharp)
		{
			PDLogger.Log(this, "Adding our wound.");
			this.MasterWoundMatScript.AddNewWoundMaterial(FindWoundMaterialForWeaponSubstance(AttackingWeaponMaterials.HAS_SHARP_TAG));
		}
		else if (substanceOfWeaponThatAttackedMe is TAGSubstanceMetalBlunt ||
			substanceOfWeaponThatAttackedMe is TAGSubstanceWoodWeapon)
		{
			this.MasterWoundMatScript.AddNewWoundMaterial(FindWoundMaterialForWeaponSubstance(AttackingWeaponMaterials.HAS_BLUNT_TAG));
		}
	}
}
