using UnityEngine;

/// <summary>
/// Base of the weapons a player throws or drops one at a time (shells, bombs): the rider holds a copy of the
/// physical weapon in his hand and lets it go.
/// </summary>
public abstract class PlayerExpendablesCombatController : PlayerCombatController {

    protected GameObject currentCopyOfPhysicalWeaponInHand;

    public bool IsACopyOfThePhysicalWeaponInHand {
        get { return currentCopyOfPhysicalWeaponInHand != null; }
    }

    public override void StartupWeapon() {
        if (!IsWeaponStartedUp) {
            float multiplier = associatedPlayer != null && associatedPlayer.stats != null ? associatedPlayer.stats.AmmoMultiplier : 1f;
            RemainingRounds = Mathf.CeilToInt(StartingRounds * multiplier);
        }
        base.StartupWeapon();
    }

    /// <summary>
    /// A copy of the physical weapon, in the hand where the weapon is, kinematic until released.
    /// </summary>
    protected GameObject CreateExpendableCopyOfPhysicalWeapon() {
        GameObject physicalWeapon = weapon.PhysicalWeapon;
        GameObject copy = Instantiate(physicalWeapon, physicalWeapon.transform.position, physicalWeapon.transform.rotation);
        copy.transform.SetParent(physicalWeapon.transform.parent, true);
        copy.SetActive(true);
        Rigidbody body = copy.GetComponentInChildren<Rigidbody>();
        if (body != null) {
            body.isKinematic = true;
        }
        Collider collider = copy.GetComponentInChildren<Collider>();
        if (collider != null) {
            collider.enabled = false;
        }
        return copy;
    }

    /// <summary>
    /// Lets go of the copy in the hand: it leaves the rider with the bike's velocity. Returns its rigidbody.
    /// </summary>
    public virtual Rigidbody ReleaseCopyOfPhysicalWeaponInHand() {
        if (currentCopyOfPhysicalWeaponInHand == null) {
            return null;
        }
        GameObject copy = currentCopyOfPhysicalWeaponInHand;
        currentCopyOfPhysicalWeaponInHand = null;
        copy.transform.parent = null;
        Collider collider = copy.GetComponentInChildren<Collider>();
        if (collider != null) {
            collider.enabled = true;
        }
        Rigidbody body = copy.GetComponentInChildren<Rigidbody>();
        if (body == null) {
            body = copy.AddComponent<Rigidbody>();
        }
        body.isKinematic = false;
        if (bikeRigidbody != null) {
            body.velocity = bikeRigidbody.velocity;
        }
        return body;
    }
}
