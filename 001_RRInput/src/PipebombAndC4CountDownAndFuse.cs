using BradaNo.Tools;
using UnityEngine;

/// <summary>
/// The lit fuse of a pipe bomb or C4 copy: it counts down, burns and sounds, and at zero the bomb explodes
/// (an AI's bomb lets its combat script set off the blast).
/// </summary>
public class PipebombAndC4CountDownAndFuse : MonoBehaviour {

    [Tooltip("The weapon this bomb is a copy of.")]
    public DroppableWeapon parentWeapon;

    [System.NonSerialized] public float remainingTimeOnCountdown;

    private bool countingDown;
    private bool showDebugTimer;
    private int lastWholeSecondShown = -1;

    /// <summary>
    /// Lights the fuse: the weapon's fuse time, unless a remaining time was set (an AI's fuse timed to its target, or a bomb lit on another computer).
    /// </summary>
    public void StartMyCountdownAndFuse(bool showDebugTimer) {
        this.showDebugTimer = showDebugTimer;
        if (remainingTimeOnCountdown <= 0f) {
            remainingTimeOnCountdown = parentWeapon != null ? parentWeapon.FuseTime : 2f;
        }
        countingDown = true;
        if (parentWeapon != null && parentWeapon.fuseAudio != null) {
            parentWeapon.fuseAudio.Play();
        }
    }

    private void Update() {
        if (!countingDown) {
            return;
        }
        remainingTimeOnCountdown -= Time.deltaTime;
        if (showDebugTimer) {
            int wholeSeconds = Mathf.CeilToInt(remainingTimeOnCountdown);
            if (wholeSeconds != lastWholeSecondShown) {
                lastWholeSecondShown = wholeSeconds;
                PDLogger.LogFormat(this, "Fuse of '{0}': {1} s", name, wholeSeconds);
            }
        }
        if (remainingTimeOnCountdown <= 0f) {
            countingDown = false;
            CountdownOver();
        }
    }

    private void CountdownOver() {
        AIPipeBombCombatController aiCombat = parentWeapon == null ? null : parentWeapon.GetComponent<AIPipeBombCombatController>();
        if (aiCombat != null && aiCombat.associatedActor != null && !aiCombat.associatedActor.IsPlayer) {
            aiCombat.CountdownOver(gameObject);
            return;
        }
        DroppableExplosiveWeapon explosive = parentWeapon as DroppableExplosiveWeapon;
        if (explosive != null && explosive.explosionObj != null) {
            GameObject blast = Manager<RRSpawnPool>.Instance != null
                ? Manager<RRSpawnPool>.Instance.Spawn(explosive.explosionObj, transform.position, Quaternion.identity) as GameObject
                : Instantiate(explosive.explosionObj, transform.position, Quaternion.identity);
            ExplosionScript explosion = blast == null ? null : blast.GetComponent<ExplosionScript>();
            if (explosion != null) {
                explosion.associatedWeapon = explosive;
                explosion.maxExplosionDamage = explosive.MaxExplosionBaseDamagePts;
                explosion.Explode();
            }
        }
        Destroy(gameObject);
    }
}
