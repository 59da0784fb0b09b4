using BradaNo.Tools;
using UnityEngine;

// Allows for "Wounded Materials"
public abstract class WoundMaterialTrigger : MonoBehaviour
{
	public enum AttackingWeaponMaterials
	{
		HAS_SHARP_TAG,
		HAS_BLUNT_TAG
	}

	// The material that we'll apply to our character (when he's hit in this collider)
	[Tooltip( "The material that we'll apply to our character (when he's hit in this collider)" )]
	public Material woundedMaterial = null;

	public WoundedMaterialsScript MasterWoundMatScript { protected get; set; }

	private void Awake()
	{
		// Nothing to set up when we're the server in online mode.
		if( OnlineMultiplayerController.onlineModeOn && OnlineMultiplayerController.Instance.thisComputerIsServer )
		{
			return;
		}
	}

	// Called with the substance of the weapon that hit us; overriding scripts decide whether to apply a wound material.
	public virtual void TriggerWoundMaterial( TAGSubstance substanceOfWeaponThatAttackedMe )
	{
	}

	protected Material FindWoundMaterialForWeaponSubstance( AttackingWeaponMaterials weaponSubstanceTagEnum )
	{
		// NOTE: Right now, since we only have one wound material, the weapon substance isn't used.
		return woundedMaterial;
	}
}
