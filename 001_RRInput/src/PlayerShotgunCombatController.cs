/*
 * Replaces the base class's empty spent-shell step for shotguns: after a shot, it plays the cock
 * animation, then the cock sound, then ejects the shell.
 */
using UnityEngine;
using System.Collections;

public class PlayerShotgunCombatController : PlayerRaytraceGunWeaponCombatController
{
	const float WaitTimeTilCockShotgun = .4f;
	const float WaitTimeTilPlayCockSound = .2f;
	const float WaitTimeTilEjectShellAfterStartShotgunCockAnimation = .2f;

	protected override IEnumerator WaitThenEjectSpentShell() {
		yield return new WaitForSeconds(WaitTimeTilCockShotgun);
		associatedPlayer.actor.RiderAnim.CockShotGun();
		yield return new WaitForSeconds(WaitTimeTilPlayCockSound);
		projectileWeapon.GunCockAudioSource.RRPlay(true);
		yield return new WaitForSeconds(WaitTimeTilEjectShellAfterStartShotgunCockAnimation);
		// The shell ejects 0.8 s after the coroutine starts (0.4 + 0.2 + 0.2).
		projectileWeapon.EjectExpendedShell();
    }
}
