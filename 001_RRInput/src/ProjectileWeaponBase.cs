using BradaNo.Tools;
using UnityEngine;

public abstract class ProjectileWeaponBase : WeaponBase
{
	#region Variables
	public ParticleSystem MuzzleFlashPrefab = null;

	[Tooltip("If our projectile is set to 'full auto', this sound effect will loop for as long as the trigger is held down.")]
	public AudioSource AutomaticLoopingFireSource = null;
	[Tooltip("One of these sound effects will play when the weapon is fired - these should all be sound effects associated with a single round.")]
	public AudioSource[] SingleShotFireAudioSources = null;
	[Tooltip("This will play when the weapon is reloaded/cocked.")]
	public AudioSource GunCockAudioSource = null;

	[Tooltip("The shell or cartridge that's ejected from this weapon during shooting or reload. Doesn't actually do anything except for look cool.")]
	public Rigidbody ExpendedShell = null;
	[Tooltip("Where, on our projectile weapon, the expended shell will be ejected from.")]
	public Transform ExpendedShellEjectLocation = null;

	[Tooltip("If this is true, the player can continue to shoot by holding down the fire button, rather than having to release it between shots.")]
	public bool fullAuto = false;
	[Tooltip("The tip of our gun. This is where our muzzle flash will be drawn and our physical projectiles will emerge from")]
	public Transform WeaponTip = null;

	[Tooltip("How much force our shell should experience when shooting out of our gun. The force will be directed along the z axis of the expended shell eject location.")]
	public float ExpendedShellEjectForce = 5f;
	[Tooltip("How much time we wait inbetween being allowed to take another shot")]
	public float MinTimeBetweenShots = 0.1f;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat minTimeBetweenShotsOnline = 0.1f;
	[Tooltip("How strong the recoil animation is for this weapon, when a shot is fired.")]
	public float RecoilAnimationPercent = 1.0f;

	public float minTimeBetweenShots
	{ get { return OnlineMultiplayerController.onlineModeOn ? (float)minTimeBetweenShotsOnline : MinTimeBetweenShots; } }
	#endregion

	#region Methods
	/// <summary>
	/// We're marking this script as a dev's mistake if its started when there's no RaceEngineer instance present.
	/// This would show that the developer mistakenly left it as-is in the prefab hierarchy.
	/// </summary>
	protected override void Start()
	{
		//If we don't have a static instance of the raceengineer, then we're probably alone in the draw terrain scene or a test scene, disable now.
		if (RRGameMode.Current == null && !OnlineMultiplayerController.onlineModeOn)
		{
			PDLogger.LogWarning(this, "Our weapon was left in our scene as a standalone! Don't do this! Destroying now");
			enabled = false;
			return;
		}

		base.Start();
	}

	/// <summary>
	/// We're overriding this version of ActuateWeapon from WeaponBase so we also set up our muzzle flash.
	/// </summary>
	public override void RRActuateWeapon()
	{
        base.RRActuateWeapon();
		SetupMuzzleFlash();
    }

	protected void SetupMuzzleFlash()
	{
		if (WeaponTip != null)
		{
			//Create our muzzle flash from the reference in the inspector.
			MuzzleFlashPrefab = (ParticleSystem)Instantiate(MuzzleFlashPrefab);

			//Set our muzzle flash's refs. These could in theory be changed in prefab but we'll do it manually to be safe.
			MuzzleFlashPrefab.transform.parent = WeaponTip;
			MuzzleFlashPrefab.transform.position = WeaponTip.position;
			MuzzleFlashPrefab.transform.localScale = new Vector3(1, 1, 1);

			//Stop the muzzle flash right after creating it.
			MuzzleFlashPrefab.Stop();
		}
		else
		{
			PDLogger.LogWarning(this, "Your projectile weapon " + gameObject.name + " has no weapon tip point defined. This screws up a lot of the projectile weapon algorithms!");
		}
	}

	public void EjectExpendedShell()
	{
		//Check to see if the required references are assigned to the weapon.
		if (ExpendedShell && ExpendedShellEjectLocation)
		{
			//Spawn the shell on the eject transform.
			Rigidbody expendedShell = Manager<RRSpawnPool>.Instance.Spawn(ExpendedShell, ExpendedShellEjectLocation.position, ExpendedShellEjectLocation.rotation, true) as Rigidbody;
			expendedShell.velocity = associatedActor.Bike.Rigidbody.velocity;
			expendedShell.AddForce(ExpendedShellEjectLocation.forward * ExpendedShellEjectForce, ForceMode.VelocityChange);
		}
		else
		{
			PDLogger.LogWarning(this, "Your weapon " + gameObject.name + " is trying to eject an expended shell, but either the shell prefab or location isn't setup in the Weapon script.");
		}
	}
	#endregion
}
