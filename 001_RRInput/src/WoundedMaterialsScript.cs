/*
 * Applies a rider's wound materials. On Start it caches the first skinned mesh renderer under the
 * rider and registers itself with the head collider's wound trigger. That trigger then calls back
 * to swap one material slot for a wound material or to append a new one. Both paths do nothing
 * when wound materials are turned off or the material is null.
 */
using UnityEngine;

using BradaNo.Tools;

public class WoundedMaterialsScript : MonoBehaviour
{
	[Tooltip("If this is enabled, we'll allow our rider's head or body material to change when he gets attacked (ex: normal head material becomes bloody head material.)  If it's false, this won't happen.")]
	[SerializeField]
	private bool allowWoundMaterials = true;
	private Renderer mainUnibodyMeshRenderer;

	private Material[] DEBUGmaterialArray;

	void Start()
	{
		this.mainUnibodyMeshRenderer = this.gameObject.GetComponentInChildren<SkinnedMeshRenderer>().GetComponent<Renderer>();

		AddReferenceToMainBodyColliders();
	}

	private void AddReferenceToMainBodyColliders()
	{
		// Only the head collider's trigger is linked here, and an RRRiderAttributes must sit on
		// this same object.
		var riderAttributes = this.GetComponent<RRRiderAttributes>();
		riderAttributes.mainHeadCollider.GetComponent<WoundMaterialTrigger>().MasterWoundMatScript = this;
	}

	public void ReplaceMaterialWithWoundMaterial(Material woundMaterialToReplace, int indexOfMaterialToReplace)
	{
		if (this.allowWoundMaterials && woundMaterialToReplace != null)
		{
			var materialArray = this.mainUnibodyMeshRenderer.materials;

			// The index must lie within the renderer's material count, for example 0–2 for three
			// materials.
			materialArray[indexOfMaterialToReplace] = woundMaterialToReplace;

			this.mainUnibodyMeshRenderer.materials = materialArray;
		}
	}

	public void AddNewWoundMaterial(Material woundMaterialToAdd)
	{
		if (this.allowWoundMaterials && woundMaterialToAdd != null)
		{
			var materialArray = this.mainUnibodyMeshRenderer.materials;

			// Grows the array by one slot: three materials become four, with the wound in slot 3.
			Material[] tempMaterialArray = new Material[materialArray.Length + 1];
			for (int i = 0; i < materialArray.Length; i++)
			{
				tempMaterialArray[i] = materialArray[i];
			}
			tempMaterialArray[materialArray.Length] = woundMaterialToAdd;

			this.mainUnibodyMeshRenderer.materials = tempMaterialArray;
		}
	}
}
