/*
 * Swaps one slot of the rider's materials for a wound material when this collider is hit: the
 * sharp wound for sharp metal, the blunt wound for blunt metal or wood, and no change for other
 * substances.
 */
using UnityEngine;

public class WoundMaterialTriggerReplace : WoundMaterialTrigger
{
	[Tooltip("The index of the material, on our skinned mesh renderer, that we want to replace when this collider is attacked.")]
	public int indexOfMaterialToReplace;

	public override void TriggerWoundMaterial(TAGSubstance substanceOfWeaponThatAttackedMe)
	{
		// Unlike the add trigger, this also runs in online mode and expects MasterWoundMatScript
		// to be set already.
		if (substanceOfWeaponThatAttackedMe is TAGSubstanceMetalSharp)
		{
			
			this.MasterWoundMatScript.ReplaceMaterialWithWoundMaterial(FindWoundMaterialForWeaponSubstance(AttackingWeaponMaterials.HAS_SHARP_TAG), this.indexOfMaterialToReplace);
		}
		else if (substanceOfWeaponThatAttackedMe is TAGSubstanceMetalBlunt ||
			substanceOfWeaponThatAttackedMe is TAGSubstanceWoodWeapon)
		{
			this.MasterWoundMatScript.ReplaceMaterialWithWoundMaterial(FindWoundMaterialForWeaponSubstance(AttackingWeaponMaterials.HAS_BLUNT_TAG), this.indexOfMaterialToReplace);
		}
	}
}
