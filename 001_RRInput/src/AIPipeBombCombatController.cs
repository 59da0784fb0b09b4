using BradaNo.Tools;
using System.Collections;
using UnityEngine;

public class AIPipeBombCombatController : AICombatControllerBase
{
    #region EnumFuseDroppableWeaponState
    public enum EnumFuseDroppableWeaponState
    {
        READY_TO_LIGHT_FUSE,
        FUSE_LIT,
        WAITING_BETWEEN_DROPS
    }
    #endregion
    public EnumFuseDroppableWeaponState currentDroppableWeaponState;
    public DroppableWeapon DroppableWeapon { get; private set; }

    protected GameObject currentCopyOfExpendableObjectInHand;
    private float DroppableSpinTorque = -5.0f;
    private bool pipeInHandReadyToDrop = false;

    void OnDisable()
    {
        if (pipeInHandReadyToDrop)
        {
            riderAnimScript.LetGoOfDroppableWeapon();
            pipeInHandReadyToDrop = false;
        }
        currentDroppableWeaponState = EnumFuseDroppableWeaponState.READY_TO_LIGHT_FUSE;
    }

    public virtual Rigidbody GetCopyOfExpendableWeaponInHand()
    {
        if (currentCopyOfExpendableObjectInHand == null)
        {
            PDLogger.LogWarning(this, "We're trying to release a copy of an expendable weapon from our hand, but there's no copy to release. This may not be an error.");
            return null;
        }
        currentCopyOfExpendableObjectInHand.transform.parent = null;
        currentCopyOfExpendableObjectInHand.GetComponentInChildren<Collider>().enabled = true;
        Rigidbody physicsDriverCopyOfExpendableWeapon = currentCopyOfExpendableObjectInHand.GetComponentInChildren<Rigidbody>();
        if (physicsDriverCopyOfExpendableWeapon)
        {
            physicsDriverCopyOfExpendableWeapon.isKinematic = false;
            physicsDriverCopyOfExpendableWeapon.velocity = bikeRigidbody.velocity;
            physicsDriverCopyOfExpendableWeapon.interpolation = RigidbodyInterpolation.Interpolate;
        }
        return physicsDriverCopyOfExpendableWeapon;
    }

    public bool IsACopyOfThePhysicalWeaponInHand
    {
        get { return currentCopyOfExpendableObjectInHand != null; }
    }

    public override void StartupAIWeapon()
    {
        base.StartupAIWeapon();
        DroppableWeapon = GetComponent<DroppableWeapon>();
        if (DroppableWeapon == null)
        {
            PDLogger.LogWarning(this, "We have a droppable weapon combat script assigned to a weapon that isn't a Droppable Weapon (doesn't have the DroppableWeapon script assigned to it)");
            RRUtility.ErrorPause();
        }
    }

    public void AttemptToDropPipe(RRBike target)
    {
        // we can't fuse the pipe if the Actor is knocked off their bike or dead
        if (associatedActor.currentCapabilityState != RRActor.CapabilityState.NORMAL)
        {
            return;
        }
        // we can't fuse the pipe if there is already a fused pipe
        if (currentDroppableWeaponState != EnumFuseDroppableWeaponState.READY_TO_LIGHT_FUSE)
        {
            return;
        }

        float fuseLength = CalculateFuseLength(target);
        // in case we decided that we shouldn't drop a pipe, exit early here.
        if (fuseLength == 0)
        {
            return;
        }

        currentDroppableWeaponState = EnumFuseDroppableWeaponState.FUSE_LIT;

        if (Random.value > 0.5f)
        {
            riderAnimScript.HoldDroppableWeaponLeft();
            ShiftPhysicalWeaponToAppropriateHand(MeleeCombatScript.AttackSide.LEFT);
        }
        else
        {
            riderAnimScript.HoldDroppableWeaponRight();
            ShiftPhysicalWeaponToAppropriateHand(MeleeCombatScript.AttackSide.RIGHT);
        }

        currentCopyOfExpendableObjectInHand = CreateExpendableCopyOfPhysicalWeapon();
        PipebombAndC4CountDownAndFuse fuse = currentCopyOfExpendableObjectInHand.GetComponent<PipebombAndC4CountDownAndFuse>();
        fuse.remainingTimeOnCountdown = fuseLength;
        fuse.StartMyCountdownAndFuse(showDebugTimer: true);
        pipeInHandReadyToDrop = true;

        StartCoroutine(DropPipe());
    }

    public void DropBombAnimationPlayed()
    {
        ReleaseCopyOfExpendableWeaponInHand();
    }

   
    public Rigidbody ReleaseCopyOfExpendableWeaponInHand()
    {
        currentDroppableWeaponState = EnumFuseDroppableWeaponState.WAITING_BETWEEN_DROPS;
        Rigidbody physicsDriverCopyOfExpendableWeapon = GetCopyOfExpendableWeaponInHand();
        if (physicsDriverCopyOfExpendableWeapon)
        {
            physicsDriverCopyOfExpendableWeapon.AddTorque(bikeRigidbody.transform.right * DroppableSpinTorque, ForceMode.VelocityChange);
        }
        else
        {
            PDLogger.Log("Rigidbody of AI's droppable explosive is null.");
        }
        return physicsDriverCopyOfExpendableWeapon;
    }

    /// <summary>
    /// Called when the lit-fuse pipe is actually at the end of it's countdown-- meaning the particle effect was created
    /// (and NOT when the fuse started to run down)
    /// </summary>
    public void CountdownOver(GameObject copyToDetonate)
    {
        // we don't want any remaining countdown calls after this point
        StopAllCoroutines();

        currentDroppableWeaponState = EnumFuseDroppableWeaponState.WAITING_BETWEEN_DROPS;
        StartCoroutine(WaitAndReActivatePhysicalWeaponObject());
        DroppableExplosiveWeapon droppableExplosiveWeapon = DroppableWeapon as DroppableExplosiveWeapon;
        if (droppableExplosiveWeapon != null)
        {
            GameObject ObjectThatCreatedExplosion = Manager<RRSpawnPool>.Instance.Spawn(droppableExplosiveWeapon.explosionObj, copyToDetonate.transform.position, Quaternion.identity) as GameObject;
            ExplosionScript explosionEffectScriptAttributes = ObjectThatCreatedExplosion.GetComponent<ExplosionScript>();
            explosionEffectScriptAttributes.associatedWeapon = DroppableWeapon;
            explosionEffectScriptAttributes.maxExplosionDamage = droppableExplosiveWeapon.MaxExplosionBaseDamagePts;
            explosionEffectScriptAttributes.Explode();
            Destroy(copyToDetonate);
        }
    }

    /// <summary>
    /// Should this pipe bomb's fuse be extinguished for whatever reason, it should drop what we have, even if the fuse hasn't yet burned out.
    /// </summary>
    public void CurrentMoveCancelled()
    {
        if (currentDroppableWeaponState == EnumFuseDroppableWeaponState.FUSE_LIT)
        {
            ReleaseCopyOfExpendableWeaponInHand();
        }
    }

    #region private methods
    /// <summary>
    /// This creates a copy of the physical weapon that is in the associated riders hands.
    /// Why? Because the physical weapon is a reusable asset and shouldn't be 'burned' up on a pipebomb.
    /// </summary>
    /// <returns>Sends a gameobject that contains the copy of the physical weapon</returns>
    protected GameObject CreateExpendableCopyOfPhysicalWeapon()
    {
        WeaponBase currentWeapon = WeaponSelector.currentWeaponSelected;
        GameObject createdCopy = Object.Instantiate(currentWeapon.PhysicalWeapon, currentWeapon.PhysicalWeapon.transform.position, currentWeapon.PhysicalWeapon.transform.rotation) as GameObject;
        createdCopy.transform.parent = currentWeapon.PhysicalWeapon.transform.parent;
        return createdCopy;
    }

    protected bool StillInRiderHand(GameObject copyOfDroppable)
    {
        if (associatedActor.RiderAttributes.DEBUG_IsOptimized)
        {
            return copyOfDroppable.transform.parent == WeaponSelector.riderAttributes.WeaponAttachR.locationParent || copyOfDroppable.transform.parent == WeaponSelector.riderAttributes.WeaponAttachL.locationParent;
        }
        else
        {
            return copyOfDroppable.transform.parent == WeaponSelector.rightHandWeaponTransform.parent || copyOfDroppable.transform.parent == WeaponSelector.leftHandWeaponTransform.parent;
        }
    }

    /// <summary>
    /// Determines how long to light the fuse for, based on the target's distance and relative speed.
    /// If this AI doesn't want to drop a pipe because they aren't in a position to succeed, then it returns 0.0f.
    /// </summary>
    private float CalculateFuseLength(RRBike target)
    {
        if (!associatedActor)
        {
            return 0;
        }
        // An AI doesn't want to drop a pipe unless they are moving forward at significant speed. Slower speeds risk that the AI could hit the explosion.
        if (associatedActor.Bike.ForwardSpeed < 40f)
        {
            return 0;
        }

        // how fast the target has been going in the forward direction. Assume targetSpeed is at least 20.
        float targetSpeed = target.ForwardSpeed;
        if (targetSpeed < 20)
        {
            targetSpeed = 20;
        }

        // Estimated how long it would take until dropped pipe hits the player in the back.
        float distanceSqrd = (bikeTransform.position - target.bikePosition).sqrMagnitude;
        float fuseLength = Mathf.Sqrt(distanceSqrd / (targetSpeed * targetSpeed));

        // we want a slightly longer fuse, just in case
        fuseLength *= 1.4f;

        // there should also be some variablilty-- just because a target is right behind me, doesn't mean he'll stay right behind me.
        fuseLength += Random.Range(-1.5f, 1.5f);

        if (fuseLength < 1.65f)
        {
            return 1.65f;
        }
        if (fuseLength > 4.0f)
        {
            return 4.0f;
        }
        return fuseLength;
    }

    /// <summary>
    /// Basically frees the pipe from the hand.
    /// </summary>
    private IEnumerator DropPipe()
    {
        yield return new WaitForSeconds(0.05f);
        currentDroppableWeaponState = EnumFuseDroppableWeaponState.WAITING_BETWEEN_DROPS;
        riderAnimScript.LetGoOfDroppableWeapon();
        pipeInHandReadyToDrop = false;
    }

    private IEnumerator WaitAndReActivatePhysicalWeaponObject()
    {
        yield return new WaitForSeconds(associatedActor.actorAISettings.TimeBetweenPipebombAttacks);
        currentDroppableWeaponState = EnumFuseDroppableWeaponState.READY_TO_LIGHT_FUSE;
    }

    protected void ShiftPhysicalWeaponToAppropriateHand(MeleeCombatScript.AttackSide newAttackSide)
    {
        // seems weird using a transform of the gun instead of the gun itself, but if we come to it, we want to instead
        // use the whole transform, which is why it's done like this
        Transform physicalWeaponTransform = WeaponSelector.currentWeaponSelected.PhysicalWeapon.transform;
        if (associatedActor.RiderAttributes.DEBUG_IsOptimized)
        {
            RRRiderAttributes.Location weaponAttach = newAttackSide == MeleeCombatScript.AttackSide.RIGHT ? WeaponSelector.riderAttributes.WeaponAttachR : WeaponSelector.riderAttributes.WeaponAttachL;
            physicalWeaponTransform.parent = weaponAttach.locationParent;
            physicalWeaponTransform.localPosition = weaponAttach.position;
            physicalWeaponTransform.localRotation = weaponAttach.rotation;
        }
        else
        {
            Transform weaponParent = newAttackSide == MeleeCombatScript.AttackSide.RIGHT ? WeaponSelector.rightHandWeaponTransform : WeaponSelector.leftHandWeaponTransform;
            physicalWeaponTransform.parent = weaponParent.parent;
            physicalWeaponTransform.rotation = weaponParent.rotation;
            physicalWeaponTransform.position = weaponParent.position;
        }
    }
    #endregion
}
