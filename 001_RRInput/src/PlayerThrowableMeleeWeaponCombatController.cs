/*
 * Finds an auto-aim target for a thrown shield. It asks the camera pivot for the best long-range
 * gun target within a screen radius. The target is rejected if a ray on the blocking layers hits
 * something other than our own colliders. Otherwise the target's transform is returned, swapped
 * for its helper's associated collider when one exists. Cancelling the move sends the weapon back
 * to its melee state.
 */
using System;
using UnityEngine;

public class PlayerThrowableMeleeWeaponCombatController : PlayerCombatController
{

	public ThrowableMeleeWeapon myThrowableMeleeWeapon;

	[SerializeField]
	[Tooltip("The layers that will block a shield. If something of this layer is between our shield and his autoaim target, the autoaim will fail.")]
	private LayerMask ShieldAutoAimBlockingLayers;

	private const float AutoAimPixelRadius = 30f;

	public override void CurrentMoveCancelled()
	{
		this.myThrowableMeleeWeapon.GoBackToMeleeState();
	}

	public Transform AttemptToHitAutoAimTargetWithShield()
	{
		Camera camera = this.associatedPlayer.rrCamera.Camera;
		// The radius is set for a 1280-wide screen and scaled to the real width: at 1920 pixels it
		// becomes 30 × 1920 / 1280 = 45.
		float autoAimPixelRadius = AutoAimPixelRadius * (float)camera.pixelWidth / 1280f;

		// Makes the view matrix follow the camera transform again before targets are measured.
		camera.ResetWorldToCameraMatrix();


		Transform bestEligibleAutoAimTarget = this.associatedPlayer.cameraPivot.GetBestEligibleAutoAimTarget(RayTraceProjectileWeapon.AutoAimMode.LONG_RANGE, autoAimPixelRadius, PlayerCameraPivot.AutoAimTargetType.GUN_TARGET);
		if (bestEligibleAutoAimTarget)
		{
			Vector3 rayTraceDirection = (bestEligibleAutoAimTarget.position - camera.transform.position).normalized;
			if (this.RayTrace_AnythingBlockingPathToAutoAimTarget(rayTraceDirection, bestEligibleAutoAimTarget))
			{
				return null;
			}
			AutoAimHelperScript autoAimHelper = bestEligibleAutoAimTarget.GetComponent<AutoAimHelperScript>();
			if (autoAimHelper != null)
			{
				// The swap comes after the ray test, so blocking is checked against the helper's
				// position, not the collider's.
				bestEligibleAutoAimTarget = autoAimHelper.AssociatedCollider.transform;
			}

			UnityEngine.Debug.LogError("Shield autoaim target found!:" + bestEligibleAutoAimTarget, bestEligibleAutoAimTarget.gameObject);
			return bestEligibleAutoAimTarget;
		}
		return null;
	}

	protected bool RayTrace_AnythingBlockingPathToAutoAimTarget(Vector3 rayTraceDirection, Transform potentialAutoAimTarget)
	{
		Transform cameraTransform = this.associatedPlayer.rrCamera.transform;
		float distanceToWeapon = Vector3.Distance(this.associatedPlayer.rrCamera.transform.position, this.myThrowableMeleeWeapon.PhysicalWeapon.transform.position);
		// The ray starts along the camera's forward axis at the camera-to-weapon distance, so
		// anything between the camera and the weapon is not counted.
		Vector3 rayOrigin = cameraTransform.position + cameraTransform.forward * distanceToWeapon;

		float maxDistance = Vector3.Distance(rayOrigin, potentialAutoAimTarget.position);
		RaycastHit raycastHit;
		// A hit on one of our own colliders does not count as blocking.
		bool result = Physics.Raycast(rayOrigin, rayTraceDirection, out raycastHit, maxDistance, this.ShieldAutoAimBlockingLayers) && !BradaNo.Tools.ArrayExtensions.Contains(this.dontHurtSelfScript.selfColliders, raycastHit.collider);
		if (raycastHit.collider != null)
		{
			Debug.Log("Self collider hit: " + raycastHit.collider.name);
		}

		return result;
	}
}
