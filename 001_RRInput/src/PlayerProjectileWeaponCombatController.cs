using UnityEngine;
using BradaNo.Tools;

public class PlayerProjectileWeaponCombatController : PlayerCombatController
{
	#region Constants
	[System.NonSerialized] public const float timePlayerHasToWaitBeforeHeCanFireRightAfterHePullsOutWeapon = 0.55f;
	#endregion

	#region Variables
	[SerializeField][Tooltip("The crosshair GUI texture that displays in the center of the screen when the player is just aiming normally (not hitting a target, etc)")]
	protected Sprite GUICrosshairStandard = null;
	[SerializeField][Tooltip("The crosshair GUI texture that displays in the center of the screen when the player hits something with his shot.")]
	protected Sprite GUICrosshairHitTarget = null;
	[SerializeField][Tooltip("Whenever our gun takes a shot, we'll shake the camera this many times.")]
	protected int NumberOfCameraShakesPerShot;
	[Tooltip("Whenever our gun takes a shot, we'll shake the camera with this speed.")][SerializeField]
	protected float CameraShakeSpeed;
	[Tooltip("Whenever our gun takes a shot, we'll shake the camera this much from the center point.")][SerializeField]
	protected float CameraShakeTranslateMultiplier;

	//Local references to our line of fire origin and end point for easy access.
	protected Transform lineOfFireOrigin = null;
	protected Transform lineOfFireEndPoint = null;

	protected ProjectileWeaponBase projectileWeapon = null;
	#endregion

	#region Methods

	protected virtual void Update()
	{
		if (!IsWeaponStartedUp)
		{
			PDLogger.LogWarning(this, "A weapon script is doing its Update() but somehow hasn't been started up. Disabling this script now.");
			enabled = false;
			return;
		}
	}

	#region Accessors
	public Sprite GUICrosshairNormal
	{
		get { return GUICrosshairStandard; }
	}
	#endregion

	public override void StartupWeapon()
	{
		//Set our remaining rounds.
		if (!IsWeaponStartedUp)
		{
			if (!OnlineMultiplayerController.onlineModeOn) { RemainingRounds = Mathf.CeilToInt(StartingRounds * associatedPlayer.stats.AmmoMultiplier); }
			else { RemainingRounds = Mathf.FloorToInt(startingRoundsOnline * associatedPlayer.actor.RiderAttributes.onlineClassBonuses.ammo); }
		}

		//Give special properties to our startup since we're a projectile weapon.
		base.StartupWeapon();
		projectileWeapon = weapon as ProjectileWeaponBase;
		generalCombatController = associatedPlayer.actor.UnchangingElements.myGeneralCombatScript;
		
		//AI-controlled actors shouldn't be using projectile weapons. This is all being done by the player script.
		if (!associatedPlayer.actor.IsPlayer)
		{
			PDLogger.LogWarning(this, "An AI-controlled actor is attempting to use a projectile weapon! This isn't supported yet! Disabling script");
			enabled = false;
			return;
		}

		//If we're online and don't control the weapon, bail out so we don't start building a raycast endpoint.
		if (OnlineMultiplayerController.onlineModeOn && associatedPlayer.actor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_OVER_NETWORK)
		{ return; }

		Transform rrCameraTransform = associatedPlayer.rrCamera.transform;

		lineOfFireEndPoint					= rrCameraTransform.AddNewChild("LineOfFireEndPoint");
		lineOfFireEndPoint.position			= rrCameraTransform.position + (100.0f * rrCameraTransform.forward);
	}

	protected void SetCurrentGUICrosshair(Sprite newGUICrosshair)
	{
		/* In Online mode, the CrosshairToInfluence isn't used by the non-local players since the camera isn't used.
		 * As a result, we should bail out to prevent errors. */
		if (OnlineMultiplayerController.onlineModeOn && associatedPlayer.actor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_OVER_NETWORK) { return; }
		
		associatedPlayer.rrHUD.ChangeExistingWeaponCrosshair(newGUICrosshair);
	}

	/// <summary>
	/// We're finding the distance from the camera to the weapon tip point of our projectile weapon (which is actually where our line of fire path will be originating from).
	/// </summary>
	protected float DetermineDistanceFromCameraToLineOfFireOriginPoint()
	{ return Vector3.Distance(associatedPlayer.rrCamera.transform.position, projectileWeapon.WeaponTip.position); }
	#endregion
}
