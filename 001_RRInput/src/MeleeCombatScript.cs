/*
 * Runs one rider's close-quarters combat: each frame Update reads the rider's ActorController and
 * starts melee swings, kicks, deflects, crouches and grab moves, then advances critical-attack
 * charging and the grab state machine. Starting an attack picks a side, moves the weapon to the
 * matching hand and plays an animation. Hit colliders are switched on later through the public
 * Enable methods, and hits come back through OurMeleeWeaponAttackCollision, KickedSomething,
 * GrabbedSomething and CollisionOnOurDeflectCollider. Swings, kicks, deflects and grabs all share
 * currentAttackSide and cancel one another through
 * GeneralCombatController.CancelCurrentCombatAction. RRInitializeMeleeCombat must run before
 * Update or any input path, because it fills in AssociatedActor and the sibling components that
 * everything else dereferences.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BradaNo.Tools;

/// <summary>
/// Expects a WeaponSelector, GeneralCombatController and DontHurtYourselfScript on the same
/// GameObject; RRInitializeMeleeCombat fetches them once and the input, hit and grab paths use them
/// without null checks.
/// </summary>
public class MeleeCombatScript : MonoBehaviour
{
    /// <summary>
    /// NONE is what Update passes when requesting a kick, and what a cancelled swing leaves behind;
    /// AutoChooseAttackSide only ever returns RIGHT or LEFT.
    /// </summary>
    public enum AttackSide { RIGHT, LEFT, NONE }
    /// <summary>
    /// A swing or kick starts in HOLDING_BUTTON_DOWN; holding the button long enough with a full
    /// meter moves it to CRIT_ATTACK_ACTIVE, and releasing early, cancelling or landing a crit
    /// moves it to CRIT_ATTACK_OVER.
    /// </summary>
    public enum CriticalAttackState { HOLDING_BUTTON_DOWN, CRIT_ATTACK_ACTIVE, CRIT_ATTACK_OVER }
    /// <summary>
    /// Grab cycle driven by ManageGrabMoves: NONE, then ATTEMPTING_GRAB while the grab collider is
    /// live, then OTHER_RIDER_GRABBED on a successful catch, then optionally
    /// HEADSLAMMING_GRABBED_RIDER, and back to NONE on release, break-free or a failed attempt.
    /// </summary>
    public enum GrabMoveState { NONE, ATTEMPTING_GRAB, OTHER_RIDER_GRABBED, HEADSLAMMING_GRABBED_RIDER }

    /// <summary>
    /// Passed to HealthTracker.ClaimCreditForKill; this class itself uses Kick for kicks, Bump
    /// while holding or releasing a grabbed rider, and Weapon for a head slam.
    /// </summary>
    public enum KillType
    {
        None,
        Kick,
        Weapon,
        Bump,
        OnlineGun,
        OnlinePipebomb,
        OnlineGrenadeLauncher,
        OnlineDeathZone,
        Thanos,
        BLUNT,
    }

    public MeleeAndHeadturnRangeDetectionScript meleeRangeDetectionScript;
    [SerializeField, Tooltip("One of these random sound effects will play when we initiate a kick")] private AudioSource[] KickSounds;
    [SerializeField, Tooltip("One of these random sound effects will play when we attempt to deflect an attack.")] AudioSource[] DeflectAttemptSounds;
    [SerializeField, Tooltip("The sound effect that plays when we slam someone into their handlebars.")] AudioSource HeadSlamSound;
    [SerializeField, Tooltip("The sound effect that plays when we execute a critical attack and flames engulf our melee weapon")] AudioSource CritAttackFlameSound;
    /// <summary>
    /// Compared against the gap between two Vector3.Distance values in
    /// OpposingTargetsAtSimilarDistances, so it is in world units.
    /// </summary>
    [SerializeField, Tooltip("If there are two combatants, on either side of the player, then the difference between their two distances from the player, must be greater than this value, in order for the game to automatically swing the player's attack toward the closest combatant.")] private float TargetsDistanceDifference;
    /// <summary>
    /// Seconds of kill credit claimed on a bike's health tracker each time we kick it, so a crash
    /// shortly afterwards is still credited to us.
    /// </summary>
    float TimeAfterKickToGetKillCredit = 4.5f;
    float CamShakeAmount_KickedOtherBike = .11f;
    [Tooltip(" All of our attacks have invisible colliders associated with them. Most of them are associated with specific weapons, but the kicks aren't.")] public MeshCollider kickLeftCollider;
    [Tooltip(" All of our attacks have invisible colliders associated with them. Most of them are associated with specific weapons, but the kicks aren't.")] public MeshCollider kickRightCollider;
    /// <summary>
    /// This class only clears the flag (in CancelCurrentKick); EnableKickingCollider does nothing
    /// unless something else has set it to true.
    /// </summary>
    [System.NonSerialized] public bool currentlyKicking = false;
    /// <summary>
    /// Same pattern as currentlyKicking: only cleared here, and EnableMeleeWeaponAttackCollider and
    /// the crit flame effects depend on it being true.
    /// </summary>
    public bool currentlyPerformingMeleeWeaponAttack = false;

    MeleeWeaponBase currentMeleeWeapon;
    /// <summary>
    /// Only updated when AssignCurrentMeleeWeapon receives a swingable weapon, so it keeps the last
    /// swingable weapon when a non-swingable one is assigned.
    /// </summary>
    SwingableMeleeWeapon currentSwingableMeleeWeapon;
    Collider grabLeftCollider, grabRightCollider;
    public RRActor AssociatedActor { get; private set; }
    public GeneralCombatController GeneralCombatController { get; private set; }
    /// <summary>
    /// Transforms reported by the melee range trigger; entries can be destroyed or deactivated
    /// while listed, which is why AutoChooseAttackSide prunes before using them.
    /// </summary>
    List<Transform> potentialMeleeTargets = new List<Transform>();
    /// <summary>
    /// Per-swing hit memory, cleared in StartNewMeleeWeaponAttack, so each collider is processed
    /// once per swing and each health tracker is damaged once even when several of its colliders
    /// are struck.
    /// </summary>
    List<Collider> collidersHitOnCurrentWeaponSwing = new List<Collider>();
    List<HealthTracker> healthTrackerScriptsAlreadyOnCurrentWeaponSwing = new List<HealthTracker>();
    /// <summary>
    /// Seconds that must pass before a swing to the other side can interrupt a swing already in
    /// progress.
    /// </summary>
    float maximumTimeBetweenAttacks = .05f;
    const float CamShakeStrengthWeaponHitOtherActor = .1f, CamShakeStrengthWeaponHitOtherActorWithCritAttack = .14f;

    /// <summary>
    /// currentAttackSide is shared by swings, kicks, deflects and the kick side check in
    /// KickedSomething; lastAttackSide is written alongside it but never cleared by the cancel
    /// methods.
    /// </summary>
    [System.NonSerialized] public AttackSide currentAttackSide, lastAttackSide;
    WeaponSelector weaponSelector;
    float lastMeleeWeaponAttackTime;
    /// <summary>
    /// Swings and kicks track critical charging separately; both start out as CRIT_ATTACK_OVER so
    /// nothing charges before the first attack.
    /// </summary>
    CriticalAttackState currentMeleeWeaponCritAttackState = CriticalAttackState.CRIT_ATTACK_OVER, currentKickCritAttackState = CriticalAttackState.CRIT_ATTACK_OVER;
    public DontHurtYourselfScript dontHurtSelfScript;
    /// <summary>
    /// Only set by the locally started deflect, not by the online replay in
    /// Online_ExecuteADeflectMove.
    /// </summary>
    public float timeDeflectStarted;
    /// <summary>
    /// When true, ManageCriticalMeleeWeaponAttacks forces every swing into CRIT_ATTACK_ACTIVE each
    /// frame and the meter is never needed.
    /// </summary>
    public bool playerHasUnlimitedCrit = false;

    #region Melee Weapon Attacks
    /// <summary>
    /// Time the current swing started; a crit becomes active once the button has been held past
    /// this plus MinTimeToHoldButtonDownForCritAttack.
    /// </summary>
    float currentMeleeWeaponAttackInitMoment_ForCritAttacks;
    const float MinTimeToHoldButtonDownForCritAttack = .26f;
    /// <summary>
    /// Meter points added for each non-critical swing that reaches a health tracker.
    /// </summary>
    const float CritAttackPointsEarnedForWeaponAttack = 20;

    float currentKickInitMoment_ForCritAttacks;
    const float CritAttackPointsEarnedForKickingBike = 10;

    /// <summary>
    /// Static, so subscribers receive these events from every rider's instance and must use the
    /// RRActor argument to tell riders apart.
    /// </summary>
    public static event System.Action<RRActor> OutgoingAttackLanded_Event, OutgoingGrabAttempted_Event, OutgoingAttackDodged_Event, IncomingAttackDodged_Event, CriticalAttackLanded_Event, OutgoingAttackDeflected_Event;
    public static event System.Action<RRActor, RRActor> IncomingAttackDeflected_Event; //the rider deflecting the attack, and the rider whose attack was deflected

    /// <summary>
    /// Must be called after RRInitializeMeleeCombat, since it reads AssociatedActor, which is null
    /// until then.
    /// </summary>
    public void SetupAIMeleeTriggerZone()
    {
        meleeRangeDetectionScript.associatedActor = AssociatedActor;
        meleeRangeDetectionScript.inputController = AssociatedActor.ActorController;
    }

    /// <summary>
    /// The swingable reference is only replaced for swingable weapons; currentMeleeWeapon is always
    /// replaced.
    /// </summary>
    public void AssignCurrentMeleeWeapon(MeleeWeaponBase currentSelectedWeapon)
    {
        currentMeleeWeapon = currentSelectedWeapon;
        if (currentSelectedWeapon is SwingableMeleeWeapon)
            currentSwingableMeleeWeapon = currentSelectedWeapon as SwingableMeleeWeapon;
    }

    /// <summary>
    /// At Awake the actuation flag is still false, so the component disables itself until
    /// RRActuateMeleeCombat turns it back on.
    /// </summary>
    void Awake() { enabled &= IsMeleeCombatRRActuated; }

    void Update()
    {
        // Online copies of riders controlled by another machine take no local input; their actions
        // arrive through the Call...OnOtherComputers methods instead.
        if (OnlineMultiplayerController.onlineModeOn && AssociatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_OVER_NETWORK)
            return;

        if (!AssociatedActor.Bike.IsKnockedOffBike)
        {
            // New swings and deflects are only read while not in any grab state, but the kick
            // check below runs regardless of grab state.
            if (CurrentGrabMoveState == GrabMoveState.NONE)
            {
                if (weaponSelector.currentWeaponSelected is MeleeWeaponBase)
                {
                    if (weaponSelector.currentWeaponSelected is SwingableMeleeWeapon)
                    {
                        // Left is tested before right, so if both are pressed in the same frame
                        // only the left press is considered, and for a player with the
                        // CRY_BABY_ONE_ARM profile that frame starts no swing at all.
                        if (AssociatedActor.ActorController.AttackLeft.Pressed)
                        {
                            if(!AssociatedActor.IsPlayer || AssociatedActor.IsPlayer && AssociatedActor.AssociatedPlayer.riderPrefab.playerProfile != RRRiderAttributes.PlayerProfile.CRY_BABY_ONE_ARM)
                                AttemptToExecuteMeleeAttack(AttackSide.LEFT);
                        }
                        else if (AssociatedActor.ActorController.AttackRight.Pressed)
                            AttemptToExecuteMeleeAttack(AttackSide.RIGHT);
                    }

                    // Called with true because a melee weapon is held; without one the deflect
                    // button falls through to a crouch.
                    CheckForDeflectInputs(true);
                }

                else CheckForDeflectInputs(false);
            }

            // NONE is only a placeholder; AttemptToExecuteKick replaces it with
            // AutoChooseAttackSide.
            if (AssociatedActor.ActorController.Kick.Pressed)
                AttemptToExecuteKick(AttackSide.NONE);
        }

        // These run every frame, even when knocked off the bike, so crit charge states and grab
        // timers keep advancing.
        ManageCriticalMeleeWeaponAttacks();
        ManageCriticalKicks();
        ManageGrabMoves();
    }

    /// <summary>
    /// Editor-only aid that draws the player's kick collider meshes while they are enabled.
    /// </summary>
    void OnDrawGizmos()
    {
        if (AssociatedActor == null || !AssociatedActor.IsPlayer)
            return;

        if (kickLeftCollider.enabled)
        {
            var t = kickLeftCollider.transform;
            Gizmos.DrawWireMesh(kickLeftCollider.sharedMesh, t.position, t.rotation, t.localScale);
        }

        if (kickRightCollider.enabled)
        {
            var t = kickRightCollider.transform;
            Gizmos.DrawWireMesh(kickRightCollider.sharedMesh, t.position, t.rotation, t.localScale);
        }
    }

    #region RRActuation Methods
    public bool IsMeleeCombatRRInitialized { get; private set; }
    /// <summary>
    /// Idempotent through the flag; it caches the actor and sibling components and makes sure every
    /// kick and grab collider starts disabled, so no hit can register before an attack turns it on.
    /// </summary>
    public void RRInitializeMeleeCombat(RRActor actor)
    {
        if (IsMeleeCombatRRInitialized)
            return;

        AssociatedActor = actor;
        weaponSelector = GetComponent<WeaponSelector>();
        GeneralCombatController = GetComponent<GeneralCombatController>();
        dontHurtSelfScript = GetComponent<DontHurtYourselfScript>();

        if (kickLeftCollider != null)
            kickLeftCollider.enabled = false;
        if (kickRightCollider != null)
            kickRightCollider.enabled = false;

        grabLeftCollider = AssociatedActor.RiderAttributes.LeftGrabCollider;
        if (grabLeftCollider != null)
            grabLeftCollider.enabled = false;
        grabRightCollider = AssociatedActor.RiderAttributes.RightGrabCollider;
        if (grabRightCollider != null)
            grabRightCollider.enabled = false;

        IsMeleeCombatRRInitialized = true;
    }
    /// <summary>
    /// Only resets the flag; cached references stay in place, so a later initialize call sets them
    /// again.
    /// </summary>
    public void RRTeardownMeleeCombat()
    {
        if (!IsMeleeCombatRRInitialized)
            return;

        IsMeleeCombatRRInitialized = false;
    }

    public bool IsMeleeCombatRRInitializedForScene { get; private set; }
    public void RRInitializeMeleeCombatForScene()
    {
        if (IsMeleeCombatRRInitializedForScene)
            return;

        IsMeleeCombatRRInitializedForScene = true;
    }
    /// <summary>
    /// Clears the range-trigger targets so transforms from the scene being torn down are not kept
    /// in the list.
    /// </summary>
    public void RRTeardownMeleeCombatForScene()
    {
        if (!IsMeleeCombatRRInitializedForScene)
            return;

        potentialMeleeTargets.Clear();

        IsMeleeCombatRRInitializedForScene = false;
    }

    public bool IsMeleeCombatRRActuated { get; private set; }
    public void RRActuateMeleeCombat()
    {
        if (IsMeleeCombatRRActuated)
            return;

        enabled = true;

        IsMeleeCombatRRActuated = true;
    }
    /// <summary>
    /// StopAllCoroutines ends any pending deflect, crouch, head slam or break-free wait before it
    /// reaches its closing steps, so those steps never run.
    /// </summary>
    public void RRDeactuateMeleeCombat()
    {
        if (!IsMeleeCombatRRActuated)
            return;

        StopAllCoroutines();

        enabled = false;

        IsMeleeCombatRRActuated = false;
    }
    #endregion

    #region Special Info for AI Deflect Algorithm
    /// <summary>
    /// Set by NotifyAIEnemiesItsTimeToDeflect and cleared when a swing or kick is cancelled.
    /// </summary>
    public bool EndOfWarmupSwing_UsedByAIDeflectAlgorithm { get; private set; }
    /// <summary>
    /// Only ever set to false in this class.
    /// </summary>
    public bool AttackColliderOn_UsedByAIDeflectAlgorithm { get; private set; }
    #endregion

    public CriticalAttackState CurrentMeleeWeaponCritAttackState { get { return currentMeleeWeaponCritAttackState; } }

    /// <summary>
    /// Refuses swings while a throwable weapon is aiming, being thrown or in flight; any other
    /// throwable state, or a non-throwable weapon, can go on to the checks below.
    /// </summary>
    void AttemptToExecuteMeleeAttack(AttackSide newAttackSide)
    {
        if (weaponSelector.currentWeaponSelected is ThrowableMeleeWeapon)
        {
            ThrowableMeleeWeapon tmw = weaponSelector.currentWeaponSelected as ThrowableMeleeWeapon;
            switch (tmw.currentThrowableWeaponState)
            {
                case ThrowableMeleeWeapon.ThrowableWeaponState.AIMING:
                case ThrowableMeleeWeapon.ThrowableWeaponState.DOING_THROW_ANIMATION:
                case ThrowableMeleeWeapon.ThrowableWeaponState.FLYING_THROUGH_AIR_AWAYFROM_PLAYER:
                case ThrowableMeleeWeapon.ThrowableWeaponState.COMING_BACK_TO_PLAYER:
                    return;
            }
        }

        if (!AssociatedActor.Bike.IsKnockedOffBike && AssociatedActor.currentCapabilityState == RRActor.CapabilityState.NORMAL)
        {
            //switching sides in middle of attack is allowed, as long as there is a noticeable gap between the attacks
            if (!currentlyPerformingMeleeWeaponAttack || (newAttackSide != currentAttackSide && newAttackSide != AttackSide.NONE && Time.time - lastMeleeWeaponAttackTime > maximumTimeBetweenAttacks))
            {
                // Both timestamps are taken at the moment of pressing; the crit timer drives
                // ManageCriticalMeleeWeaponAttacks, the other drives the side-switch gap above.
                currentMeleeWeaponAttackInitMoment_ForCritAttacks = Time.time;
                lastMeleeWeaponAttackTime = Time.time;
                StartNewMeleeWeaponAttack(newAttackSide);

                // Online, only human-driven riders broadcast the swing and count it in stats;
                // online AI swings are not sent from here.
                if (OnlineMultiplayerController.onlineModeOn && !AssociatedActor.IsOnlineAI)
                {
                    AssociatedActor.gameObject.GetComponent<MultiplayerActorController>().CallMeleeWeaponAttackOnOtherClients_client(newAttackSide);
                    AssociatedActor.myMultiplayerActorControllerScript.localPlayerOnlineStats.CallCmdAddMeleeSwing();
                }
            }
        }
    }
    /// <summary>
    /// Shared by local input and the network replay path, so it performs no eligibility checks and
    /// assumes currentSwingableMeleeWeapon has been assigned.
    /// </summary>
    void StartNewMeleeWeaponAttack(AttackSide newAttackSide)
    {
        // Cancelling first clears any kick, deflect, crouch or grab so only one combat action is
        // live at a time.
        GeneralCombatController.CancelCurrentCombatAction();

        //note: these next two lines are in case this function was called from a different machine, and we are getting started at very moment of the attack since we arrived late
        collidersHitOnCurrentWeaponSwing.Clear();
        healthTrackerScriptsAlreadyOnCurrentWeaponSwing.Clear();

        currentAttackSide = newAttackSide;
        lastAttackSide = newAttackSide;

        ShiftMeleeWeaponToAppropriateHand(currentAttackSide);

        // Players and AI can swing the same weapon at different speeds.
        SwingableMeleeWeapon.MeleeWeaponAttackSpeed atkSpeed = currentSwingableMeleeWeapon.playerWpnAttackSpeed;
        if (!AssociatedActor.IsPlayer)
            atkSpeed = currentSwingableMeleeWeapon.AIWpnAttackSpeed;

        if (currentAttackSide == AttackSide.RIGHT)
            AssociatedActor.RiderAnim.HighSwingAttackRight(atkSpeed);
        else if (currentAttackSide == AttackSide.LEFT)
            AssociatedActor.RiderAnim.HighSwingAttackLeft(atkSpeed);

        // Every new swing restarts crit charging; with unlimited crit it starts already active.
        if (playerHasUnlimitedCrit)
            currentMeleeWeaponCritAttackState = CriticalAttackState.CRIT_ATTACK_ACTIVE;
        else
            currentMeleeWeaponCritAttackState = CriticalAttackState.HOLDING_BUTTON_DOWN;

        //trigger the thanos punch particle effect, if that's what weapon we wanted to use
        if (AssociatedActor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.THANOS && newAttackSide == AttackSide.LEFT)
            AssociatedActor.RiderAttributes.thanosGauntletCombatController.thanosWeapon.CallSetMeleeAttackTrigger();
    }

    /// <summary>
    /// Only switches on the collider for the side the current swing is using, so a request for the
    /// other side, or one arriving after the swing was cancelled, is ignored. Both side colliders
    /// must exist or nothing is enabled.
    /// </summary>
    public void EnableMeleeWeaponAttackCollider(AttackSide requestedAttackSide)
    {
        if (!currentlyPerformingMeleeWeaponAttack)
            return;

        if (currentMeleeWeapon == null)
            return;

        if (currentMeleeWeapon.rightSideMeleeCollider == null || currentMeleeWeapon.leftSideMeleeCollider == null)
        {
            Debug.Log("NO ATTACK COLLIDER FOUND FOR CURRENT MELEE WEAPON", gameObject);
            return;
        }

        if (requestedAttackSide == AttackSide.RIGHT && currentAttackSide == AttackSide.RIGHT)
            currentMeleeWeapon.rightSideMeleeCollider.enabled = true;
        else if (requestedAttackSide == AttackSide.LEFT && currentAttackSide == AttackSide.LEFT)
            currentMeleeWeapon.leftSideMeleeCollider.enabled = true;
    }

    /// <summary>
    /// Plays one random swing sound; the trail is started only for energy weapons and only when the
    /// weapon carries a WeaponTrailController.
    /// </summary>
    public void PlayMeleeAttackSoundAndShowWeaponEffects()
    {
        currentSwingableMeleeWeapon.AttackAudioSources.Random().RRPlay();
        if (weaponSelector.currentWeaponSelected is EnergySwingableMeleeWeapon)
        {
            WeaponTrailController wt = currentMeleeWeapon.GetComponent<WeaponTrailController>();
            if (wt != null)
            {
                wt.enabled = true;
                wt.StartDrawingCritAttackTrail();
            }
        }
    }

    public void CallShiftWeaponToAppropriateHand(AttackSide newAttackSide)
    {
        ShiftMeleeWeaponToAppropriateHand(newAttackSide);
    }
    /// <summary>
    /// Any side other than RIGHT, including NONE, puts the weapon in the left hand. With no weapon
    /// selected nothing moves.
    /// </summary>
    void ShiftMeleeWeaponToAppropriateHand(AttackSide newAttackSide)
    {
        WeaponBase currentWeapon = weaponSelector.currentWeaponSelected;
        if (currentWeapon != null)
        {
            if (newAttackSide == AttackSide.RIGHT)
                weaponSelector.PutPhysicalWeaponInRightHand();
            else
                weaponSelector.PutPhysicalWeaponInLeftHand();
        }
    }

    /// <summary>
    /// Turning it on lights the crit effects at once; turning it off stops them, and
    /// ManageCriticalMeleeWeaponAttacks no longer forces the active state.
    /// </summary>
    public void TogglePCMasterRacerUnlimitedCritAttack(bool turnOn)
    {
        playerHasUnlimitedCrit = turnOn;
        ToggleCriticalAttackEffectsOnMeleeWeapon(turnOn);
    }
    /// <summary>
    /// Called every frame. Outside unlimited crit it only acts while a swing is charging and the
    /// meter is full; if the meter is not full the state stays HOLDING_BUTTON_DOWN and nothing
    /// happens.
    /// </summary>
    void ManageCriticalMeleeWeaponAttacks()
    {
        if (playerHasUnlimitedCrit)
        {
            // Re-applied every frame, which relies on the effect toggle skipping work when its
            // particle effect is already playing.
            currentMeleeWeaponCritAttackState = CriticalAttackState.CRIT_ATTACK_ACTIVE;
            ToggleCriticalAttackEffectsOnMeleeWeapon(true);
            return;
        }

        if (currentMeleeWeaponCritAttackState == CriticalAttackState.HOLDING_BUTTON_DOWN && GeneralCombatController.CriticalAttackMeterFull)
        {
            // The held button must match the swing's side; a swing on the left is charged only by
            // holding AttackLeft.
            bool buttonIsDown = false;
            if (currentAttackSide == AttackSide.LEFT)
                buttonIsDown = AssociatedActor.ActorController.AttackLeft.IsDown;
            else
                buttonIsDown = AssociatedActor.ActorController.AttackRight.IsDown;

            if (buttonIsDown)
            {
                // Example: a swing started at t=12.00 with a full meter becomes active once the
                // button is still down after t=12.26; releasing at t=12.20 ends charging with
                // CRIT_ATTACK_OVER.
                if (Time.time > currentMeleeWeaponAttackInitMoment_ForCritAttacks + MinTimeToHoldButtonDownForCritAttack)
                {
                    currentMeleeWeaponCritAttackState = CriticalAttackState.CRIT_ATTACK_ACTIVE;
                    if (currentlyPerformingMeleeWeaponAttack)
                        ToggleCriticalAttackEffectsOnMeleeWeapon(true);
                }
            }
            else currentMeleeWeaponCritAttackState = CriticalAttackState.CRIT_ATTACK_OVER;
        }
    }
    /// <summary>
    /// Visual and sound feedback only for an offline player; AI riders and all online play get no
    /// flame effects.
    /// </summary>
    void ToggleCriticalAttackEffectsOnMeleeWeapon(bool effectToggle)
    {
        if (OnlineMultiplayerController.onlineModeOn)
            return;

        if (!AssociatedActor.IsPlayer)
            return;

        if (effectToggle)
        {
            if (currentSwingableMeleeWeapon != null)
            {
                // Returning when the effect is already playing keeps the trail and flame sound
                // from restarting on every frame of unlimited crit.
                if (currentSwingableMeleeWeapon.CritAttackParticleEffect == null || currentSwingableMeleeWeapon.CritAttackParticleEffect.isPlaying)
                    return;

                WeaponTrailController wt = currentMeleeWeapon.GetComponent<WeaponTrailController>();
                if (wt != null)
                {
                    wt.enabled = true;
                    wt.StartDrawingCritAttackTrail();
                }

                currentSwingableMeleeWeapon.CritAttackParticleEffect.Play();
                CritAttackFlameSound.RRPlay();
            }
        }
        else
        {
            if (currentSwingableMeleeWeapon != null)
            {
                if (currentSwingableMeleeWeapon.CritAttackParticleEffect != null)
                {
                    if (!currentSwingableMeleeWeapon.CritAttackParticleEffect.isPlaying)
                        return;

                    currentSwingableMeleeWeapon.CritAttackParticleEffect.Stop();
                }
                else
                {
                    // A weapon without a crit particle effect is only reported when turning
                    // effects off; turning on skips it silently.
                    PDLogger.LogWarning(currentSwingableMeleeWeapon, "Missing crit attack particle effect on weapon: " + currentSwingableMeleeWeapon.name);
                    RRUtility.ErrorPause();
                }
            }
        }
    }

    public void NotifyAIEnemiesItsTimeToDeflect()
    {
        EndOfWarmupSwing_UsedByAIDeflectAlgorithm = true;
    }

    /// <summary>
    /// A rider with power shield HP left cannot be interrupted while swinging; this assumes the
    /// actor's HealthTracker is an ActorHealthTracker.
    /// </summary>
    public bool ExecutingUninterruptableSwing()
    {
        if ((AssociatedActor.HealthTracker as ActorHealthTracker).CurrentPowershieldHP > 0 && currentlyPerformingMeleeWeaponAttack)
            return true;
        else return false;
    }

    ////for multiplayer use only////
    public void CallMeleeWeaponAttackOnOtherComputersForOnline(AttackSide newAttackSide)
    {
        if (currentSwingableMeleeWeapon == null)
            return;
        if (weaponSelector.currentWeaponSelected == null)
            return;
        if (weaponSelector.currentWeaponSelected.PhysicalWeapon == null)
            return;

        StartNewMeleeWeaponAttack(newAttackSide);
    }

    /// <summary>
    /// Replays a remote kick on the side chosen by the sender, skipping the local eligibility
    /// checks and side choice.
    /// </summary>
    public void CallKickOnOtherComputersForOnline(AttackSide newAttackSide)
    {
        StartNewKick(newAttackSide);
    }

    /// <summary>
    /// The swing flags and crit state are reset first, so they are cleared even if the weapon lacks
    /// colliders; the early return below then skips clearing the AI flags, the crit effect and the
    /// trail.
    /// </summary>
    public void CancelCurrentSwingingMeleeWeaponAttack()
    {
        currentlyPerformingMeleeWeaponAttack = false;
        currentAttackSide = AttackSide.NONE;
        currentMeleeWeaponCritAttackState = CriticalAttackState.CRIT_ATTACK_OVER;

        if (currentMeleeWeapon != null)
        {
            if (currentMeleeWeapon.rightSideMeleeCollider == null || currentMeleeWeapon.leftSideMeleeCollider == null)
                return;

            if (currentMeleeWeapon.rightSideMeleeCollider.enabled)
                currentMeleeWeapon.rightSideMeleeCollider.enabled = false;
            if (currentMeleeWeapon.leftSideMeleeCollider.enabled)
                currentMeleeWeapon.leftSideMeleeCollider.enabled = false;

            AttackColliderOn_UsedByAIDeflectAlgorithm = false;
            EndOfWarmupSwing_UsedByAIDeflectAlgorithm = false;

            // With unlimited crit the flames stay lit between swings.
            if(!playerHasUnlimitedCrit)
                ToggleCriticalAttackEffectsOnMeleeWeapon(false);

            WeaponTrailController wt = currentMeleeWeapon.GetComponent<WeaponTrailController>();
            if (wt)
                wt.StopDrawingTrailImmediately();
        }
    }
    #endregion
    #region Kicks
    /// <summary>
    /// Assumes both kick colliders are assigned.
    /// </summary>
    public bool KickColliderEnabled()
    {
        if (kickLeftCollider.enabled)
            return true;
        if (kickRightCollider.enabled)
            return true;

        return false;
    }


    /// <summary>
    /// Update always passes NONE, so a new kick starts only when no kick is in progress; a side
    /// other than NONE that differs from currentAttackSide can also restart one.
    /// </summary>
    void AttemptToExecuteKick(AttackSide newAttackSide)
    {
        if (!AssociatedActor.Bike.IsKnockedOffBike && AssociatedActor.currentCapabilityState == RRActor.CapabilityState.NORMAL)
        {
            if (!currentlyKicking || (newAttackSide != currentAttackSide && newAttackSide != AttackSide.NONE))
            {
                currentKickInitMoment_ForCritAttacks = Time.time;

                // The requested side is always replaced by the automatic choice, and that chosen
                // side is what is broadcast online.
                newAttackSide = AutoChooseAttackSide();
                StartNewKick(newAttackSide);

                if (OnlineMultiplayerController.onlineModeOn)
                    AssociatedActor.gameObject.GetComponent<MultiplayerActorController>().CallKickOnOtherClients_client(newAttackSide);
            }
        }
    }
    /// <summary>
    /// Any side other than RIGHT plays the left kick animation. Unlike swings, the hit list is not
    /// cleared here.
    /// </summary>
    void StartNewKick(AttackSide newAttackSide)
    {
        GeneralCombatController.CancelCurrentCombatAction();

        currentAttackSide = newAttackSide;
        lastAttackSide = newAttackSide;

        AssociatedActor.Bike.StartNewKickAttackBikeLean(currentAttackSide);

        if (currentAttackSide == AttackSide.RIGHT)
            AssociatedActor.RiderAnim.KickRight();
        else
            AssociatedActor.RiderAnim.KickLeft();

        // Kicks always start charging; the meter and hold time are checked in ManageCriticalKicks.
        currentKickCritAttackState = CriticalAttackState.HOLDING_BUTTON_DOWN;
    }

    /// <summary>
    /// Any side other than RIGHT, including NONE, enables the left collider.
    /// </summary>
    public void EnableKickingCollider(AttackSide attackSideToEnable)
    {
        if (!currentlyKicking)
            return;

        if (attackSideToEnable == AttackSide.RIGHT)
            kickRightCollider.enabled = true;
        else
            kickLeftCollider.enabled = true;
    }

    public void PlayKickAttackSound()
    {
        KickSounds.Random().RRPlay();
    }

    /// <summary>
    /// Mirrors ManageCriticalMeleeWeaponAttacks for kicks, with the same 0.26 second hold
    /// requirement but no unlimited-crit override.
    /// </summary>
    void ManageCriticalKicks()
    {
        if (currentKickCritAttackState == CriticalAttackState.HOLDING_BUTTON_DOWN && GeneralCombatController.CriticalAttackMeterFull)
        {
            bool buttonIsDown = false;
            if (AssociatedActor.ActorController.Kick.IsDown)
                buttonIsDown = true;

            if (buttonIsDown)
            {
                if (Time.time > currentKickInitMoment_ForCritAttacks + MinTimeToHoldButtonDownForCritAttack)
                {
                    currentKickCritAttackState = CriticalAttackState.CRIT_ATTACK_ACTIVE;
                    // The flames only appear if the kick is still in progress when the hold
                    // threshold is crossed; the state becomes active either way.
                    if (currentlyKicking)
                        ToggleCriticalAttackEffectsOnKicks(true);
                }
            }
            else currentKickCritAttackState = CriticalAttackState.CRIT_ATTACK_OVER;
        }
    }
    /// <summary>
    /// Only for an offline player not on autopilot; turning off stops both legs' effects whatever
    /// the current side.
    /// </summary>
    void ToggleCriticalAttackEffectsOnKicks(bool effectToggle)
    {
        if (OnlineMultiplayerController.onlineModeOn)
            return;

        if (!AssociatedActor.IsPlayer || AssociatedActor.isAutopilotPlayer)
            return;

        if (effectToggle)
        {
            if (currentAttackSide == AttackSide.LEFT)
                AssociatedActor.RiderAttributes.CritKickEffect_LeftLeg.Play();
            else if (currentAttackSide == AttackSide.RIGHT)
                AssociatedActor.RiderAttributes.CritKickEffect_RightLeg.Play();
            CritAttackFlameSound.RRPlay();
        }
        else
        {
            AssociatedActor.RiderAttributes.CritKickEffect_LeftLeg.Stop();
            AssociatedActor.RiderAttributes.CritKickEffect_RightLeg.Stop();
        }
    }

    /// <summary>
    /// Clears the AI deflect flags as well, since they are shared with swings.
    /// </summary>
    public void CancelCurrentKick()
    {
        currentlyKicking = false;
        currentKickCritAttackState = CriticalAttackState.CRIT_ATTACK_OVER;
        ToggleCriticalAttackEffectsOnKicks(false);

        if (kickLeftCollider.enabled)
            kickLeftCollider.enabled = false;
        if (kickRightCollider.enabled)
            kickRightCollider.enabled = false;

        AttackColliderOn_UsedByAIDeflectAlgorithm = false;
        EndOfWarmupSwing_UsedByAIDeflectAlgorithm = false;
    }
    #endregion

    /// <summary>
    /// Prunes null and inactive targets, sorts the rest nearest first, then swings at the nearest.
    /// With no target, or two targets on opposite sides at nearly equal range, the last non-zero
    /// steering input decides: above zero is right, anything else is left.
    /// </summary>
    AttackSide AutoChooseAttackSide()
    {
        potentialMeleeTargets.RemoveAll((Transform mt) => (mt == null || !mt.gameObject.activeSelf));
        // Sorting reorders the shared list in place, so GetClosestPotentialTarget and later calls
        // see the same order.
        potentialMeleeTargets.Sort(CompareDistanceToPlayer);
        if (potentialMeleeTargets.Count == 0 || OpposingTargetsAtSimilarDistances()) // if we don't see any real meleeTarget(s) then swing in the direction we're steering
        {
            if (AssociatedActor.ActorController.Steering.LastNonZeroValue > 0)
                return AttackSide.RIGHT;
            return AttackSide.LEFT;
        }

        if (ToOurRight(potentialMeleeTargets[0]))
            return AttackSide.RIGHT;
        return AttackSide.LEFT;
    }

    /// <summary>
    /// Compares squared distances from this component's transform, which keeps the same order as
    /// true distances without a square root; null entries sort ahead of everything.
    /// </summary>
    int CompareDistanceToPlayer(Transform targetToCompare1, Transform targetToCompare2)
    {
        if (targetToCompare1 == null && targetToCompare2 == null)
            return 0;
        if (targetToCompare1 == null)
            return -1;
        if (targetToCompare2 == null)
            return 1;

        return (targetToCompare1.position - transform.position).sqrMagnitude.CompareTo((targetToCompare2.position - transform.position).sqrMagnitude);
    }

    /// <summary>
    /// Only the two nearest targets are checked. Example: one target 3.0 units to the right and one
    /// 3.4 to the left give a gap of 0.4; with TargetsDistanceDifference at 0.5 this returns true
    /// and steering picks the side.
    /// </summary>
    bool OpposingTargetsAtSimilarDistances()
    {
        if (potentialMeleeTargets.Count < 2)
            return false;
        else if (ToOurRight(potentialMeleeTargets[0]) != ToOurRight(potentialMeleeTargets[1]))
            return Mathf.Abs(Vector3.Distance(potentialMeleeTargets[0].position, transform.position) - Vector3.Distance(potentialMeleeTargets[1].position, transform.position)) <= TargetsDistanceDifference;
        return false;
    }

    bool ToOurRight(Transform other)
    {
        // Uses the vehicle's local space, so a target exactly on the centre line (x equal to 0)
        // counts as on the right.
        return AssociatedActor.VehicleTransform.InverseTransformPoint(other.position).x >= 0;
    }

    /// <summary>
    /// Each trigger entry adds one entry and each exit removes one, so a transform entering twice
    /// is listed twice until it exits twice.
    /// </summary>
    public void MeleeRangeTriggerEnter(Collider colliderThatEnteredTrigger)
    {
        potentialMeleeTargets.Add(colliderThatEnteredTrigger.transform);
    }
    public void MeleeRangeTriggerExit(Collider colliderThatExitedTrigger)
    {
        potentialMeleeTargets.Remove(colliderThatExitedTrigger.transform);
    }

    #region Deflects and Crouching
    float momentOfMostRecentDeflectOrCrouch;
    /// <summary>
    /// After a deflect, a player's next deflect waits the deflect duration plus 0.2, and anyone's
    /// next crouch waits the deflect duration plus 0.3.
    /// </summary>
    float DeflectCoolDownDuration = .2f, CrouchCoolDownDuration = .3f;
    public bool CurrentlyDeflecting { get; private set; }
    const float PlayerDeflectDuration = .5f, AIDeflectDuration = .25f;
    const float CrouchDuration = .5f, CrouchWarmupDuration = .17f;
    Collider currentDeflectCollider;

    /// <summary>
    /// A deflect press becomes a deflect when a melee weapon can block, otherwise a crouch. Players
    /// may still do this while stunned with STUNNED_CANT_ATTACK_AND_AI_CANT_DEFLECT; AI riders must
    /// be in NORMAL.
    /// </summary>
    void CheckForDeflectInputs(bool hasMeleeWeapon)
    {
        if (AssociatedActor.ActorController.Deflect.Pressed)
        {
            if (AssociatedActor.currentCapabilityState == RRActor.CapabilityState.NORMAL || (AssociatedActor.IsPlayer && AssociatedActor.currentCapabilityState == RRActor.CapabilityState.STUNNED_CANT_ATTACK_AND_AI_CANT_DEFLECT))
            {
                bool okayToDeflect = false;
                if (hasMeleeWeapon)
                {
                    if (currentMeleeWeapon is ThrowableMeleeWeapon)
                    {
                        ThrowableMeleeWeapon tmw = currentMeleeWeapon as ThrowableMeleeWeapon;
                        switch (tmw.currentThrowableWeaponState)
                        {
                            case ThrowableMeleeWeapon.ThrowableWeaponState.FLYING_THROUGH_AIR_AWAYFROM_PLAYER:
                            case ThrowableMeleeWeapon.ThrowableWeaponState.COMING_BACK_TO_PLAYER:
                                okayToDeflect = false;
                                break;
                            case ThrowableMeleeWeapon.ThrowableWeaponState.AIMING:
                            case ThrowableMeleeWeapon.ThrowableWeaponState.DOING_THROW_ANIMATION:
                                okayToDeflect = true;
                                // A throwable that is aiming or mid-throw is pulled back to its
                                // melee state so the deflect can use its colliders.
                                tmw.GoBackToMeleeState();
                                break;
                            case ThrowableMeleeWeapon.ThrowableWeaponState.MELEE:
                                okayToDeflect = true;
                                break;
                        }
                    }
                    else
                    {
                        okayToDeflect = true;
                    }
                }
                if (okayToDeflect)
                {
                    // Only players wait between deflects. Example: a deflect or crouch at t=5.0
                    // blocks a player's next deflect until t=5.7 (0.5 + 0.2).
                    if (AssociatedActor.IsPlayer && Time.time < momentOfMostRecentDeflectOrCrouch + PlayerDeflectDuration + DeflectCoolDownDuration)
                        return;

                    GeneralCombatController.CancelCurrentCombatAction();

                    momentOfMostRecentDeflectOrCrouch = Time.time;
                    // The timestamp is shared with crouching, so a deflect also delays the next
                    // crouch.
                    StartCoroutine(ExecuteADeflectMove());
                }
                else
                {
                    AttemptCrouch();
                }
            }
        }
    }

    /// <summary>
    /// Remote replay of a deflect on the side the sender chose.
    /// </summary>
    public void CallDeflectOnOtherComputersForMultiplayer(AttackSide newAttackSide)
    {
        StartCoroutine(Online_ExecuteADeflectMove(newAttackSide));
    }

    public void CallCrouchOnOtherComputersForMultiplayer()
    {
        AttemptCrouch();
    }

    /// <summary>
    /// Keeps the chosen side's deflect collider live for 0.5 seconds for a player or 0.25 for AI,
    /// then turns it off; CurrentlyDeflecting covers the same span. Assumes currentMeleeWeapon is
    /// assigned.
    /// </summary>
    IEnumerator ExecuteADeflectMove()
    {
        CurrentlyDeflecting = true;
        timeDeflectStarted = Time.time;

        // The side comes from the nearest target, not from any button, so a deflect always faces
        // the closest threat.
        currentAttackSide = AutoChooseAttackSide();

        lastAttackSide = currentAttackSide;

        if (currentAttackSide == AttackSide.RIGHT)
            currentDeflectCollider = currentMeleeWeapon.rightSideDeflectCollider;
        else currentDeflectCollider = currentMeleeWeapon.leftSideDeflectCollider;

        if (currentDeflectCollider != null)
        {
            currentDeflectCollider.enabled = true;

            ShiftMeleeWeaponToAppropriateHand(currentAttackSide);
            if (currentAttackSide == AttackSide.LEFT)
                AssociatedActor.RiderAnim.DeflectAttackLeft();
            else AssociatedActor.RiderAnim.DeflectAttackRight();

            // Only the local player's deflect is sent over the network, on the side chosen here.
            if (OnlineMultiplayerController.onlineModeOn && AssociatedActor.myMultiplayerActorControllerScript.isLocalPlayer)
                AssociatedActor.myMultiplayerActorControllerScript.CallCmdDeflect(currentAttackSide);

            RRUtility.ChooseRandomAudioSource(DeflectAttemptSounds).RRPlay();

            float deflectDuration = AssociatedActor.IsPlayer ? PlayerDeflectDuration : AIDeflectDuration;

            yield return new WaitForSeconds(deflectDuration);

            if (currentDeflectCollider != null)
                currentDeflectCollider.enabled = false;

            CurrentlyDeflecting = false;
        }
        else
        {
            // Without a deflect collider the move lasts a single frame and only logs a warning.
            yield return null;
            CurrentlyDeflecting = false;
            PDLogger.LogWarningFormat(this, "Deflect collider not found on weapon '{0}'. You might want to check to make sure the colliders are properly setup on this actor's current weapon.", currentMeleeWeapon.name);
        }
    }

    /// <summary>
    /// Same sequence as ExecuteADeflectMove but with the side received over the network, no network
    /// send, and a guard for a weapon that is not assigned yet on this machine.
    /// </summary>
    IEnumerator Online_ExecuteADeflectMove(AttackSide newAttackSide)
    {
        CurrentlyDeflecting = true;

        currentAttackSide = newAttackSide;

        lastAttackSide = newAttackSide;

        if (currentMeleeWeapon == null)
        {
            CurrentlyDeflecting = false;
            yield break;
        }

        if (currentAttackSide == AttackSide.RIGHT)
            currentDeflectCollider = currentMeleeWeapon.rightSideDeflectCollider;
        else currentDeflectCollider = currentMeleeWeapon.leftSideDeflectCollider;

        if (currentDeflectCollider != null)
        {
            currentDeflectCollider.enabled = true;

            ShiftMeleeWeaponToAppropriateHand(currentAttackSide);
            if (currentAttackSide == AttackSide.LEFT)
                AssociatedActor.RiderAnim.DeflectAttackLeft();
            else AssociatedActor.RiderAnim.DeflectAttackRight();

            RRUtility.ChooseRandomAudioSource(DeflectAttemptSounds).RRPlay();

            float deflectDuration = AssociatedActor.IsPlayer ? PlayerDeflectDuration : AIDeflectDuration;

            yield return new WaitForSeconds(deflectDuration);

            if (currentDeflectCollider != null)
                currentDeflectCollider.enabled = false;

            CurrentlyDeflecting = false;
        }
        else
        {
            yield return null;
            CurrentlyDeflecting = false;
            PDLogger.LogWarningFormat(this, "Deflect collider not found on weapon '{0}'. You might want to check to make sure the colliders are properly setup on this actor's current weapon.", currentMeleeWeapon.name);
        }
    }

    /// <summary>
    /// The running deflect coroutine is not stopped, so it still reaches its own end and disables
    /// whichever deflect collider is current then.
    /// </summary>
    public void CancelCurrentDeflectMove()
    {
        CurrentlyDeflecting = false;
        if (currentDeflectCollider != null)
            currentDeflectCollider.enabled = false;
    }

    public bool CurrentlyCrouching { get; private set; }
    /// <summary>
    /// Applies to players and AI alike. Example: after a deflect or crouch at t=8.0, the next
    /// crouch is allowed only after t=8.8 (0.5 + 0.3).
    /// </summary>
    public void AttemptCrouch()
    {
        if (Time.time > momentOfMostRecentDeflectOrCrouch + PlayerDeflectDuration + CrouchCoolDownDuration)
        {
            GeneralCombatController.CancelCurrentCombatAction();

            momentOfMostRecentDeflectOrCrouch = Time.time;
            StartCoroutine(ExecuteACrouchMove());

            // Only the local player's crouch is broadcast; remote crouches arrive through
            // CallCrouchOnOtherComputersForMultiplayer.
            if (OnlineMultiplayerController.onlineModeOn && AssociatedActor.myMultiplayerActorControllerScript.isLocalPlayer)
                AssociatedActor.myMultiplayerActorControllerScript.CallCmdCrouch();
        }
    }
    /// <summary>
    /// The crouch animation leans away from the nearest target's side, and CurrentlyCrouching stays
    /// true for 0.33 seconds.
    /// </summary>
    IEnumerator ExecuteACrouchMove()
    {
        AttackSide crouchSide = AutoChooseAttackSide();

        if (crouchSide == AttackSide.LEFT)
            AssociatedActor.RiderAnim.CrouchMove_EnemyOnLeft();
        else AssociatedActor.RiderAnim.CrouchMove_EnemyOnRight();

        CurrentlyCrouching = true;
        yield return new WaitForSeconds(.33f);
        CurrentlyCrouching = false;
    }

    public void CancelCurrentCrouchMove()
    {
        CurrentlyCrouching = false;
    }
    #endregion

    #region  Grabbing
    /// <summary>
    /// Read by other riders through ActorInVolvedInAGrab-style checks and by Update, which blocks
    /// new swings and deflects while it is not NONE.
    /// </summary>
    public GrabMoveState CurrentGrabMoveState { get; private set; }

    float momentOfMostRecentGrabAttempt;
    const float GrabMoveDuration = .7f;
    Collider currentGrabCollider;

    RRActor actorWeAreGrabbing;
    AttackSide currentGrabMoveSide;
    float momentOfMostRecentRiderGrabSuccess;
    float timeUntilGrabbedRiderBreaksFree;
    /// <summary>
    /// Seconds of kill credit renewed on a held rider every time that span runs out.
    /// </summary>
    const float KillCreditTimeOnRiderWereGrabbing = 2;
    float momentOfMostRecentGrabbedRiderKillCreditClaim;
    /// <summary>
    /// Seconds of kill credit claimed when a held rider is let go; a head slam claims a tenth of
    /// it.
    /// </summary>
    const float KillCreditTimeAfterGrabbedRiderRelease = 4;
    const float headSlamDuration = .65f;
    const float HeadSlamDamageDealt = 50;
    const float CamShakeStrengthSlamOtherRiderIntoHandleBars = 1.5f;
    const float GrabBreakTimeForSlowBreakActor = 7, GrabBreakTimeForQuickBreakActor = 4;
    /// <summary>
    /// Sent as the X offset of the grabbed rider relative to us when the grab starts.
    /// </summary>
    float goalXDistanceOfGrabbedRider = 1;

    /// <summary>
    /// Grabbing runs only offline. In the held state the order is kill credit, then release or head
    /// slam input, then the break-free timer.
    /// </summary>
    void ManageGrabMoves()
    {
        if (OnlineMultiplayerController.onlineModeOn)
            return;

        switch (CurrentGrabMoveState)
        {
            case GrabMoveState.NONE:
                CheckForGrabAttemptInput();
                break;
            case GrabMoveState.ATTEMPTING_GRAB:
                CheckForEndOfCurrentGrabAttempt();
                break;
            case GrabMoveState.OTHER_RIDER_GRABBED:
                MaintainKillCreditForGrabbedRider();
                CheckForHeadSlamAndRiderReleaseInputs();
                CheckForGrabbedRiderBreaksFree();
                break;
            case GrabMoveState.HEADSLAMMING_GRABBED_RIDER:
                //do nothing until headslam is finished
                break;
        }
    }

    /// <summary>
    /// The grabbed actor is copied before release because ReleaseRiderWereGrabbing clears
    /// actorWeAreGrabbing.
    /// </summary>
    public void CrashActorThatWereGrabbingOnCrash(float crashSpeed)
    {
        if (CurrentGrabMoveState == GrabMoveState.OTHER_RIDER_GRABBED)
        {
            RRActor actorThatWasAlsoCrashing = actorWeAreGrabbing;
            ReleaseRiderWereGrabbing();
            if(actorThatWasAlsoCrashing != null)
                actorThatWasAlsoCrashing.Bike.RayTraceCrashIntoObstacle(crashSpeed, false);
        }
    }

    /// <summary>
    /// Only player-controlled riders start grabs. Example: an attempt at t=30.0 blocks the next one
    /// until after t=30.7, the length of one attempt.
    /// </summary>
    void CheckForGrabAttemptInput()
    {
        if (AssociatedActor.IsPlayerControlled && AssociatedActor.ActorController.Grab.Pressed && CurrentWeaponAllowsGrabMoves())
        {
            if (AssociatedActor.currentCapabilityState == RRActor.CapabilityState.NORMAL && Time.time > momentOfMostRecentGrabAttempt + GrabMoveDuration)
            {
                momentOfMostRecentGrabAttempt = Time.time;

                GeneralCombatController.CancelCurrentCombatAction();

                StartANewGrabMove();
                if (OutgoingGrabAttempted_Event != null)
                    OutgoingGrabAttempted_Event(AssociatedActor);
            }
        }
    }

    /// <summary>
    /// The throwable check comes first so throwables are refused even if they also count as a melee
    /// weapon.
    /// </summary>
    bool CurrentWeaponAllowsGrabMoves()
    {
        WeaponBase currentWeapon = weaponSelector.currentWeaponSelected;

        if (currentWeapon is ThrowableMeleeWeapon)
            return false;
        return currentWeapon is MeleeWeaponBase || currentWeapon is DroppableExplosiveWeapon || currentWeapon is ThanosWeapon;
    }

    /// <summary>
    /// Opens the grab collider on the chosen side and moves a held weapon to the opposite hand so
    /// the grabbing hand is free; the ThanosSnapCombatController weapon is left where it is.
    /// </summary>
    void StartANewGrabMove()
    {
        CurrentGrabMoveState = GrabMoveState.ATTEMPTING_GRAB;

        currentGrabMoveSide = AutoChooseAttackSide();

        bool usingNeopalm = false;
        if (AssociatedActor.IsPlayer)
        {
            ThanosSnapCombatController t = weaponSelector.currentWeaponSelected.GetComponent<ThanosSnapCombatController>();
            if (t)
                usingNeopalm = true;
        }

        if (AssociatedActor.IsPlayer && AssociatedActor.AssociatedPlayer.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.CRY_BABY_ONE_ARM)
            currentGrabMoveSide = AttackSide.RIGHT; //grabbing isnt hindered if the cry baby arm is a weapon, but this is the control scheme: left click grabs with bad hand, right click attacks
        
        if (currentGrabMoveSide == AttackSide.LEFT)
        {
            currentGrabCollider = grabLeftCollider;
            currentGrabCollider.enabled = true;
            if(!usingNeopalm)
                ShiftMeleeWeaponToAppropriateHand(AttackSide.RIGHT);
            AssociatedActor.RiderAnim.GrabAttemptLeft();
        }
        else
        {
            currentGrabCollider = grabRightCollider;
            currentGrabCollider.enabled = true;
            if (!usingNeopalm)
                ShiftMeleeWeaponToAppropriateHand(AttackSide.LEFT);
            AssociatedActor.RiderAnim.GrabAttemptRight();
        }
    }

    /// <summary>
    /// An attempt that has not caught anyone within 0.7 seconds fails and returns the state machine
    /// to NONE.
    /// </summary>
    void CheckForEndOfCurrentGrabAttempt()
    {
        if (Time.time > momentOfMostRecentGrabAttempt + GrabMoveDuration)
        {
            CurrentGrabMoveState = GrabMoveState.NONE;
            if (currentGrabCollider != null)
                currentGrabCollider.enabled = false;
            AssociatedActor.RiderAnim.GrabAttemptFailed();
        }
    }

    /// <summary>
    /// Only acts during an attempt and on rider body areas that are not our own. A valid catch
    /// needs a target that is not already grabbed, is AI or a test dummy, and is not ungrabbable;
    /// an ungrabbable target makes both riders play the break animation at once.
    /// </summary>
    public void GrabbedSomething(Collider thingWeGrabbed)
    {
        if (CurrentGrabMoveState == GrabMoveState.ATTEMPTING_GRAB && thingWeGrabbed.GetComponent<TAGRiderBodyArea>() != null)
        {
            if (!RRMission.IsMissionActuated)
                return;

            if (!dontHurtSelfScript.selfColliders.Contains(thingWeGrabbed))
            {
                RRActor actorWeAreAttemptingToGrab = thingWeGrabbed.GetComponent<TAGRiderBodyArea>().associatedActor;

                bool otherActorNotAlreadyGrabbed = actorWeAreAttemptingToGrab.currentCapabilityState != RRActor.CapabilityState.GRABBED_BY_OTHER_RIDER;
                bool actorIsAI = !actorWeAreAttemptingToGrab.IsPlayer;
                bool actorIsTestDummy = actorWeAreAttemptingToGrab.GetComponent<DEBUGtrailerDummyPlayerActor>();
                if (otherActorNotAlreadyGrabbed && (actorIsAI || actorIsTestDummy) && VulnerableToBeingGrabbed(actorWeAreAttemptingToGrab))
                {
                    actorWeAreGrabbing = actorWeAreAttemptingToGrab;
                    
                    CurrentGrabMoveState = GrabMoveState.OTHER_RIDER_GRABBED;
                    AssociatedActor.Bike.ToggleDisableCosmeticLeanDueToGrab(true);
                    AssociatedActor.RiderAnim.GrabHeldOnOtherRider();

                    momentOfMostRecentRiderGrabSuccess = Time.time;
                    // Must follow the assignment above, since the break-free time is read from the
                    // grabbed actor's stats.
                    timeUntilGrabbedRiderBreaksFree = DetermineTimeTilGrabbedRiderBreaksFree();

                    actorWeAreGrabbing.GrabbedByAnotherRider(currentGrabMoveSide, AssociatedActor, new Vector3(goalXDistanceOfGrabbedRider, 0, 0));
                }
                //if the rider can't be grabbed at all, break the grab right away
                else if (otherActorNotAlreadyGrabbed && (actorIsAI || actorIsTestDummy))
                {
                    AssociatedActor.RiderAnim.GrabBroken();
                    RiderWeAreGrabbingShouldDoBreakGrabAnimation(actorWeAreAttemptingToGrab);
                }
            }
        }
    }

    bool VulnerableToBeingGrabbed(RRActor actorWeAreAttemptingToGrab)
    {
        return !(actorWeAreAttemptingToGrab.actorStats.grabSusceptibility == ActorStats.GrabSusceptibility.UNGRABBABLE);
    }

    /// <summary>
    /// Example: a claim at t=40 lasts 2 seconds, and the next claim comes on the first frame after
    /// t=42, so credit stays on the rider for as long as the grab lasts.
    /// </summary>
    void MaintainKillCreditForGrabbedRider()
    {
        if (Time.time > momentOfMostRecentGrabbedRiderKillCreditClaim + KillCreditTimeOnRiderWereGrabbing)
        {
            momentOfMostRecentGrabbedRiderKillCreditClaim = Time.time;
            actorWeAreGrabbing.HealthTracker.ClaimCreditForKill(AssociatedActor, KillCreditTimeOnRiderWereGrabbing, KillType.Bump);
        }
    }

    /// <summary>
    /// Any attack press slams the held rider; a second grab press lets a player release without
    /// slamming.
    /// </summary>
    void CheckForHeadSlamAndRiderReleaseInputs()
    {
        if (AssociatedActor.ActorController.AttackLeft.Pressed || AssociatedActor.ActorController.AttackRight.Pressed)
            StartCoroutine(HeadSlamAndThenReleaseOtherRider());
        else if (AssociatedActor.IsPlayer && AssociatedActor.ActorController.Grab.Pressed)
            ReleaseRiderWereGrabbing();
    }

    /// <summary>
    /// Our own state, lean and animation are reset even when no rider is held; the release credit
    /// and the other rider's notification need one.
    /// </summary>
    public void ReleaseRiderWereGrabbing()
    {
        CurrentGrabMoveState = GrabMoveState.NONE;
        AssociatedActor.Bike.ToggleDisableCosmeticLeanDueToGrab(false);
        AssociatedActor.RiderAnim.GrabReleased();
        if(actorWeAreGrabbing != null)
        {
            ClaimKillCreditForReleasedGrabbedRider();
            actorWeAreGrabbing.ReleasedFromOtherRidersGrab();
            actorWeAreGrabbing = null;
        }
    }

    void ClaimKillCreditForReleasedGrabbedRider()
    {
        actorWeAreGrabbing.HealthTracker.ClaimCreditForKill(AssociatedActor, KillCreditTimeAfterGrabbedRiderRelease, KillType.Bump);
    }

    /// <summary>
    /// Setting HEADSLAMMING first makes ManageGrabMoves ignore input while the 0.65 second slam
    /// animation plays.
    /// </summary>
    IEnumerator HeadSlamAndThenReleaseOtherRider()
    {
        CurrentGrabMoveState = GrabMoveState.HEADSLAMMING_GRABBED_RIDER;
        if (actorWeAreGrabbing != null)
        {
            AssociatedActor.RiderAnim.HeadSlamGrabbedRider();
            actorWeAreGrabbing.RiderAnim.PlayGetHeadSlammedIntoHandleBars();
        }

        yield return new WaitForSeconds(headSlamDuration); //play anim then move on

        if (actorWeAreGrabbing != null)
        {
            RRExtensionMethods.RRPlay(HeadSlamSound);
            // Assumes this actor has an AssociatedPlayer with a camera.
            CameraShakeScriptNoCoroutines cam = AssociatedActor.AssociatedPlayer.rrCamera.CameraShake;
            if (cam != null)
                cam.DoShakeSimple(5, CamShakeStrengthSlamOtherRiderIntoHandleBars * Vector3.one, CamShakeStrengthWeaponHitOtherActor, 76.3f, .4f);

            ImpactEffectsManager.Instance.DoImpactPause(0, .09f, AssociatedActor.AssociatedPlayer);
            AssociatedActor.ActorController.SetRumble(StunTimeOnDeflectedIfPlayer, 1);

            // Release runs before the damage, so the rider is already free when it takes the hit.
            RRActor actorWeHeadSlammed = actorWeAreGrabbing;
            ReleaseRiderWereGrabbing();
            InflictHeadSlamDamage(actorWeHeadSlammed);
        }
        else ReleaseRiderWereGrabbing();
    }

    /// <summary>
    /// useHandsAsWeapon is on only for the duration of the damage call and switched back off
    /// afterwards.
    /// </summary>
    void InflictHeadSlamDamage(RRActor actorWeHeadSlammed)
    {
        weaponSelector.useHandsAsWeapon = true;
        // Claims 0.4 seconds of credit (4 divided by 10) typed as a weapon kill.
        actorWeHeadSlammed.HealthTracker.ClaimCreditForKill(AssociatedActor, KillCreditTimeAfterGrabbedRiderRelease / 10, KillType.Weapon);

        //if the player has double damage, apply the extra multiplier
        float doubleDmgMultiplier = 1;
        if (AssociatedActor.actorStats.hasDoubleDamageThisMission)
            doubleDmgMultiplier = 2;

        float damageToInflict;

        //but if the actor hurts themselves with their weapon, they deal extra damage, but take some collateral
        if (AssociatedActor.actorStats.HurtSelfAndDo110PercentDmgToEnemy)
        {
            // This variable first holds the self-inflicted amount, applied to ourselves, and is
            // then overwritten with the damage for the target.
            damageToInflict = AssociatedActor.actorStats.selfInflictDamageAmountWhenUsingRazorBlade;
            (AssociatedActor.HealthTracker as PlayerHealthTracker).NonInterruptingDamageAttempt(damageToInflict);
            doubleDmgMultiplier *= 1.25f;
        }

        // Example: with an attack multiplier of 1, double damage (2) and the self-hurt bonus
        // (times 1.25), the slam deals 50 x 1 x 2 x 1.25 = 125.
        damageToInflict = HeadSlamDamageDealt * AssociatedActor.actorStats.currentAttackDamageMultiplier * doubleDmgMultiplier;

        if (AssociatedActor.IsPlayer && AssociatedActor.AssociatedPlayer.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.SANTA)
            damageToInflict = 0;

#region Damage Collider Selection
        // Damage goes to the helmet's collider when the rider wears one, otherwise to the head
        // collider.
        Collider colliderToDamage = actorWeHeadSlammed.helmet != null ? actorWeHeadSlammed.helmet.GetComponent<Collider>() : actorWeHeadSlammed.RiderAttributes.mainHeadCollider;
#endregion

        actorWeHeadSlammed.HealthTracker.DamageDealtAttempt(damageToInflict, AssociatedActor.gameObject, colliderToDamage);
        weaponSelector.useHandsAsWeapon = false;
    }

    /// <summary>
    /// Seconds a grabbed rider stays held: 7 for slow breakers, 4 for quick ones, 0 for
    /// ungrabbable. Unknown values log an error and return 0, which releases the rider on the next
    /// frame.
    /// </summary>
    float DetermineTimeTilGrabbedRiderBreaksFree()
    {
        switch (actorWeAreGrabbing.actorStats.grabSusceptibility)
        {
            case ActorStats.GrabSusceptibility.BREAKS_GRABS_SLOWLY:
                return 7;
            case ActorStats.GrabSusceptibility.BREAKS_GRABS_QUICKLY:
                return 4;
            case ActorStats.GrabSusceptibility.UNGRABBABLE:
                return 0;
            case ActorStats.GrabSusceptibility.NEVER_BREAKS_GRABS:
                return 2147483646;
            default:
                PDLogger.LogErrorFormat(this, "Unimplmented {0}: {1}", actorWeAreGrabbing.actorStats.grabSusceptibility.GetType(), actorWeAreGrabbing.actorStats.grabSusceptibility);
                return 0;
        }
    }

    const float GrabbedRiderGrabBreakAnimDuration = .32f;
    /// <summary>
    /// Example: a quick breaker caught at t=20 breaks free on the first frame after t=24. The state
    /// drops to NONE at once and the attempt timestamp is reset, so a new grab must wait 0.7
    /// seconds, while the actual release waits 0.32 seconds for the break animation.
    /// </summary>
    void CheckForGrabbedRiderBreaksFree()
    {
        if (Time.time > momentOfMostRecentRiderGrabSuccess + timeUntilGrabbedRiderBreaksFree)
        {
            CurrentGrabMoveState = GrabMoveState.NONE;
            momentOfMostRecentGrabAttempt = Time.time;

            AssociatedActor.RiderAnim.GrabBroken();
            RiderWeAreGrabbingShouldDoBreakGrabAnimation(actorWeAreGrabbing);
            StartCoroutine(WaitForBreakFreeAnimThenReleaseGrabbedRider());
        }
    }

    IEnumerator WaitForBreakFreeAnimThenReleaseGrabbedRider()
    {
        yield return new WaitForSeconds(GrabbedRiderGrabBreakAnimDuration);
        ReleaseRiderWereGrabbing();
    }

    void RiderWeAreGrabbingShouldDoBreakGrabAnimation(RRActor actorBeingGrabbed)
    {
        if (currentGrabMoveSide == AttackSide.RIGHT)
            actorBeingGrabbed.RiderAnim.BreakGrabOnRightSide();
        else actorBeingGrabbed.RiderAnim.BreakGrabOnLeftSide();
    }

    public bool InvolvedInGrabbingAnotherRider()
    {
        return CurrentGrabMoveState != GrabMoveState.NONE;
    }

    /// <summary>
    /// Releasing first keeps the held rider from being left in the grabbed state; the attempt
    /// collider is then closed in every case.
    /// </summary>
    public void CancelCurrentGrabMove()
    {
        if (CurrentGrabMoveState == GrabMoveState.OTHER_RIDER_GRABBED)
        {
            ReleaseRiderWereGrabbing();
        }

        CurrentGrabMoveState = GrabMoveState.NONE;
        if (currentGrabCollider != null)
            currentGrabCollider.enabled = false;
    }
    #endregion

    const float WeaponDurabilityLossOnAttackCollision = -7;

    /// <summary>
    /// Handles each collider our swing touches. Colliders without a substance tag, our own
    /// colliders and repeats in the same swing are ignored. Damage, feedback and crit points happen
    /// once per health tracker, then a possible deflect by the target, then the impact effect.
    /// </summary>
    public void OurMeleeWeaponAttackCollision(Collider otherColliderThatWasHit)
    {
        if (otherColliderThatWasHit.GetComponent<TAGSubstance>() == null || dontHurtSelfScript.selfColliders.Contains(otherColliderThatWasHit) || ColliderAlreadyHitDuringThisSwing(otherColliderThatWasHit))
            return;

        collidersHitOnCurrentWeaponSwing.Add(otherColliderThatWasHit);
        var colliderHPCollisionScript = otherColliderThatWasHit.gameObject.GetComponent<HPColliderScript>();
        if (colliderHPCollisionScript != null)
        {
            // If this health tracker was already hit this swing, the hit was deflected or dodged,
            // or the collider is a rider body area, the whole method stops, including the impact
            // effect. AttackDeflectedOrDodged runs before the body-area test, so its events are
            // raised even for a collider that is then skipped.
            if (!healthTrackerScriptsAlreadyOnCurrentWeaponSwing.Contains(colliderHPCollisionScript.HealthTracker) && !AttackDeflectedOrDodged(otherColliderThatWasHit, colliderHPCollisionScript) && otherColliderThatWasHit.GetComponent<TAGRiderBodyArea>()== null)
            {
                bool attackDamageWasBlocked = GeneralCombatController.AttemptToDamageTarget(otherColliderThatWasHit, currentMeleeWeapon);

                healthTrackerScriptsAlreadyOnCurrentWeaponSwing.Add(colliderHPCollisionScript.HealthTracker);


                // Feedback only for the human on this machine: an offline player, or online a
                // locally controlled rider that is not online AI.
                if ((AssociatedActor.IsPlayer && !OnlineMultiplayerController.onlineModeOn) || (OnlineMultiplayerController.onlineModeOn && AssociatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_BY_THIS_COMPUTER && !AssociatedActor.IsOnlineAI))
                {
                    if (currentMeleeWeaponCritAttackState == CriticalAttackState.CRIT_ATTACK_ACTIVE)
                    {
                        CameraShakeScriptNoCoroutines cam = AssociatedActor.AssociatedPlayer.rrCamera.CameraShake;
                        cam.DoShakeSimple(5, 1 * Vector3.one, CamShakeStrengthWeaponHitOtherActorWithCritAttack, 67.3f, .4f);
                        ImpactEffectsManager.Instance.DoImpactPause(CamShakeStrengthWeaponHitOtherActor, CamShakeStrengthWeaponHitOtherActor, AssociatedActor.AssociatedPlayer);
                        AssociatedActor.ActorController.SetRumble(StunTimeOnDeflectedIfPlayer, 1);
                        // A landed player crit is consumed: charging ends and the meter empties.
                        if (AssociatedActor.IsPlayer)
                        {
                            currentMeleeWeaponCritAttackState = CriticalAttackState.CRIT_ATTACK_OVER;
                            GeneralCombatController.EmptyCritAttackMeter();
                        }
                    }
                    else
                    {
                        CameraShakeScriptNoCoroutines cam = AssociatedActor.AssociatedPlayer.rrCamera.CameraShake;
                        cam.DoShakeSimple(5, 1 * Vector3.one, CamShakeStrengthWeaponHitOtherActor, 67.3f, .4f);
                        if (!attackDamageWasBlocked)
                        {
                            ImpactEffectsManager.Instance.DoImpactPause(CamShakeStrengthWeaponHitOtherActor, .09f, AssociatedActor.AssociatedPlayer);
                            AssociatedActor.ActorController.SetRumble(StunTimeOnDeflectedIfPlayer, 1);
                        }
                       else AssociatedActor.ActorController.SetRumble(StunTimeOnDeflectedIfPlayer, .5f);

                        // Meter points come only from non-critical hits; a blocked hit still earns
                        // them but gets a weaker rumble and no impact pause.
                        GeneralCombatController.AddToCriticalAttackPoints(CritAttackPointsEarnedForWeaponAttack);
                    }
                }
            }
            else return;
        }

        //deflect checks
        if (currentMeleeWeaponCritAttackState != CriticalAttackState.CRIT_ATTACK_ACTIVE && currentSwingableMeleeWeapon.CanBeDeflected() && !AssociatedActor.actorStats.HurtSelfAndDo110PercentDmgToEnemy)
        {
            AttackSide attackSideUsedForDeflect = currentAttackSide;
            DeflectCollider possibleEnemyDeflectCollider = otherColliderThatWasHit.GetComponent<DeflectCollider>();
            if (possibleEnemyDeflectCollider != null)
            {
                if (GeneralCombatController.CheckIfOurAttackHitAValidDeflectCollider(possibleEnemyDeflectCollider, healthTrackerScriptsAlreadyOnCurrentWeaponSwing))
                {
                    ReactToOurMeleeAttackDeflected(attackSideUsedForDeflect);
                }
                else return;
            }
        }

        DoMeleeWeaponImpactVisualAndSoundEffect(otherColliderThatWasHit);
    }

    /// <summary>
    /// A deflect returns true without raising events here; the defender raises those from
    /// CollisionOnOurDeflectCollider. A crouch dodge raises dodge events for both riders. Otherwise
    /// the landed or critical-landed event fires and false lets the hit continue.
    /// </summary>
    bool AttackDeflectedOrDodged(Collider otherColliderThatWasHit, HPColliderScript otherColliderHPCollisionScript)
    {
        ////DEFLECT
        if (currentMeleeWeaponCritAttackState != CriticalAttackState.CRIT_ATTACK_ACTIVE && !AssociatedActor.actorStats.HurtSelfAndDo110PercentDmgToEnemy && GeneralCombatController.MeleeCollisionOnBodyPartOfDeflectingOpponent(otherColliderThatWasHit, otherColliderHPCollisionScript))
        {
            return true;
        }

        ////CROUCH DODGE
        if (GeneralCombatController.DidWeHitACrouchingOpponent(otherColliderThatWasHit, otherColliderHPCollisionScript))
        {
            if (OutgoingAttackDodged_Event != null)
                OutgoingAttackDodged_Event(AssociatedActor);

            if (otherColliderHPCollisionScript != null)
            {
                ActorHealthTracker ht = otherColliderHPCollisionScript.HealthTracker as ActorHealthTracker;

                if (ht != null)
                {
                    if (IncomingAttackDodged_Event != null)
                        IncomingAttackDodged_Event(ht.AssociatedActor);
                }
            }
            return true;
        }

        if (currentMeleeWeaponCritAttackState == CriticalAttackState.CRIT_ATTACK_ACTIVE)
        {
            if (CriticalAttackLanded_Event != null)
                CriticalAttackLanded_Event(AssociatedActor);
        }
        else if (OutgoingAttackLanded_Event != null)
            OutgoingAttackLanded_Event(AssociatedActor);

        return false;
    }
    /// <summary>
    /// The effect is placed at the weapon with no rotation unless the struck object's cosmetic
    /// script overrides both through the ref arguments.
    /// </summary>
    void DoMeleeWeaponImpactVisualAndSoundEffect(Collider colliderThatOurWeaponHit)
    {
        Vector3 overridePosition = currentMeleeWeapon.PhysicalWeapon.transform.position;
        Quaternion overrideRotation = Quaternion.identity;
        var cosmeticOnlyScript = colliderThatOurWeaponHit.GetComponent<CosmeticOnlyColliderScript>();
        if (cosmeticOnlyScript != null)
        {
            cosmeticOnlyScript.DetermineDefaultEffectLocationAndRotation(ref overridePosition, ref overrideRotation);
        }

        if (currentMeleeWeaponCritAttackState == CriticalAttackState.CRIT_ATTACK_ACTIVE)
        {
            ImpactEffectsManager.Instance.CreateCriticalMeleeStrikeEffect(currentMeleeWeapon.GetComponent<TAGSubstance>(), colliderThatOurWeaponHit.gameObject.GetComponent<TAGSubstance>(), colliderThatOurWeaponHit.transform, overridePosition, overrideRotation);
        }
        else
        {
            ImpactEffectsManager.Instance.CreateImpactEffect(currentMeleeWeapon.GetComponent<TAGSubstance>(), colliderThatOurWeaponHit.gameObject.GetComponent<TAGSubstance>(), colliderThatOurWeaponHit.transform, overridePosition, overrideRotation);
        }
    }

    bool ColliderAlreadyHitDuringThisSwing(Collider colliderOurWeaponSwingHit)
    {
        return collidersHitOnCurrentWeaponSwing.Contains(colliderOurWeaponSwingHit);
    }

    protected const float StunTimeOnDeflectedIfAI = 1.5f, StunTimeOnDeflectedIfPlayer = .3f;
    /// <summary>
    /// Stuns our own attack and deflect ability for 0.3 seconds as a player or 1.5 as AI; the
    /// camera reaction only appears for the rider controlled on this machine.
    /// </summary>
    public void ReactToOurMeleeAttackDeflected(AttackSide attackSide)
    {
        if (attackSide == AttackSide.LEFT)
            AssociatedActor.RiderAnim.AttackDeflectedLeftSide();
        else AssociatedActor.RiderAnim.AttackDeflectedRightSide();

        AssociatedActor.StunRiderAttackAndDeflectAbility(AssociatedActor.IsPlayer ? StunTimeOnDeflectedIfPlayer : StunTimeOnDeflectedIfAI);

        if (AssociatedActor.IsPlayer)
        {
            if (!OnlineMultiplayerController.onlineModeOn)
                DoSpecialVisualReactionToWeaponDeflect();
            else if (AssociatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_BY_THIS_COMPUTER) //if it's online mode, only do this for our controlled actor, not an online representation of the actor controlled by someone else
                DoSpecialVisualReactionToWeaponDeflect();
        }
    }

    /// <summary>
    /// The incoming collider belongs to an attacker's weapon. Offline, the player's reaction only
    /// plays for deflectable weapons; online, it plays for any weapon on the locally controlled
    /// rider. The deflect count goes up for players only, while both events fire for any rider.
    /// </summary>
    public void CollisionOnOurDeflectCollider(Collider otherColliderThatWasHit)
    {
        var myMCS = otherColliderThatWasHit.GetComponent<MeleeColliderScript>();
        if (myMCS != null)
        {
            if (AssociatedActor.IsPlayer)
            {
                if (!OnlineMultiplayerController.onlineModeOn)
                {
                    if (myMCS.myParentWeaponScript.CanBeDeflected())
                        DoSpecialVisualReactionToWeaponDeflect();
                }
                else if (AssociatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_BY_THIS_COMPUTER)
                    DoSpecialVisualReactionToWeaponDeflect();

                if (Manager<RRStats>.Instance != null)
                    Manager<RRStats>.Instance.DeflectEnemyCountValue++;
            }

            if (OutgoingAttackDeflected_Event != null) //let everyone knew we deflected
                OutgoingAttackDeflected_Event(myMCS.myParentWeaponScript.associatedActor);
            if (IncomingAttackDeflected_Event != null) //let everyone know we deflected THIS person
                IncomingAttackDeflected_Event(AssociatedActor, myMCS.myParentWeaponScript.associatedActor);
        }
    }

    void DoSpecialVisualReactionToWeaponDeflect()
    {
        CameraShakeScriptNoCoroutines cam = AssociatedActor.AssociatedPlayer.rrCamera.CameraShake;
        if (cam != null)
            cam.DoShakeSimple(5, 1 * Vector3.one, CamShakeStrengthWeaponHitOtherActor, 67.3f, .4f);
        // Pauses with 0.1 and 0.08 (0.1 times 4/5).
        ImpactEffectsManager.Instance.DoImpactPause(CamShakeStrengthWeaponHitOtherActor, CamShakeStrengthWeaponHitOtherActor * 4 / 5, AssociatedActor.AssociatedPlayer);
    }

    /// <summary>
    /// A bike on the wrong side of the kick ends the method with no effect. Bikes held in a grab,
    /// or whose rider is grabbing, take no kick but still get the impact effect, as do non-bike
    /// objects.
    /// </summary>
    public void KickedSomething(Transform kickColliderObj, GameObject thingThatWasKicked)
    {
        if (!dontHurtSelfScript.selfColliders.Contains(thingThatWasKicked.GetComponent<Collider>()))
        {
            RRBike otherBike = thingThatWasKicked.GetComponent<RRBike>();
            if (otherBike != null) 
            {
                if (BikeWeKickedIsOnCorrectAttackSide(currentAttackSide, thingThatWasKicked.transform.position))
                {
                    if(!ActorInvolvedInAGrab(otherBike.AssociatedActor))
                    {
                        // Credit is claimed before any other reaction, so a crash caused by the
                        // kick is attributed to us for 4.5 seconds.
                        otherBike.AssociatedActor.HealthTracker.ClaimCreditForKill(AssociatedActor, TimeAfterKickToGetKillCredit, KillType.Kick);

                        if (AssociatedActor.IsPlayer)
                        {
                            // Players earn 10 meter points per bike kicked; a critical kick also
                            // empties the meter and marks the other bike for the crit kick
                            // reaction.
                            GeneralCombatController.AddToCriticalAttackPoints(CritAttackPointsEarnedForKickingBike);

                            if (currentKickCritAttackState == CriticalAttackState.CRIT_ATTACK_ACTIVE)
                            {
                                currentKickCritAttackState = CriticalAttackState.CRIT_ATTACK_OVER;
                                GeneralCombatController.EmptyCritAttackMeter();
                                otherBike.isBeingCritKicked = true;
                                otherBike.bikeOnBikeCollider.checkWhoWeAreCollidingWithForCritKickOrKickStartup();
                            }
                        }

                        //referencing each specific bike was letting the bike flip AWAY from the kick. this instead ensures the bike will always flip TOWARD the kick
                        Vector3 bikeToLeanWhileDropping;
                        if (currentAttackSide == AttackSide.RIGHT)
                            bikeToLeanWhileDropping = AssociatedActor.Bike.bikeTransform.right;
                        else bikeToLeanWhileDropping = -AssociatedActor.Bike.bikeTransform.right;

                        otherBike.WeWereKicked(bikeToLeanWhileDropping, currentAttackSide, false);

                        // Tells the kicked rider which side of us it is on, using our
                        // vehicle-space test.
                        otherBike.AssociatedActor.RiderAnim.AttemptToPlayKickedAnimation(ToOurRight(otherBike.bikeTransform));

                        if (OutgoingAttackLanded_Event != null)
                            OutgoingAttackLanded_Event(AssociatedActor);

                        // Position sync for the kicked bike is triggered only by the machine
                        // controlling the kicker.
                        if (OnlineMultiplayerController.onlineModeOn && AssociatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_BY_THIS_COMPUTER)
                            otherBike.AssociatedActor.myMultiplayerActorControllerScript.myPlayer_SyncPositionScript.BikeWasKicked();

                        //this visual effect only applies to the player's perspective:
                        if (AssociatedActor.IsPlayer)
                        {
                            //for online play, if the player didn't kick a bike, don't shake their camera
                            if (!OnlineMultiplayerController.onlineModeOn || AssociatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_BY_THIS_COMPUTER)
                            {
                                AssociatedActor.AssociatedPlayer.rrCamera.StartCameraDynamicZoomoutBecauseWeKickedSomeone(otherBike.transform);
                                CameraShakeScriptNoCoroutines cam = AssociatedActor.AssociatedPlayer.rrCamera.CameraShake;
                                if (cam != null)
                                    cam.DoShakeSimple(5, 1 * Vector3.one, CamShakeAmount_KickedOtherBike, 67.3f, .4f);
                            }
                        }
                    }
                }
                else return;
            }

            //impact visual effects
            if (kickColliderObj.GetComponent<TAGSubstance>() != null && thingThatWasKicked.GetComponent<TAGSubstance>() != null)
            {
                ImpactEffectsManager.Instance.CreateImpactEffect(kickColliderObj.GetComponent<TAGSubstance>(), thingThatWasKicked.GetComponent<TAGSubstance>(), thingThatWasKicked.transform, kickColliderObj.position, kickColliderObj.rotation);
            }
        }
    }

    /// <summary>
    /// Uses the bike's local space with strict comparisons, so a bike exactly on our centre line,
    /// or a kick with side NONE, never counts as a hit.
    /// </summary>
    bool BikeWeKickedIsOnCorrectAttackSide(AttackSide kickSide, Vector3 positionOfBikeWeKicked)
    {
        Vector3 vehicleSpaceBikePosition = AssociatedActor.Bike.transform.InverseTransformPoint(positionOfBikeWeKicked);
        if (kickSide == AttackSide.LEFT)
            return vehicleSpaceBikePosition.x < 0;
        else if (kickSide == AttackSide.RIGHT)
            return vehicleSpaceBikePosition.x > 0;
        else return false;
    }

    /// <summary>
    /// Checks both directions: the actor is being held, or the actor's own script is in any grab
    /// state.
    /// </summary>
    bool ActorInvolvedInAGrab(RRActor actor)
    {
        return actor.currentCapabilityState == RRActor.CapabilityState.GRABBED_BY_OTHER_RIDER || actor.UnchangingElements.myMeleeCombatScript.CurrentGrabMoveState != MeleeCombatScript.GrabMoveState.NONE;
    }

    /// <summary>
    /// Sorts the shared list in place but does not prune destroyed or inactive entries first,
    /// unlike AutoChooseAttackSide.
    /// </summary>
    public Transform GetClosestPotentialTarget()
    {
        if (potentialMeleeTargets.Count == 0)
            return null;

        potentialMeleeTargets.Sort(CompareDistanceToPlayer); //we don't know anthing about ordering the list, so lets sort by closest

        return potentialMeleeTargets[0];
    }
}
