/*
 * Runs a thrown melee weapon through a five-state cycle, advanced once per frame from Update:
 * melee, aiming, throw animation, flying away, and coming back. Grab toggles aiming, and an attack
 * press picks a throw animation from the camera-to-bike yaw and fixes goal points ahead of the
 * camera. ReleaseWeaponFromHandForThrow then detaches the object, enables both flight colliders
 * and sets the first flight direction, toward an auto-aim target or toward those goal points. The
 * object is moved by writing its transform each frame and carries the bike velocity captured at
 * release. A hit reported through ShieldHitSomethingWithHealth or ShieldHitEnvironmentalObject, or
 * a 2-second timeout, calls SummonBackThrowableWeapon; a per-frame velocity toward a point on the
 * rider then brings the weapon back, and PutWeaponBackOnPlayer closes the cycle.
 */
using BradaNo.Tools;
using UnityEngine;

public partial class ThrowableMeleeWeapon : SwingableMeleeWeapon
{
    /// <summary>
    /// Set kinematic at mission start and again on catch. At release it is unparented and has
    /// gravity turned off, but the flight path comes from writing
    /// throwableWeaponObjectTransform.position, not from forces.
    /// </summary>
    [Tooltip("Assign the rigidbody on the actual weapon gameobject (refer to the ThorHammer weapon for an example)")]
    public Rigidbody weaponObjectRigidbody;

    /// <summary>
    /// Moved directly every frame in flight. Its position is where the throw vectors start and what
    /// the return velocity is measured from.
    /// </summary>
    [Tooltip("The transform of the actual physical thrown weapon object.")]
    public Transform throwableWeaponObjectTransform;

    /// <summary>
    /// Both flight colliders are disabled at setup, at mission start and on catch, and are enabled
    /// only at release. Setup also makes each of them ignore every non-null collider in the actor's
    /// self-collider list.
    /// </summary>
    [Tooltip(
        "A collider needs to be put on the actual weapon object(make sure the actual weapon object is on the default layer),  and assigned to this (refer to the ThorHammer weapon for an example). Disable this collider on the prefab.")]
    public Collider colliderForWhenFlyingThroughAir_interactingWithEnviron;

    [Tooltip(
        "A collider must be created as a child of the actual weapon object, and put on the MeleeWeaponColliders layer. This is the collider that will actually deal HP damage to enemies when it enters their triggerbox. Disable this collider on the prefab (refer to the ThorHammer weapon for an example)")]
    public Collider colliderForWhenFlyingThroughAir_dealingDamage;


    public AudioSource impactAudioSource;

    /// <summary>
    /// Read and written each frame by UpdateThrowableWeaponState; the enum below lists the cycle
    /// order.
    /// </summary>
    public ThrowableWeaponState currentThrowableWeaponState;


    public ThrowableWeaponType throwableWeaponType;

    [SerializeField]
    [Tooltip(
        "The crosshair GUI texture that displays in the center of the screen when the player is just aiming normally (not hitting a target, etc)")]
    protected Sprite GUICrosshairStandard;

    /// <summary>
    /// Seconds of return time still left at which the catch sound and the reach-up animation fire,
    /// once per return.
    /// </summary>
    public float timeBeforeWeaponReturnsToPlayerToCallGrabAnimation;

    /// <summary>
    /// These three are offsets along the rider root bone's up, forward and right axes that define
    /// the catch point. For example, up 1 and forward 0.5 put it 1 unit above and 0.5 ahead of the
    /// root bone.
    /// </summary>
    public float forwardMultiplier;
    public float upMultiplier;
    public float rightMultiplier = 0f;

    public PlayerThrowableMeleeWeaponCombatController playerThrowableCombatController;

    [HideInInspector]
    public float damageToDealOnSuperDeflect = 100f;

    [HideInInspector]
    public float damageToDealOnRegularDeflect = 40f;

    [HideInInspector]
    public float damageToDealWhenFlyingThroughAir = 80f;

    public AudioSource throwSoundEffect;
    public AudioSource catchSoundEffect;
    public AudioSource hitEnemySoundEffect;
    public AudioSource flyingThroughAirSoundEffect;

    /// <summary>
    /// Cached in SetupThrowableWeapon and returned by GetGeneralCombatController, so it is null
    /// before Start has run.
    /// </summary>
    protected GeneralCombatController generalCombatController;

    /// <summary>
    /// Units per second along currentShieldMovementDirection, added on top of the captured bike
    /// velocity. It is also the relative-speed threshold in the return check.
    /// </summary>
    private const float weaponFlySpeed = 70f;
    /// <summary>
    /// Return timing: remaining time is the journey budget minus the time since the summon. The
    /// budget starts at 0.5 s and can be cut by 0.2 s per frame.
    /// </summary>
    private float momentWeaponStartedComingBackToPlayer;
    private float timeForCurrentWeaponJourneyBackToPlayer;
    private const float maxTimeWeaponCanTakeToGetBackToPlayerWhenSummoned = 0.5f;
    private float timePlayerThrewWeapon;
    /// <summary>
    /// Measured from timePlayerThrewWeapon; once exceeded while flying away, the weapon is summoned
    /// back.
    /// </summary>
    private const float timeToAutoSummonWeaponBackAfterPlayerThrowsIt = 2f;
    /// <summary>
    /// Keeps the catch sound and reach-up animation to one play per return;
    /// SummonBackThrowableWeapon clears it.
    /// </summary>
    private bool alreadyTriggeredTheReachUpToGrabWeaponFromAirAnimation;
    private float momentStateWasSetToThrowingAnimation;
    public ParticleSystem captainAmericaDeflectSparks;
    public Transform captainAmericaRotationTransform;
    private float DEBUG_momentPressedThrowButton;
    /// <summary>
    /// Null means no auto-aim, and the flight curves through the two goal points instead.
    /// </summary>
    private Transform currentAutoAimTarget;
    /// <summary>
    /// Grows by 5 per second once the first stage ends. Vector3.Lerp clamps t at 1, so the turn
    /// toward the final goal finishes about 0.2 s after that point.
    /// </summary>
    private float currentVectorToVectorLerpProgress;
    private const float InitToFinalThrowVectorLerpAcceleration = 5f;
    /// <summary>
    /// The first flight stage lasts until distanceOurSheildHasTraveledSoFar reaches this value. At
    /// 70 units per second, a 20-unit first goal is passed in about 0.29 s of own travel.
    /// </summary>
    private float distanceToInitThrowGoalPoint;
    private float distanceOurSheildHasTraveledSoFar;
    /// <summary>
    /// Fraction-per-second factor for easing the rotation toward goalRotationWhenInTheAir while
    /// flying away.
    /// </summary>
    private const float ShieldLayFlatRotationLerpSpeed = 10f;
    /// <summary>
    /// Magnitude of the force pushed along the movement direction at the impact point of any hit
    /// collider that has a Rigidbody.
    /// </summary>
    private float KillShotForce = 20f;
    private const float CritAttkPtsEarnedForHittingSomethingWithShield = 1f;


    /// <summary>
    /// Normal order is MELEE, AIMING, DOING_THROW_ANIMATION, FLYING_THROUGH_AIR_AWAYFROM_PLAYER,
    /// COMING_BACK_TO_PLAYER, then MELEE again. Both AIMING and DOING_THROW_ANIMATION can also fall
    /// straight back to MELEE.
    /// </summary>
    public enum ThrowableWeaponState
    {
        MELEE,
        AIMING,
        DOING_THROW_ANIMATION,
        FLYING_THROUGH_AIR_AWAYFROM_PLAYER,
        COMING_BACK_TO_PLAYER,
    }

    /// <summary>
    /// At release only LIGHTSABER gets custom handling, a spin; the other two types change nothing.
    /// </summary>
    public enum ThrowableWeaponType
    {
        THOR_HAMMER,
        LIGHTSABER,
        CAPTAIN_AMERICA_SHIELD,
    }

    /// <summary>
    /// True in both airborne states; GoBackToMeleeState uses it to refuse a reset while the weapon
    /// is out of the hand.
    /// </summary>
    public bool IsFlyingThroughAir()
    {
        return currentThrowableWeaponState == ThrowableWeaponState.COMING_BACK_TO_PLAYER ||
               currentThrowableWeaponState ==
               ThrowableWeaponState.FLYING_THROUGH_AIR_AWAYFROM_PLAYER;
    }

    /// <summary>
    /// SetupThrowableWeapon runs after base.Start and reads associatedActor and
    /// PhysicalWeaponDroppedOnGroundCollider.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        SetupThrowableWeapon();
    }

    private void Update()
    {
        UpdateThrowableWeaponState();
    }

    /// <summary>
    /// Each missing reference logs a warning and calls RRUtility.ErrorPause, and the method then
    /// carries on with the remaining steps.
    /// </summary>
    private void SetupThrowableWeapon()
    {
        if (colliderForWhenFlyingThroughAir_interactingWithEnviron == null)
        {
            Debug.LogWarning("Must assign the normal collider for the flying weapon!");
            RRUtility.ErrorPause();
        }

        if (colliderForWhenFlyingThroughAir_dealingDamage == null)
        {
            Debug.LogWarning("Must assign the melee collider for the flying weapon!");
            RRUtility.ErrorPause();
        }

        if (weaponObjectRigidbody == null)
        {
            Debug.LogWarning("Must assign the flying weapon rigidbody!");
            RRUtility.ErrorPause();
        }

        generalCombatController = associatedActor.UnchangingElements.myGeneralCombatScript;

        PhysicalWeaponDroppedOnGroundCollider.enabled = false;
        colliderForWhenFlyingThroughAir_interactingWithEnviron.enabled = false;
        colliderForWhenFlyingThroughAir_dealingDamage.enabled = false;


        // Ignoring collisions between the flight colliders and the thrower's own colliders keeps
        // the weapon from hitting its thrower; null entries are skipped.
        foreach (var col in associatedActor.UnchangingElements.myMeleeCombatScript.dontHurtSelfScript.selfColliders)
        {
            if (col == null)
            {
                continue;
            }

            Physics.IgnoreCollision(colliderForWhenFlyingThroughAir_interactingWithEnviron, col, true);
            Physics.IgnoreCollision(colliderForWhenFlyingThroughAir_dealingDamage, col, true);
        }
    }

    /// <summary>
    /// Does nothing unless this weapon is the one currently selected. Otherwise it stops
    /// coroutines, returns to MELEE with both flight colliders off, makes the rigidbody kinematic
    /// without interpolation and moves the weapon to the right hand.
    /// </summary>
    public void SetupForMissionStart()
    {
        if (associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected != this)
        {
            return;
        }

        StopAllCoroutines();

        currentThrowableWeaponState = ThrowableWeaponState.MELEE;
        CurrentlyInProcessOfThrowingWeapon = false;

        colliderForWhenFlyingThroughAir_interactingWithEnviron.enabled = false;
        colliderForWhenFlyingThroughAir_dealingDamage.enabled = false;

        weaponObjectRigidbody.isKinematic = true;
        weaponObjectRigidbody.interpolation = RigidbodyInterpolation.None;

        associatedActor.UnchangingElements.myMeleeCombatScript.CallShiftWeaponToAppropriateHand(
            MeleeCombatScript.AttackSide.RIGHT);
    }

    /// <summary>
    /// The whole cycle pauses while the rider is knocked off the bike, even mid-flight. The timers
    /// use Time.time, though, so the paused time still counts: after 3 s off the bike, a weapon
    /// flying away is summoned at once, and a returning one is caught on the next frame.
    /// </summary>
    private void UpdateThrowableWeaponState()
    {
        if (associatedActor.Bike.IsKnockedOffBike)
        {
            return;
        }

        switch (currentThrowableWeaponState)
        {
            case ThrowableWeaponState.MELEE:
                // Only the selected weapon reacts to Grab here.
                if (associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected != this)
                {
                    return;
                }

                if (associatedActor.Bike.IsKnockedOffBike)
                {
                    return;
                }

                // Entering aiming picks the hold-up animation for the current hand, switches the
                // camera, cancels any swing, shows the standard crosshair and turns off the attack
                // and deflect colliders.
                if (associatedActor.ActorController.Grab.Pressed)
                {
                    currentThrowableWeaponState = ThrowableWeaponState.AIMING;
                    CurrentlyInProcessOfThrowingWeapon = true;

                    if (WeaponIsInRightHand())
                    {
                        associatedActor.RiderAnim.HoldUpThrowableWeaponInRightHand();
                    }
                    else
                    {
                        associatedActor.RiderAnim.HoldUpThrowableWeaponInLeftHand();
                    }

                    // Currently the only thrown weapon system is Captain America's sheild
                    associatedActor.UnchangingElements.myWeaponSelectScript.SetThrowingWeaponCameraState();

                    associatedActor.UnchangingElements.myMeleeCombatScript
                        .CancelCurrentSwingingMeleeWeaponAttack();

                    associatedActor.AssociatedPlayer.rrHUD.ChangeExistingWeaponCrosshair(GUICrosshairStandard);
                    associatedActor.AssociatedPlayer.rrHUD.ToggleWeaponCrosshairManually(true);

                    DisableAttackAndDeflectWeaponColliders();
                }

                break;
            case ThrowableWeaponState.AIMING:
                // AIMING STATE: aim the weapon back and forth with the mouse
                float aimX;
                float aimY;

                // The signed yaw is measured from the bike heading to the camera pivot yaw minus
                // the trailer yaw, and lies within (-180, 180].
                Vector3 cameraPivotAngle = associatedActor.UnchangingElements.myCameraPivot.transform.rotation
                    .eulerAngles;
                Vector3 bikeAngle = associatedActor.Bike.transform.rotation.eulerAngles;
                PlayerCameraPivot cameraPivot = associatedActor.AssociatedPlayer.cameraPivot;
                float deltaAngle = Mathf.DeltaAngle(bikeAngle.y,
                    cameraPivotAngle.y - cameraPivot.DEBUGtrailerYaw);


                float yawDelta;
                // yawDelta is 1 when the aim points along the bike, 0 at 90 degrees and -1
                // straight behind; for example, 45 gives 0.5 and 135 gives -0.5.
                if (Mathf.Abs(deltaAngle) < 90f)
                {
                    yawDelta = 1f - Mathf.Abs(deltaAngle) / 90f;
                }
                else
                {
                    yawDelta = (Mathf.Abs(deltaAngle) - 90f) / 90f * -1f;
                }


                // In both branches this equals yawDelta, so a delta of 135 degrees also gives aimX
                // = -0.5.
                aimX = 90f - Mathf.Abs(deltaAngle);
                aimX /= 90f;

                // aimY is 0 when aiming straight ahead or behind and reaches magnitude 1 at 90
                // degrees. It is positive for a negative delta, so -45 gives 0.5 and 45 gives
                // -0.5; Mathf.Sign(0) is 1, so zero takes the else branch.
                if (Mathf.Sign(deltaAngle) == -1)
                {
                    aimY = 1f - Mathf.Abs(yawDelta);
                }
                else
                {
                    aimY = -1f * (1f - Mathf.Abs(yawDelta));
                }


                // Set aiming shader floats based off of where the normal trailer aim is.
                associatedActor.RiderAnim.Animator.SetFloat(AnimHash.GunAimYFloat, aimY);
                associatedActor.RiderAnim.Animator.SetFloat(AnimHash.GunAimXFloat, aimX);


                // Check if the player wants to stop aiming
                if (associatedActor.ActorController.Grab.Pressed)
                {
                    associatedActor.RiderAnim.StopAimingUgandaShield();
                    GoBackToMeleeState();
                    associatedActor.AssociatedPlayer.rrHUD.ToggleWeaponCrosshairManually(false);
                }
                else if (associatedActor.ActorController.AttackLeft.Pressed ||
                         associatedActor.ActorController.AttackRight.Pressed)
                {
                    currentThrowableWeaponState = ThrowableWeaponState.DOING_THROW_ANIMATION;
                    StartThrowWeaponAnimation();
                    DetermineThrowGoalPoints_InCaseNoAutoAimTarget();
                }


                break;

            case ThrowableWeaponState.DOING_THROW_ANIMATION:
                // The window is one second. If the release has not moved the state to flying by
                // then, GoBackToMeleeState resets to MELEE; once flying, this case no longer runs.
                var throwAnimTransitionTime = 1f;

                // while doing this animation, its constantly updating the "goal positions" of the initShieldGoalPoint_ifNoAutoAimTarget and finalShieldThrowGoalPoint_ifNoAutoAimTarget
                // based on the bike's velocity so that it always hits the target regardless of user bike movement
                UpdateRelPosOfThrowGoalPointsDuringThrowAnimation_InCaseNoAutoAimTarget();

                if (Time.time - momentStateWasSetToThrowingAnimation > throwAnimTransitionTime)
                {
                    GoBackToMeleeState();
                }

                break;

            case ThrowableWeaponState.FLYING_THROUGH_AIR_AWAYFROM_PLAYER:
                UpdateShieldPositionAndRotationWhileFlyingThroughAir_AwayFromPlayer();

                // Auto-summon 2 s after the release, measured from ReleaseWeaponFromHandForThrow.
                if (Time.time - timePlayerThrewWeapon > timeToAutoSummonWeaponBackAfterPlayerThrowsIt)
                {
                    SummonBackThrowableWeapon();
                }

                break;


            case ThrowableWeaponState.COMING_BACK_TO_PLAYER:
                // Remaining return time; for example, a 0.5 s budget with 0.1 s elapsed leaves 0.4
                // s.
                var timeUntilWeaponReturnsToPlayer =
                    timeForCurrentWeaponJourneyBackToPlayer - (Time.time - momentWeaponStartedComingBackToPlayer);

                // The catch point: the root bone offset by the three multipliers along its own
                // axes.
                Vector3 useTheMultipliers = associatedActor.RiderAttributes.bodyMeshRenderer.rootBone.position +
                                            associatedActor.RiderAttributes.bodyMeshRenderer.rootBone.transform.up *
                                            upMultiplier
                                            + associatedActor.RiderAttributes.bodyMeshRenderer.rootBone.transform
                                                .forward *
                                            forwardMultiplier
                                            + associatedActor.RiderAttributes.bodyMeshRenderer.rootBone.transform
                                                .right *
                                            rightMultiplier;
                // The catch point is predicted ahead by bike velocity times the remaining time, so
                // a bike doing 20 units per second with 0.4 s left shifts it 8 units forward.
                Vector3 landingPosCalc1 = useTheMultipliers +
                                          associatedActor.Bike.Rigidbody.velocity * timeUntilWeaponReturnsToPlayer;

                Vector3 distanceToLandingPosCalc4 = landingPosCalc1 - throwableWeaponObjectTransform.position;

                // Mathf.Max keeps the divisor at 0.01 s or more, so zero or negative remaining
                // time gives distance times 100 instead of a division by zero.
                var requiredSpeedToHittarget =
                    distanceToLandingPosCalc4.magnitude / Mathf.Max(0.01f, timeUntilWeaponReturnsToPlayer);

                var requiredVelocityToReachTarget =
                    distanceToLandingPosCalc4.normalized * requiredSpeedToHittarget;

                // Bike velocity minus the weapon's planned velocity, which is the weapon's speed
                // relative to the rider, reversed in sign.
                var newVelVec =
                    associatedActor.Bike.Rigidbody.velocity - requiredVelocityToReachTarget;


                // Each frame this relative speed stays under 70, the budget drops by 0.2 s. From
                // 0.5 s, three such frames push the remaining time below zero, which forces the
                // catch below.
                if (newVelVec.sqrMagnitude <
                    Mathf.Pow(weaponFlySpeed, 2)) // if it cant make it back there by this point
                {
                    timeForCurrentWeaponJourneyBackToPlayer -= 0.2f;
                }


                // The weapon is moved straight along the required velocity; the rigidbody plays no
                // part in the return.
                UpdateShieldPositionAndRotationWhileFlyingThroughAir_BackTowardPlayer(requiredVelocityToReachTarget);

                var vectorToTarget = useTheMultipliers - throwableWeaponObjectTransform.position;

                // The catch happens when this frame's relative step would overshoot the remaining
                // distance, when the weapon is within 1 unit of the unpredicted catch point, or
                // when time runs out.
                if (((newVelVec * Time.deltaTime).sqrMagnitude > distanceToLandingPosCalc4.sqrMagnitude) ||
                    vectorToTarget.magnitude < 1f || timeUntilWeaponReturnsToPlayer <= 0)
                {
                    PutWeaponBackOnPlayer();
                }

                // reach up to get it from the air
                if (!alreadyTriggeredTheReachUpToGrabWeaponFromAirAnimation)
                {
                    if (timeUntilWeaponReturnsToPlayer <= timeBeforeWeaponReturnsToPlayerToCallGrabAnimation)
                    {
                        alreadyTriggeredTheReachUpToGrabWeaponFromAirAnimation = true;
                        catchSoundEffect.Play();
                        associatedActor.RiderAnim.ReachUpToGrabThrowableWeaponFromTheAir();
                    }
                }

                // The crosshair is forced off on every frame of the return.
                associatedActor.AssociatedPlayer.rrHUD.ToggleWeaponCrosshairManually(false);


                break;
        }
    }

    /// <summary>
    /// The weapon counts as being in the right hand only if it is parented to the right attach
    /// point; any other parent counts as left.
    /// </summary>
    private bool WeaponIsInRightHand()
    {
        return PhysicalWeapon.transform.parent == associatedActor.RiderAttributes.WeaponAttachR.locationParent;
    }

    /// <summary>
    /// Uses the same yaw math as aiming. yawDelta above 0.54 means |delta| under about 41.4 degrees
    /// and gives a forward throw; down to -0.33, about 119.7 degrees, gives a sideways or
    /// across-body throw; beyond that gives a backward throw.
    /// </summary>
    private void StartThrowWeaponAnimation()
    {
        DEBUG_momentPressedThrowButton = Time.time;
        momentStateWasSetToThrowingAnimation = Time.time;

        Vector3 cameraPivotAngle = associatedActor.UnchangingElements.myCameraPivot.transform.rotation.eulerAngles;
        Vector3 bikeAngle = associatedActor.Bike.transform.rotation.eulerAngles;
        PlayerCameraPivot cameraPivot = associatedActor.AssociatedPlayer.cameraPivot;
        float deltaAngle = Mathf.DeltaAngle(bikeAngle.y, cameraPivotAngle.y - cameraPivot.DEBUGtrailerYaw);

        float yawDelta;
        bool overTheLeftSide;
        // overTheLeftSide means a negative delta. The right hand throws across the body toward
        // that side, and the left hand throws sideways, mirroring each other.
        if (Mathf.Sign(deltaAngle) == -1)
        {
            overTheLeftSide = true;
        }
        else
        {
            overTheLeftSide = false;
        }

        if (Mathf.Abs(deltaAngle) < 90f)
        {
            yawDelta = 1f - Mathf.Abs(deltaAngle) / 90f;
        }
        else
        {
            yawDelta = (Mathf.Abs(deltaAngle) - 90f) / 90f * -1f;
        }


        // The hold-up bools are cleared so the throw animation is not held in the raised pose.
        associatedActor.RiderAnim.Animator.SetBool(AnimHash.HoldUpThrowableWeaponInLeftHandBool, false);
        associatedActor.RiderAnim.Animator.SetBool(AnimHash.HoldUpThrowableWeaponInRightHandBool, false);

        if (yawDelta > 0.54f) // The 54 was randomly determine just so it did not try to start playing an animation as soon as the player pressed thr button. Bekaue that looks whack.
        {
            if (WeaponIsInRightHand())
            {
                associatedActor.RiderAnim.ThrowWeaponForwardsRight();
            }
            else
            {
                associatedActor.RiderAnim.ThrowWeaponForwardsLeft();
            }
        }
        else if (yawDelta > -0.33f)
        {
            if (WeaponIsInRightHand())
            {
                if (overTheLeftSide)
                {
                    associatedActor.RiderAnim.ThrowWeaponAcrossBodyRight();
                }
                else
                {
                    associatedActor.RiderAnim.ThrowWeaponSidewaysRight();
                }
            }
            else
            {
                if (overTheLeftSide)
                {
                    associatedActor.RiderAnim.ThrowWeaponSidewaysLeft();
                }
                else
                {
                    associatedActor.RiderAnim.ThrowWeaponAcrossBodyLeft();
                }
            }
        }
        else
        {
            if (WeaponIsInRightHand())
            {
                associatedActor.RiderAnim.ThrowWeaponBackwardsRight();
            }
            else
            {
                associatedActor.RiderAnim.ThrowWeaponBackwardsLeft();
            }
        }

        // The camera goes back to the melee camera state as soon as the throw starts, before the
        // release.
        associatedActor.UnchangingElements.myWeaponSelectScript
            .SetMeleeWeaponCameraStateForCaptainAmericaShield();

        throwSoundEffect.Play();
    }

    /// <summary>
    /// Order matters here. The auto-aim query runs first, then the state change, detachment,
    /// colliders and bike-velocity capture, and last the initial vector, which reads the weapon's
    /// world position once it is unparented.
    /// </summary>
    public void ReleaseWeaponFromHandForThrow()
    {
        flyingThroughAirSoundEffect.Play();
        // Here, check if we are aiming at some target in a manner that should auto-aim the shield accordingly
        currentAutoAimTarget = playerThrowableCombatController.AttemptToHitAutoAimTargetWithShield();
        timePlayerThrewWeapon = Time.time;

        currentThrowableWeaponState = ThrowableWeaponState.FLYING_THROUGH_AIR_AWAYFROM_PLAYER;

        // Detaching lets the writes to throwableWeaponObjectTransform move the weapon in world
        // space, independent of the rider.
        weaponObjectRigidbody.transform.parent = null;
        weaponObjectRigidbody.useGravity = false;

        // Do anything custom per the throwable weapon
        switch (throwableWeaponType)
        {
            case ThrowableWeaponType.LIGHTSABER:
                // The spin is capped at 7 radians per second, with an instant 6 rad/s velocity
                // change about world up.
                weaponObjectRigidbody.maxAngularVelocity = 7f;
                weaponObjectRigidbody.AddTorque(Vector3.up * 6f, ForceMode.VelocityChange);
                break;

            case ThrowableWeaponType.THOR_HAMMER:
                break;

            case ThrowableWeaponType.CAPTAIN_AMERICA_SHIELD:
                break;
        }

        colliderForWhenFlyingThroughAir_interactingWithEnviron.enabled = true;
        colliderForWhenFlyingThroughAir_dealingDamage.enabled = true;

        // Add the general bike velocity on top of the velocity, so that the weapon goes in the direction it was thrown, but also has the velocity from the driver moving
        initBikeVelocityWhenShieldLeavesRiderHand = associatedActor.Bike.Rigidbody.velocity;


        // auto aim
        if (currentAutoAimTarget == null)
        {
            // Direction to the first goal point; without a target, the flight curves toward the
            // final point later.
            DetermineInitialThrowVector_IfNoAutoaimTarget();
        }
        else
        {
            // Direction straight at the target, which is then steered within a 40-degree limit.
            DetermineInitialThrowVector_IfAutoaimTarget();
        }
    }

    /// <summary>
    /// Both points lie along the camera's forward axis, 20 and 180 units out. Lerp progress is
    /// reset so every throw starts its turn from zero.
    /// </summary>
    private void DetermineThrowGoalPoints_InCaseNoAutoAimTarget()
    {
        // First point is a point ahead of the player so that the only movement of the shield relative to the player at the beginning
        // is a bunch of spin (if stationary) and the shield doesnt go behind the bike when first thrown.
        var relDistanceOfFirstPoint = 20f;

        initShieldGoalPoint_ifNoAutoAimTarget = associatedActor.AssociatedPlayer.rrCamera.transform.position +
                                                associatedActor.AssociatedPlayer.rrCamera.transform.forward *
                                                relDistanceOfFirstPoint;

        // Debug marker only; flight logic does not read it.
        RRUtility.DrawPoint(initShieldGoalPoint_ifNoAutoAimTarget, Color.magenta);

        // Second point is some place ahead of the player where the shield will go towards if no targets are hit assuming the player is stationary, or driving in a straight line.

        var relDistanceOfSecondPoint = 180f;

        finalShieldThrowGoalPoint_ifNoAutoAimTarget = associatedActor.AssociatedPlayer.rrCamera.transform.position +
                                                      associatedActor.AssociatedPlayer.rrCamera.transform.forward *
                                                      relDistanceOfSecondPoint;

        currentVectorToVectorLerpProgress = 0f;
    }

    /// <summary>
    /// Both points move by the bike's displacement each frame of the animation, so they stay at the
    /// same place relative to the bike. For example, 30 units per second over 0.5 s shifts them 15
    /// units.
    /// </summary>
    private void UpdateRelPosOfThrowGoalPointsDuringThrowAnimation_InCaseNoAutoAimTarget()
    {
        var bikeVelocity = associatedActor.Bike.Rigidbody.velocity;
        finalShieldThrowGoalPoint_ifNoAutoAimTarget = finalShieldThrowGoalPoint_ifNoAutoAimTarget + (bikeVelocity * Time.deltaTime);
        initShieldGoalPoint_ifNoAutoAimTarget = initShieldGoalPoint_ifNoAutoAimTarget + (bikeVelocity * Time.deltaTime);
        
        RRUtility.DrawPoint(finalShieldThrowGoalPoint_ifNoAutoAimTarget, Color.red, 3);
        RRUtility.DrawPoint(initShieldGoalPoint_ifNoAutoAimTarget, Color.magenta, 1);
    }

    /// <summary>
    /// Direction and distance are taken from the weapon's position at release, and the stage-one
    /// travel counter restarts.
    /// </summary>
    private void DetermineInitialThrowVector_IfNoAutoaimTarget()
    {
        initialShieldThrowDirection =
            (initShieldGoalPoint_ifNoAutoAimTarget - throwableWeaponObjectTransform.position).normalized;

        distanceToInitThrowGoalPoint =
            (initShieldGoalPoint_ifNoAutoAimTarget - throwableWeaponObjectTransform.position).magnitude;

        distanceOurSheildHasTraveledSoFar = 0f;
    }

    /// <summary>
    /// Uses the target's position at release; the distance fixes how long steering toward the
    /// target continues.
    /// </summary>
    private void DetermineInitialThrowVector_IfAutoaimTarget()
    {
        initialShieldThrowDirection =
            (currentAutoAimTarget.position - throwableWeaponObjectTransform.position).normalized;

        distanceToInitThrowGoalPoint =
            (currentAutoAimTarget.position - throwableWeaponObjectTransform.position).magnitude;

        distanceOurSheildHasTraveledSoFar = 0f;
    }

    /// <summary>
    /// Each frame the rotation moves 10 × deltaTime of the way toward goalRotationWhenInTheAir, so
    /// it slows as it closes in.
    /// </summary>
    void UpdateShieldPositionAndRotationWhileFlyingThroughAir_AwayFromPlayer()
    {
        throwableWeaponObjectTransform.rotation = Quaternion.Lerp(throwableWeaponObjectTransform.rotation,
            Quaternion.Euler(goalRotationWhenInTheAir),
            ShieldLayFlatRotationLerpSpeed * Time.deltaTime);

        // If we aren't auto-aiming, then we need to curve the path the shield takes so that it keeps approaching the
        // first and then second goal point
        if (currentAutoAimTarget == null)
        {
            // Stage one flies straight along the initial direction. Stage two blends toward the
            // current direction to the final goal point.
            var vectorToFinalGoalPoint =
                (finalShieldThrowGoalPoint_ifNoAutoAimTarget - throwableWeaponObjectTransform.position).normalized;

            if (distanceOurSheildHasTraveledSoFar >= distanceToInitThrowGoalPoint) // if on the second stage of the movement where the vector is
            // dynamically tracking the final goal point
            {
                // Lerp the initial throw vector to the final throw vector (because of the paradox of needing to know where we are trying to go to determine the direction but also where we are going to determine the direction
                currentVectorToVectorLerpProgress = currentVectorToVectorLerpProgress + InitToFinalThrowVectorLerpAcceleration * Time.deltaTime;
                currentShieldMovementDirection =
                    Vector3.Lerp(initialShieldThrowDirection, vectorToFinalGoalPoint,
                        currentVectorToVectorLerpProgress);
            }
            else // if on the first stage of the movement where the vector is tracking the initial goal point
            {
                currentShieldMovementDirection = initialShieldThrowDirection;
            }
            
            // While travelling first towards the center, and then towards the final resting part of the throw path, stick to bike so that the shield comes back to the player if not hitting anything
            finalShieldThrowGoalPoint_ifNoAutoAimTarget += initBikeVelocityWhenShieldLeavesRiderHand * Time.deltaTime;
        }
        else // if were auto aiming
        {
            // Steering happens only until the distance to the target at release has been covered.
            // After that, currentShieldMovementDirection keeps its last value.
            if (distanceOurSheildHasTraveledSoFar < distanceToInitThrowGoalPoint) // if still in the portion where the movement vector is trying to target the initial goal point
            {
                var vecToTarget = (currentAutoAimTarget.position - throwableWeaponObjectTransform.position).normalized;
                // This value is an angle in degrees, not a dot product.
                var dotProduct = Vector3.Angle(vecToTarget, initialShieldThrowDirection);


                // Beyond 40 degrees, the target direction is added with weight 40 / angle before
                // normalising. For example, 80 degrees gives weight 0.5; under 40 degrees the
                // weapon heads straight at the target.
                if (dotProduct >= 40f) // if the angle is greater than the amount we can move it to stay within the auto-aim
                {
                    // Get percentage of how much we are going over the max auto aim angle
                    var percentOfDegreeLimitWereOver = 40f / dotProduct;

                    currentShieldMovementDirection =
                        (initialShieldThrowDirection + (vecToTarget * percentOfDegreeLimitWereOver)).normalized;
                }
                else
                {
                    currentShieldMovementDirection = vecToTarget;
                }
            }
        }


        // Only the weapon's own speed is counted here, not the bike-velocity part, so stage
        // changes depend on throw distance alone.
        distanceOurSheildHasTraveledSoFar += weaponFlySpeed * Time.deltaTime;

        // Move the shield using the included Bike Velocity so that the movement of the shield is affected by the riders movement but the shield still has its
        // own momentum
        throwableWeaponObjectTransform.position = throwableWeaponObjectTransform.position +
                                                  initBikeVelocityWhenShieldLeavesRiderHand * Time.deltaTime +
                                                  currentShieldMovementDirection * weaponFlySpeed * Time.deltaTime;
    }

    /// <summary>
    /// Applies the velocity computed in COMING_BACK_TO_PLAYER for one frame.
    /// </summary>
    void UpdateShieldPositionAndRotationWhileFlyingThroughAir_BackTowardPlayer(Vector3 revisedShieldVelocityVector)
    {
        throwableWeaponObjectTransform.position += revisedShieldVelocityVector * Time.deltaTime;
    }

    /// <summary>
    /// Called for every trigger the damage collider enters, during the return as well. Knockback
    /// applies to any Rigidbody, but crit points, damage, sparks and shockwave happen only for an
    /// HPColliderScript that has a HealthTracker.
    /// </summary>
    public void ShieldHitSomethingWithHealth(Vector3 positionOfImpact, Collider colliderShieldHit)
    {
        // Add Rigidbody Knock-Back if there is a rigidbody
        var rb = colliderShieldHit.GetComponent<Rigidbody>();
        if (rb != null)
        {
            rb.AddForceAtPosition(currentShieldMovementDirection * KillShotForce, positionOfImpact);
        }

        var combatThing = associatedActor.UnchangingElements.myGeneralCombatScript;
        var thingWithHPCollider = colliderShieldHit.GetComponent<HPColliderScript>();
        if (thingWithHPCollider != null && thingWithHPCollider.HealthTracker != null)
        {
            combatThing.AddToCriticalAttackPoints(CritAttkPtsEarnedForHittingSomethingWithShield);
            combatThing.AttemptToDamageTarget(colliderShieldHit, this);

            var sparks = Instantiate(Manager<RROverseer>.Instance.GeneralData.CaptainUgandaShieldHitSparks,
                positionOfImpact,
                Quaternion.identity);
            sparks.transform.SetParent(colliderShieldHit.transform);
            sparks.Play();
            // After SetParent, zeroing the local position puts the effect at the hit collider's
            // origin rather than at the impact point.
            sparks.transform.localPosition = Vector3.zero;
            
            var shockwave = Instantiate(Manager<RROverseer>.Instance.GeneralData.CaptainUgandaShockwave, positionOfImpact,
                Quaternion.identity);
            shockwave.transform.SetParent(colliderShieldHit.transform);
            shockwave.Play();
            shockwave.transform.localPosition = Vector3.zero;
        }

        // Plays on every hit, including hits during the return; SummonBackThrowableWeapon ignores
        // repeat calls while already returning.
        hitEnemySoundEffect.Play();

        if (colliderShieldHit.GetComponent<TAGSubstance>() != null)
        {
            Manager<ImpactEffectsManager>.Instance.CreateImpactEffect(GetComponent<TAGSubstance>(),
                colliderShieldHit.GetComponent<TAGSubstance>(), colliderShieldHit.transform, positionOfImpact,
                Quaternion.LookRotation(-currentShieldMovementDirection));
        }

        SummonBackThrowableWeapon();
    }

    /// <summary>
    /// The weapon does not come back from an RRAdvancedCar, a car with a CarHealthTracker (which
    /// takes 99999 damage), or anything tagged as a bike or vehicle. In those cases it keeps
    /// flying; every other hit summons it.
    /// </summary>
    public void ShieldHitEnvironmentalObject(Transform shieldColliderTransform, Collider otherCollider)
    {
        if (otherCollider.GetComponent<TAGSubstance>() != null)
        {
            Manager<ImpactEffectsManager>.Instance.CreateImpactEffect(GetComponent<TAGSubstance>(),
                otherCollider.GetComponent<TAGSubstance>(), otherCollider.transform, shieldColliderTransform.position,
                Quaternion.LookRotation(-GetCurrentShieldMovementDirection()));
        }

        var otherColliderGO = otherCollider.gameObject;
        var carRefs = otherColliderGO.GetComponent<RRCarReferences>();
        if (carRefs != null)
        {
            if (carRefs.RRCar.GetComponent<RRAdvancedCar>())
            {
                return;
            }

            var healthRefs = carRefs.Rigidbody.GetComponent<CarHealthTracker>();
            if (healthRefs != null)
            {
                healthRefs.DamageDealtAttempt(99999f, gameObject, otherCollider, null,
                    false, false);
                return;
            }
        }

        if (otherCollider.GetComponent<TAGBike>())
        {
            return;
        }

        if (otherCollider.GetComponent<TAGVehicle>())
        {
            return;
        }

        SummonBackThrowableWeapon();
    }

    /// <summary>
    /// Ends the return: stops the flight sound, turns off both colliders, sets MELEE, makes the
    /// rigidbody kinematic and hands the weapon to CallShiftWeaponToAppropriateHand for the right
    /// side, as SetupForMissionStart does.
    /// </summary>
    void PutWeaponBackOnPlayer()
    {
        flyingThroughAirSoundEffect.Stop();

        colliderForWhenFlyingThroughAir_interactingWithEnviron.enabled = false;
        colliderForWhenFlyingThroughAir_dealingDamage.enabled = false;

        currentThrowableWeaponState = ThrowableWeaponState.MELEE;
        CurrentlyInProcessOfThrowingWeapon = false;

        weaponObjectRigidbody.isKinematic = true;

        associatedActor.UnchangingElements.myMeleeCombatScript.CallShiftWeaponToAppropriateHand(
            MeleeCombatScript.AttackSide.RIGHT);
    }

    /// <summary>
    /// A repeat call while already returning does nothing, so the clock and the 0.5 s budget are
    /// not restarted by later hits.
    /// </summary>
    public void SummonBackThrowableWeapon()
    {
        if (currentThrowableWeaponState == ThrowableWeaponState.COMING_BACK_TO_PLAYER)
        {
            return;
        }

        currentThrowableWeaponState = ThrowableWeaponState.COMING_BACK_TO_PLAYER;

        momentWeaponStartedComingBackToPlayer = Time.time;
        timeForCurrentWeaponJourneyBackToPlayer = maxTimeWeaponCanTakeToGetBackToPlayerWhenSummoned;
        alreadyTriggeredTheReachUpToGrabWeaponFromAirAnimation = false;
    }

    /// <summary>
    /// Refuses while airborne, so only PutWeaponBackOnPlayer can end a flight.
    /// </summary>
    public void GoBackToMeleeState()
    {
        if (IsFlyingThroughAir())
        {
            return;
        }

        // Make sure the logic is set, before the animation is actually finished, so that alogorithims that check for the animation won't
        // act as if the animation is still in play.
        associatedActor.RiderAnim.Animator.SetBool(AnimHash.HoldUpThrowableWeaponInLeftHandBool, false);
        associatedActor.RiderAnim.Animator.SetBool(AnimHash.HoldUpThrowableWeaponInRightHandBool, false);

        StopAllCoroutines();
        currentThrowableWeaponState = ThrowableWeaponState.MELEE;
        CurrentlyInProcessOfThrowingWeapon = false;
    }

    /// <summary>
    /// Used by ShieldHitEnvironmentalObject to face the impact effect against the flight direction.
    /// </summary>
    public Vector3 GetCurrentShieldMovementDirection()
    {
        return currentShieldMovementDirection;
    }

    public GeneralCombatController GetGeneralCombatController()
    {
        return generalCombatController;
    }
}
