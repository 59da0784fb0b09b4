using BradaNo.Tools;
using UnityEngine;

/// <summary>
/// This weapon operates somewhat differently from a traditional raytrace-based weapon.
/// It just drops an object that blows up at the 'object hit' place after a certain amount of delay.
/// </summary>
public class DroppableWeapon : WeaponBase
{
	#region Variables

	[Tooltip("The text mesh that will show the player how much time is left on the fuse")]
	public ExplosiveCountdownText fuseTextCanvas = null;
	[Tooltip("The little spark that will represent the burning fuse. Leave this blank if the weapon doesn't have a fuse.")]
	public GameObject fuseBurnEffect = null;
	[Tooltip("The sound that will play when our droppable fuse is burning / clock is ticking")]
	public AudioSource fuseAudio = null;

	[Tooltip("How long the player can hold this weapon's physical object until it explodes (or does whatever it does)")]
	public float FuseTime = 2f;
	[Tooltip("The time between when we drop a copy of our weapon (ex: a pipe bomb), and when a new one appears in the rider's hand")]
	public float MinTimeBetweenDrops = 1.5f;
	public float MinTimeBetweenDrops_Online = 1.5f;
	#endregion

	#region Methods
	protected override void Start()
	{
		//If we don't have a static instance of the raceengineer, then we're probably alone in the draw terrain scene or a test scene, disable now.
		if (RRGameMode.Current == null) {
			PDLogger.LogWarning(this, "Setup-Our weapon was left in our scene as a standalone! Don't do this! Disabling now");
			enabled = false;
			return;
		}

		base.Start();
	}
	#endregion
}
