using UnityEngine;

/// <summary>
/// A player's C4: an attack swings the sticky bomb towards the side; while the attach animation can touch another
/// bike the bomb's sticky collider is on, so the bomb sticks to what it touches, and then its fuse runs.
/// </summary>
public class PlayerC4CombatController : PlayerExpendablesCombatController {

    [Tooltip("The trigger on the bomb that sticks it to what it touches during the attach animation.")]
    [SerializeField] private Collider stickyBombCollider;

    private void Update() {
        if (associatedPlayer == null || IsACopyOfThePhysicalWeaponInHand || IsWeaponEmpty || associatedPlayer.actor.Bike.IsKnockedOffBike
            || associatedPlayer.actor.currentCapabilityState != RRActor.CapabilityState.NORMAL) {
            return;
        }
        if (actorController.AttackLeft.Pressed) {
            riderAnimScript.AttachStickyBombLeft();
            ShiftPhysicalWeaponToAppropriateHand(MeleeCombatScript.AttackSide.LEFT);
        }
        else if (actorController.AttackRight.Pressed) {
            riderAnimScript.AttachStickyBombRight();
            ShiftPhysicalWeaponToAppropriateHand(MeleeCombatScript.AttackSide.RIGHT);
        }
    }

    public void EnableStickyBombCollider() {
        if (stickyBombCollider != null) {
            stickyBombCollider.enabled = true;
        }
    }

    public void DisableStickyBombCollider() {
        if (stickyBombCollider != null) {
            stickyBombCollider.enabled = false;
        }
    }

    /// <summary>
    /// The sticky collider touched something that isn't the rider's own: a copy of the bomb stays on it with its fuse lit.
    /// </summary>
    private void OnTriggerEnter(Collider other) {
        if (System.Array.IndexOf(dontHurtSelfScript.selfColliders, other) >= 0) {
            return;
        }
        DisableStickyBombCollider();
        GameObject bomb = CreateExpendableCopyOfPhysicalWeapon();
        bomb.transform.SetParent(other.transform, true);
        bomb.GetComponent<PipebombAndC4CountDownAndFuse>().StartMyCountdownAndFuse(false);
        DecrementRoundsRemaining();
    }
}
