/*
 * Keeps a physics ragdoll inert next to a rider until a crash. On a crash it snaps the ragdoll
 * into the rider's pose, gives it the bike's velocity and lets physics drive it, while the rider's
 * own meshes are rebound to its bones. RRInitialize must run first: it caches the starting state
 * of every child transform and makes all rigidbodies kinematic with their colliders off.
 * ToggleRagdoll(true) restores that cache, copies the rider pose and enables physics;
 * ToggleRagdoll(false) reverses this and hands the mesh back to the animator. While in ragdoll
 * mode, the Animate methods set flags that FixedUpdate reads to add decaying spin torque and drive
 * the limb goals.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BradaNo.Tools;

/// <summary>
/// This has everything to do with ragdolls on our rider.
/// </summary>
public partial class RagdollController : MonoBehaviour
{
    /// <summary>
    /// When set, the six limb goals are initialized in RRInitialize and stepped each physics tick;
    /// otherwise the animation step only logs a warning.
    /// </summary>
    [SerializeField]
    private bool DEBUG_OptimizeAnimGoals;
    /// <summary>
    /// Gates both branches of ToggleRagdoll and decides whether RRInitialize builds the transform
    /// cache.
    /// </summary>
    public bool DEBUG_IsOptimized;

    /// <summary>
    /// Ragdoll skeleton that the rider's bones are copied onto, bone for bone, against the rider's
    /// own RagdollBones.
    /// </summary>
    public RagdollBones bones;
    /// <summary>
    /// Its bone array is handed to every rider SkinnedMeshRenderer on ragdoll entry, so the rider
    /// mesh follows this ragdoll's skeleton.
    /// </summary>
    public SkinnedMeshRenderer skinnedMeshRenderer;

    /// <summary>
    /// None applies no spin torque; Forward and Backward choose the torque sign and the direction
    /// of the head push.
    /// </summary>
    public enum SpinDirection {None, Forward, Backward }

    [Tooltip("All the parts of our ragdoll that have rigidbodies need to be dragged and dropped in here so they can be made kinematic when we're not in ragdoll mode, and have their colliders disabled.")]
    public Rigidbody[] allRagDollRigidbodies;
    [Tooltip("The head rigidbody of our ragdoll. When our rider is knocked backward off his bike, we'll want to give this a push. Same for when he's knocked forward.")]
    public Rigidbody ragdollHead;
    [Tooltip("The root of our ragdoll. We'll apply torque to make it spin")]
    public Rigidbody ragdollRootBone;

    [Tooltip("Our ragdoll will 'animate' when it's in the air, with its right knee trying to touch this ball")]
    public Transform RagdollAnimateKneeRGoal;
    [Tooltip("Our ragdoll will 'animate' when it's in the air, with its right knee trying to touch the right knee ball.")]
    public Transform RagdollKneeRAnimObj;

    [Tooltip("Our ragdoll will 'animate' when it's in the air, with its left knee trying to touch this ball")]
    public Transform RagdollAnimateKneeLGoal;
    [Tooltip("Our ragdoll will 'animate' when it's in the air, with its left knee trying to touch the left knee ball.")]
    public Transform RagdollKneeLAnimObj;

    [Tooltip("Our ragdoll will 'animate' when it's in the air, with its left hand trying to touch this ball")]
    public Transform RagdollAnimateHandLGoal;
    [Tooltip("Our ragdoll will 'animate' when it's in the air, with its left hand trying to touch the left hand ball.")]
    public Transform RagdollHandLAnimObj;

    [Tooltip("Our ragdoll will 'animate' when it's in the air, with its right hand trying to touch this ball")]
    public Transform RagdollAnimateHandRGoal;
    [Tooltip("Our ragdoll will 'animate' when it's in the air, with its right hand trying to touch the right hand ball.")]
    public Transform RagdollHandRAnimObj;

    [Tooltip("Our ragdoll will 'animate' when it's in the air, with its right foot trying to touch this ball")]
    public Transform RagdollAnimateFootRGoal;
    [Tooltip("Our ragdoll will 'animate' when it's in the air, with its right foot trying to touch the right foot ball.")]
    public Transform RagdollFootRAnimObj;

    [Tooltip("Our ragdoll will 'animate' when it's in the air, with its left foot trying to touch this ball")]
    public Transform RagdollAnimateFootLGoal;
    [Tooltip("Our ragdoll will 'animate' when it's in the air, with its  left foot trying to touch the left foot ball.")]
    public Transform RagdollFootLAnimObj;

  
    /// <summary>
    /// True between ToggleRagdoll(true) and ToggleRagdoll(false); FixedUpdate animates only while
    /// this flag and animateRagdoll are both set.
    /// </summary>
    private bool inRagdollMode;
    private SpinDirection currentRagdollSpinDirection = SpinDirection.None;
    /// <summary>
    /// Torque added each physics step. It drops by RagdollSpinTorqueSlowdownSpeed every step and
    /// stops at zero.
    /// </summary>
    private float currentRagdollSpinTorqueMagnitude;
    /// <summary>
    /// Root speed, in units per second, below which a settle-mode animation switches itself off.
    /// </summary>
    private float MinRagdollVelocityToAnimate = 7f;
    /// <summary>
    /// True after AnimateRagdollUntilSettled and false after AnimateUntilToldToStop, whichever was
    /// called last.
    /// </summary>
    private bool stopAnimatingRagdollWhenVelocityLow;
    private const float RagdollAnimationForce = 10f;
    /// <summary>
    /// A Forward spin starts here and loses 20 per step, so it lasts 150 fixed steps, which is 3
    /// seconds at Unity's default 0.02 s step.
    /// </summary>
    private const float RagdollInitSpinTorqueMagnitude = 3000f;
    private const float RagdollSpinTorqueSlowdownSpeed = 20f;
    /// <summary>
    /// Velocity added to the head when a spin starts; it is applied as VelocityChange, so mass
    /// plays no part.
    /// </summary>
    private float HeadJoltForce = 55f;

    /// <summary>
    /// Starting state of every child transform. It is filled once in GetComponentsInChildren order
    /// and reapplied by index on ragdoll entry, so the hierarchy must not gain, lose or reorder
    /// children in between.
    /// </summary>
    private List<TransformCache> initialTransforms = new List<TransformCache>(20);

    /// <summary>
    /// Set by the Animate methods; cleared by StopAnimatingRagdoll, the low-speed check, teardown,
    /// deactivation and ragdoll exit.
    /// </summary>
    private bool animateRagdoll = false;

    [System.NonSerialized]
    public RRActor associatedActor;

    public bool IsRRInitialized { get; private set; }
    /// <summary>
    /// A second call returns true at once. The cache is built only while it is empty, so it
    /// survives RRTeardown and is reused on the next initialize.
    /// </summary>
    public bool RRInitialize() {
        if (IsRRInitialized) { return true; }
        DEBUG_DoOptimizeAnimGoals();
        if (DEBUG_IsOptimized && initialTransforms.Count == 0) {
            // Passing true includes inactive children, the same as the call in ToggleRagdoll, so
            // the indices of the two arrays line up.
            Transform[] t = GetComponentsInChildren<Transform>(true);
            for (int i = 0; i < t.Length; i++) {
                if (t[i] != null) {
                    initialTransforms.Add(new TransformCache(t[i], true));
                }
            }
        } else if (!DEBUG_IsOptimized) {
            Debug.LogWarning("RAGDOLL ISN'T OPTIMIZED FOR SOME REASON! Object: " + gameObject.name, gameObject);
        }
        // Leaves the ragdoll inert, with no simulation or collisions until ToggleRagdoll enables
        // them.
        ToggleKinematic(true);
        ToggleColliders(false);
        IsRRInitialized = true;
        return true;
    }

    /// <summary>
    /// Clears only the flags; rigidbody, collider and cache state are left as they are.
    /// </summary>
    public bool RRTeardown() {
        if (!IsRRInitialized) { return true; }
        animateRagdoll = false;
        IsRRInitialized = false;
        return true;
    }

    /// <summary>
    /// StopAllCoroutines also cancels a pending delayed collider activation and any weapon drops
    /// still running, because both are started on this component.
    /// </summary>
    public void RRDeactuateRagdollController() {
        animateRagdoll = false;
        StopAllCoroutines();

    }

    void FixedUpdate()
    {
        if (inRagdollMode && animateRagdoll)
        {
            UpdateRagdollAnimation();
        }
    }

    /// <summary>
    /// Editor callback that re-pairs each limb's animated object with its goal whenever inspector
    /// values change.
    /// </summary>
    void OnValidate() {
        KneeL.OnValidate(RagdollKneeLAnimObj, RagdollAnimateKneeLGoal);
        KneeR.OnValidate(RagdollKneeRAnimObj, RagdollAnimateKneeRGoal);
        HandL.OnValidate(RagdollHandLAnimObj, RagdollAnimateHandLGoal);
        HandR.OnValidate(RagdollHandRAnimObj, RagdollAnimateHandRGoal);
        FootL.OnValidate(RagdollFootLAnimObj, RagdollAnimateFootLGoal);
        FootR.OnValidate(RagdollFootRAnimObj, RagdollAnimateFootRGoal);
    }

    void OnDrawGizmos() {
        // ragdollRootBone must be assigned, because its position is read on every gizmo pass.
        Gizmos.DrawIcon(ragdollRootBone.position, "ragdoll.png", true);
        KneeL.OnDrawGizmos();
        KneeR.OnDrawGizmos();
        HandL.OnDrawGizmos();
        HandR.OnDrawGizmos();
        FootL.OnDrawGizmos();
        FootR.OnDrawGizmos();
    }
    /// <summary>
    /// timeToWaitBeforeActivatingColliders delays only collider activation; physics starts at once.
    /// The missing-bike error does not stop the call. When DEBUG_IsOptimized is false, neither
    /// branch runs.
    /// </summary>
    public void ToggleRagdoll(bool enableRagdoll, float timeToWaitBeforeActivatingColliders = 0f)
    {
  
        if (associatedActor.Bike.rrBikeAttributes == null)
        {
            PDLogger.LogError(this, "Our rider has no motorcycle associated with him.");
        }

        WeaponSelector weaponSelector = associatedActor.UnchangingElements.myWeaponSelectScript;

        if (DEBUG_IsOptimized) {
            if (enableRagdoll)
            {
                inRagdollMode = true;
                Transform[] t = GetComponentsInChildren<Transform>(true);
                // Resets every child to its cached starting state before posing, so the pose left
                // by an earlier crash does not carry over.
                for (int i = 0; i < initialTransforms.Count; i++) {
                    initialTransforms[i].Apply(t[i], false);
                }
                // Moves the ragdoll root onto the rider root, so the bone copies below start from
                // the same frame.
                transform.position = associatedActor.RiderAttributes.transform.position;
                transform.rotation = associatedActor.RiderAttributes.transform.rotation;

                RagdollBones riderBones = associatedActor.RiderAttributes.bones;

                // Each bone is carried over as an offset from its parent and rebuilt under the
                // ragdoll parent. Positions are copied as they are, not scaled.
                CopyBoneTransform(riderBones.parent, riderBones.hips, bones.parent, bones.hips);
                CopyBoneTransform(riderBones.parent, riderBones.spine1, bones.parent, bones.spine1);
                CopyBoneTransform(riderBones.parent, riderBones.head, bones.parent, bones.head);
                CopyBoneTransform(riderBones.parent, riderBones.leftArm, bones.parent, bones.leftArm);
                CopyBoneTransform(riderBones.parent, riderBones.leftForeArm, bones.parent, bones.leftForeArm);
                CopyBoneTransform(riderBones.parent, riderBones.rightArm, bones.parent, bones.rightArm);
                CopyBoneTransform(riderBones.parent, riderBones.rightForeArm, bones.parent, bones.rightForeArm);
                CopyBoneTransform(riderBones.parent, riderBones.leftUpLeg, bones.parent, bones.leftUpLeg);
                CopyBoneTransform(riderBones.parent, riderBones.leftLeg, bones.parent, bones.leftLeg);
                CopyBoneTransform(riderBones.parent, riderBones.rightUpLeg, bones.parent, bones.rightUpLeg);
                CopyBoneTransform(riderBones.parent, riderBones.rightLeg, bones.parent, bones.rightLeg);
                

                // Simulation is turned on only after every bone is placed, so the bodies start
                // from the copied pose.
                ToggleKinematic(false);

                if (associatedActor.helmet != null)
                {
                    // The helmet is reparented to the ragdoll head so it tumbles with the body.
                    associatedActor.helmet.gameObject.transform.SetParent(bones.head);
                }
                // Each non-empty inventory slot is dropped with zero delay; these coroutines run
                // on this component.
                for (int i = 0; i < associatedActor.UnchangingElements.myWeaponSelectScript.allWeaponsInInventory.Length; i++)
                {
                    if (associatedActor.UnchangingElements.myWeaponSelectScript.allWeaponsInInventory[i] != null)
                    {
                        StartCoroutine(weaponSelector.DropPhysicalWeaponObjectFromRidersBody(associatedActor.UnchangingElements.myWeaponSelectScript.allWeaponsInInventory[i], 0));
                    }
                }

                // Every body takes the crashed bike's linear velocity with no spin, so the rider
                // keeps travelling with the bike; spin comes later from
                // AnimateRagdollUntilSettled.
                Vector3 crashedBikeVelocity = associatedActor.Bike.crashedBikePhysicsModel.velocity;
                for (int i = 0; i < allRagDollRigidbodies.Length; i++)
                {
                    allRagDollRigidbodies[i].velocity = crashedBikeVelocity;
                    allRagDollRigidbodies[i].angularVelocity = Vector3.zero;
                }
              
               
                // A positive delay keeps the colliders off for a while: 0.2 turns them on after
                // 0.2 s. Zero or a negative value enables them right away.
                if (timeToWaitBeforeActivatingColliders > 0)
                {
                    StartCoroutine(WaitThenActivateColliders(timeToWaitBeforeActivatingColliders));
                }
                else
                {
                    ToggleColliders(true);
                }
                // The rider animator is off while the ragdoll drives the visible mesh; the exit
                // branch turns it back on.
                associatedActor.RiderAnim.Animator.enabled = false;

                SkinnedMeshRenderer[] allRiderMeshRenderers = associatedActor.RiderAttributes.GetComponentsInChildren<SkinnedMeshRenderer>();
                for (int i = 0; i < allRiderMeshRenderers.Length; i++)
                {
                    // Rebinding makes the rider's own meshes deform with this ragdoll.
                    // updateWhenOffscreen keeps them skinned even when they are off screen.
                    allRiderMeshRenderers[i].bones = skinnedMeshRenderer.bones;
                    allRiderMeshRenderers[i].updateWhenOffscreen = true;
                }
            }
            else
            {
                inRagdollMode = false;
                animateRagdoll = false;
                ToggleKinematic(true);
                ToggleColliders(false);
                // Parks the inert ragdoll at a height of -500 until the next crash.
                transform.SetGlobalY(-500f);

                SkinnedMeshRenderer[] allRiderMeshRenderers = associatedActor.RiderAttributes.GetComponentsInChildren<SkinnedMeshRenderer>();
                for (int i = 0; i < allRiderMeshRenderers.Length; i++)
                {
                    allRiderMeshRenderers[i].bones = null;
                    // Players keep offscreen updates on; every other actor has them switched back
                    // off.
                    if (!associatedActor.IsPlayer)
                    {
                        allRiderMeshRenderers[i].updateWhenOffscreen = false;
                    }
                }

                associatedActor.RiderAnim.Animator.enabled = true;

                // Returns the weapon to the rider's right hand as a kinematic object, undoing the
                // drop done on entry.
                weaponSelector.MakePhysicalWeaponKinematicAndPutInRightHand();
            }
        }
    }

    /// <summary>
    /// Backward starts at 7500 against 3000 for Forward, so it spins for 375 steps instead of 150.
    /// The head push adds 55 units per second along or against this object's forward axis.
    /// </summary>
    public void AnimateRagdollUntilSettled(SpinDirection ragdollSpin)
    {
        animateRagdoll = true;
        stopAnimatingRagdollWhenVelocityLow = true;
        currentRagdollSpinDirection = ragdollSpin;
        if (ragdollSpin == SpinDirection.Forward)
        {
            currentRagdollSpinTorqueMagnitude = RagdollInitSpinTorqueMagnitude;
            ragdollHead.AddForce(transform.forward * HeadJoltForce, ForceMode.VelocityChange);
        }
        else if (ragdollSpin == SpinDirection.Backward)
        {
            currentRagdollSpinTorqueMagnitude = 7500f;
            ragdollHead.AddForce(-transform.forward * HeadJoltForce, ForceMode.VelocityChange);
        }
        else
        {
            // With no spin, the torque is zeroed, but the low-speed check and the limb animation
            // still run.
            currentRagdollSpinTorqueMagnitude = 0f;
        }
    }

    /// <summary>
    /// The torque magnitude is left as it was, so any spin continues only from what remains of an
    /// earlier settle call.
    /// </summary>
    public void AnimateUntilToldToStop(SpinDirection ragdollSpin)
    {
        animateRagdoll = true;
        currentRagdollSpinDirection = ragdollSpin;
        stopAnimatingRagdollWhenVelocityLow = false;
    }

    public void StopAnimatingRagdoll()
    {
        animateRagdoll = false;
    }

    

    /// <summary>
    /// Pushes the root straight away from the attacker, adding killShotForce directly as velocity.
    /// If the attacker is exactly at the root, the direction is zero and nothing moves.
    /// </summary>
    public void ApplyGettingShotForceToBody(Vector3 positionOfOurAttacker, float killShotForce)
    {
        Vector3 vectorFromPositionOfTheAttackerToOurRagdoll = (ragdollRootBone.transform.position - positionOfOurAttacker).normalized;
        ragdollRootBone.AddForce(vectorFromPositionOfTheAttackerToOurRagdoll * killShotForce, ForceMode.VelocityChange);
    }

    IEnumerator WaitThenActivateColliders(float timeBeforeActivating)
    {
        
        yield return new WaitForSeconds(timeBeforeActivating);
        ToggleColliders(true);
    }

    /// <summary>
    /// Interpolation is on only while the bodies are simulated, which smooths the rendered motion
    /// between physics steps.
    /// </summary>
    void ToggleKinematic(bool enableKinematic)
    {
        RigidbodyInterpolation interpolation = enableKinematic ? RigidbodyInterpolation.None : RigidbodyInterpolation.Interpolate;
        for (int i = 0; i < allRagDollRigidbodies.Length; i++)
        {
            allRagDollRigidbodies[i].isKinematic = enableKinematic;
            allRagDollRigidbodies[i].interpolation = interpolation;
        }
    }

    /// <summary>
    /// Skips null entries and rigidbodies that have no collider on the same object.
    /// </summary>
    void ToggleColliders(bool enableColliders) {
        for (int i = 0; i < allRagDollRigidbodies.Length; i++) {
            if (allRagDollRigidbodies[i] != null) {
                Collider col = allRagDollRigidbodies[i].GetComponent<Collider>();
                if (col != null) {
                    col.enabled = enableColliders;
                }
            }
        }
    }

    /// <summary>
    /// Turns the source bone into a position and Euler rotation relative to its parent, then
    /// rebuilds world values under the destination parent.
    /// </summary>
    static void CopyBoneTransform(Transform srcParent, Transform src, Transform dstParent, Transform dst)
    {
        Vector3 pos = srcParent.InverseTransformPoint(src.position);
        Vector3 rotEuler = srcParent.InverseTransformDirection(src.rotation.eulerAngles);

        dst.position = dstParent.TransformPoint(pos);
        dst.rotation = Quaternion.Euler(dstParent.TransformDirection(rotEuler));
    }

    private void UpdateRagdollAnimation()
    {
        // Decay happens before the torque is used: a Forward spin at 3000 applies 2980 on its
        // first step.
        currentRagdollSpinTorqueMagnitude = Mathf.Max(0f, currentRagdollSpinTorqueMagnitude - RagdollSpinTorqueSlowdownSpeed);
        // Horizontal axis at right angles to the root's travel. At zero speed the normalized
        // vector is zero, and so is the torque. Forward uses the negative axis and Backward the
        // positive.
        Vector3 torqueVector = Vector3.Cross(ragdollRootBone.velocity.normalized, Vector3.up);

        if (currentRagdollSpinTorqueMagnitude > 0f)
        {
            if (currentRagdollSpinDirection == SpinDirection.Forward)
            {
                ragdollRootBone.AddTorque(torqueVector * -currentRagdollSpinTorqueMagnitude, ForceMode.VelocityChange);
            }
            else if (currentRagdollSpinDirection == SpinDirection.Backward)
            {
                ragdollRootBone.AddTorque(torqueVector * currentRagdollSpinTorqueMagnitude, ForceMode.VelocityChange);
            }
        }

        // The check runs after this step's torque is applied, and low speed ends the animation
        // even if some spin magnitude is left.
        if (stopAnimatingRagdollWhenVelocityLow)
        {
            float currentRootVelocity = ragdollRootBone.velocity.magnitude;
            if (currentRootVelocity < MinRagdollVelocityToAnimate)
            {
                animateRagdoll = false;
            }
        }

        // Each limb is stepped toward its goal once per physics tick while animation is on.
        if (DEBUG_OptimizeAnimGoals) {
            KneeL.UpdatePhysicsAnimation();
            KneeR.UpdatePhysicsAnimation();
            HandL.UpdatePhysicsAnimation();
            HandR.UpdatePhysicsAnimation();
            FootL.UpdatePhysicsAnimation();
            FootR.UpdatePhysicsAnimation();
        } else {
            Debug.LogWarning("For some reason our ragdoll is set to use the old system!!!!!!!!!!!", gameObject);
        }
    }

    /// <summary>
    /// Called from RRInitialize before the transform cache is built.
    /// </summary>
    private void DEBUG_DoOptimizeAnimGoals() {
        if (DEBUG_OptimizeAnimGoals) {
            KneeL.Initialize();
            KneeR.Initialize();
            HandL.Initialize();
            HandR.Initialize();
            FootL.Initialize();
            FootR.Initialize();
        }
    }
}
