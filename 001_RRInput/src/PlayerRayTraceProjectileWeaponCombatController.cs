using BradaNo.Tools;
using UnityEngine;

public class PlayerRayTraceProjectileWeaponCombatController : PlayerProjectileWeaponCombatController
{
	#region Constants
	private const float CritAttackPointsEarnedForShootingSomething = 1.0f;
	#endregion

	#region Variables
	[SerializeField][Tooltip("The layers that will interact with our raytrace.")]
	private LayerMask ShootableLayers = 0;
	[SerializeField][Tooltip("If this is true, whenever we fire our weapon, the autoaim radius will appear onscreen for the developer's benefit.")]
	protected bool displayDebugAutoAimRadius = false;


	protected RaycastHit rayTraceHitData;

	protected RayTraceProjectileWeapon raytraceProjectileWeapon = null;
	#endregion

	#region Methods

	/// <summary>
	/// We're storing a reference to our weapon's raytrace projectile weapon reference for easier access.
	/// </summary>
	public override void StartupWeapon()
	{
		base.StartupWeapon();
		raytraceProjectileWeapon = projectileWeapon as RayTraceProjectileWeapon;
	}

	/// <summary>
	/// We're raytracing from the player's camera to the place where our player is currently pointing his weapon.
	/// Then we check to see if we hit an object in our mask.
	/// </summary>
	protected bool RayTraceFromPlayerApproxPosition(Vector3 rayTraceDirection, Transform potentialAutoAimTarget = null)
	{
		Transform rrCameraTransform = associatedPlayer.rrCamera.transform;

		//We're raytracing from *slightly* in front of the camera since we want it to look pretty on-screen and hit what we need to.
		//If we raytrace from the direct position / rotation of the camera, the trail will end up in the plane of the player's view.
		Transform rayTraceStartPos = rrCameraTransform;
		Vector3 rayTraceStartPoint = rayTraceStartPos.position + (rayTraceStartPos.forward * (DetermineDistanceFromCameraToLineOfFireOriginPoint()));

		float rayTraceDistance;
		if (potentialAutoAimTarget != null)
		{ rayTraceDistance = Vector3.Distance(rayTraceStartPoint, potentialAutoAimTarget.position); }
		else
		{ rayTraceDistance = (projectileWeapon as RayTraceProjectileWeapon).RayTraceDistance; }
		
		if (Physics.Raycast(rayTraceStartPoint, rayTraceDirection, out rayTraceHitData, rayTraceDistance, ShootableLayers) && !dontHurtSelfScript.selfColliders.Contains(rayTraceHitData.collider))
		{ return true; }

		//If we had a self-hit, print a debug message.
		if (rayTraceHitData.collider != null)
		{ PDLogger.Log("Self collider hit: " + rayTraceHitData.collider.name); }

		return false;
	}

	/// <summary>
	/// We're taking the line of fire and using it to apply force to a target (if possible)
	/// </summary>
	protected void ApplyProjectileHitForce(Vector3 lineOfFireDir, Vector3 weaponHitLocation, Rigidbody hitRigidbody)
	{
		if (hitRigidbody != null)
		{
			hitRigidbody.AddForceAtPosition(lineOfFireDir * (projectileWeapon as RayTraceProjectileWeapon).KillShotForce, weaponHitLocation);
		}
	}

	/// <summary>
	/// We're taking the object that we hit and seeing if it fits the bill for something we can hurt.
	/// If so, we'll do damage to it.
	/// </summary>
	protected void DamageObjectThatProjectileHit(Collider colliderThatProjectileHit)
	{
		//Before we do anything, we need to check if the collider that we hit is an HP_Collider.
		//We need it to be an HP collider before we can do damage once we hit it.
		HPColliderScript colliderOdbject = colliderThatProjectileHit.GetComponent<HPColliderScript>();
		if (colliderOdbject != null && colliderOdbject.HealthTracker != null)
		{
			//We're applying points to our critical attack meter for shooting something.
			generalCombatController.AddToCriticalAttackPoints(CritAttackPointsEarnedForShootingSomething);

			//Apply the damage to that object using our script.
			generalCombatController.AttemptToDamageTarget(colliderThatProjectileHit, projectileWeapon);

			//If we're online, add to our gun hit accuracy.
			if (OnlineMultiplayerController.onlineModeOn) { associatedPlayer.actor.myMultiplayerActorControllerScript.localPlayerOnlineStats.CallCmdAddGunHit(); }
		}
	}
	#endregion
}
