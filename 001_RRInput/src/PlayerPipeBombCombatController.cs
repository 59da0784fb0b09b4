using UnityEngine;

/// <summary>
/// A player's pipe bombs: an attack lights one in the rider's hand and the drop animation lets it go behind the bike.
/// On the other computers of an online game the lit bomb is shown in the rider's hand and dropped with the
/// server's bomb, which it follows.
/// </summary>
public class PlayerPipeBombCombatController : PlayerExpendablesCombatController {

    private float momentOfLastDrop = float.MinValue;

    private DroppableWeapon DroppableWeapon { get { return weapon as DroppableWeapon; } }

    private void Update() {
        if (associatedPlayer == null || IsACopyOfThePhysicalWeaponInHand || IsWeaponEmpty || associatedPlayer.actor.Bike.IsKnockedOffBike
            || associatedPlayer.actor.currentCapabilityState != RRActor.CapabilityState.NORMAL) {
            return;
        }
        if (OnlineMultiplayerController.onlineModeOn && associatedPlayer.actor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_OVER_NETWORK) {
            return;
        }
        float minTimeBetweenDrops = DroppableWeapon == null ? 1.5f
            : OnlineMultiplayerController.onlineModeOn ? DroppableWeapon.MinTimeBetweenDrops_Online : DroppableWeapon.MinTimeBetweenDrops;
        if (Time.time < momentOfLastDrop + minTimeBetweenDrops) {
            return;
        }
        if (actorController.AttackLeft.Pressed) {
            LightBombInHand(MeleeCombatScript.AttackSide.LEFT, 0f);
        }
        else if (actorController.AttackRight.Pressed || actorController.Fire.Pressed) {
            LightBombInHand(MeleeCombatScript.AttackSide.RIGHT, 0f);
        }
    }

    private void LightBombInHand(MeleeCombatScript.AttackSide side, float fuseTimeAlreadyBurnt) {
        if (side == MeleeCombatScript.AttackSide.LEFT) {
            riderAnimScript.HoldDroppableWeaponLeft();
        }
        else {
            riderAnimScript.HoldDroppableWeaponRight();
        }
        ShiftPhysicalWeaponToAppropriateHand(side);
        currentCopyOfPhysicalWeaponInHand = CreateExpendableCopyOfPhysicalWeapon();
        PipebombAndC4CountDownAndFuse fuse = currentCopyOfPhysicalWeaponInHand.GetComponent<PipebombAndC4CountDownAndFuse>();
        if (fuse != null) {
            if (fuse.parentWeapon == null) {
                fuse.parentWeapon = DroppableWeapon;
            }
            if (fuseTimeAlreadyBurnt > 0f && fuse.parentWeapon != null) {
                fuse.remainingTimeOnCountdown = Mathf.Max(0.01f, fuse.parentWeapon.FuseTime - fuseTimeAlreadyBurnt);
            }
            fuse.StartMyCountdownAndFuse(false);
        }
        weapon.PhysicalWeapon.SetActive(false);
    }

    /// <summary>
    /// The drop animation reached the moment the rider lets go.
    /// </summary>
    public void DropBombAnimationPlayed() {
        if (!IsACopyOfThePhysicalWeaponInHand) {
            return;
        }
        momentOfLastDrop = Time.time;
        ReleaseCopyOfPhysicalWeaponInHand();
        DecrementRoundsRemaining();
        riderAnimScript.LetGoOfDroppableWeapon();
        if (!IsWeaponEmpty) {
            weapon.PhysicalWeapon.SetActive(true);
        }
    }

    /// <summary>
    /// Another computer's rider lit a bomb: show it lit in his hand, its fuse already burnt by the latency.
    /// </summary>
    public void Online_StartPipebombOnMultiplayerClients(float latency) {
        if (IsACopyOfThePhysicalWeaponInHand) {
            return;
        }
        LightBombInHand(MeleeCombatScript.AttackSide.RIGHT, latency);
    }

    /// <summary>
    /// The rider dropped his bomb on the server: the copy shown in his hand leaves it, without physics of its own.
    /// </summary>
    public void Online_DropPipebombOnMultiplayerClients() {
        Rigidbody body = ReleaseCopyOfPhysicalWeaponInHand();
        if (body != null) {
            body.isKinematic = true;
            onlineDroppedCopy = body.gameObject;
        }
        momentOfLastDrop = Time.time;
        riderAnimScript.LetGoOfDroppableWeapon();
    }

    private GameObject onlineDroppedCopy;

    /// <summary>
    /// The dropped copy follows the given object (the server's bomb) until it explodes.
    /// </summary>
    public void Online_NotifyCurrentCopyOfPhysicalWeaponInHandOfPipebombToFollow(GameObject objectToFollow) {
        if (onlineDroppedCopy != null && objectToFollow != null) {
            onlineDroppedCopy.transform.SetParent(objectToFollow.transform, true);
        }
    }
}
