/*
 * Attaches a jump-jet pack to an actor's bike and runs its thrust, fuel and thruster effects.
 * SetupJumpJets must run first: it parents the pack to the bike, spawns left and right copies of
 * both thruster effects with their lights, and sets the flag Update checks. Without that flag the
 * component turns itself off. For actors not controlled over the network, Update reads input: a
 * press with fuel left and the recharge delay passed sets jumpJetsOn and schedules a one-off
 * velocity burst for the next physics step. FixedUpdate then applies steady force while the button
 * is held, burning fuel, until release, loss of driving, the step cap or an empty tank ends it. AI
 * and remote online bikes use separate methods that only play or stop the effects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BradaNo.Tools;

public class JumpJetsScript : MonoBehaviour
{
    [SerializeField]
    [Tooltip("The collider that gets enabled when we run out of fuel and the jump jets fall off")]
    private Collider detachedCollider = null;

    [SerializeField]
    private Rigidbody jumpJetsRigidbody = null;

    [Tooltip("The sound effect that will play when we fire the jump jets.")]
    [SerializeField]
    private AudioSource jumpJetsAudio = null;

    [Tooltip("When we first activate our jump jets, this effect will play to signify a massive initial force.")]
    [SerializeField]
    private ParticleSystem BigThrusterEffect = null;

    [SerializeField]
    [Tooltip("After we've activated our jump jets, and the big initial thrust has passed, this effect will appear to signify a gradual upward thrust as we sink to the ground.")]
    private ParticleSystem SmallThrusterEffect = null;

    [SerializeField]
    [Tooltip("Where our left thruster effect will appear.")]
    private Transform ThrusterLocationLeft = null;

    [SerializeField]
    [Tooltip("Where our right thruster effect will appear.")]
    private Transform ThrusterLocationRight = null;

    /// <summary>
    /// Caps one burst at 40 physics steps. At a 0.02 s fixed step, for example, that is 0.8 seconds
    /// of continuous thrust.
    /// </summary>
    const int FixedUpdatesBeforeAutoShutoff = 40;
    /// <summary>
    /// Set to the cap on each activation and lowered by one in every FixedUpdate that applies
    /// force; reaching zero ends the burst.
    /// </summary>
    int remainingFixedUpdatesTilAutoShutoff = 0;
    /// <summary>
    /// Time.time when the last burst ended. A new burst needs Time.time to exceed this plus
    /// JumpJetRechargeTime.
    /// </summary>
    float momentOfEndOfMostRecentJumpJet = 0;

    [SerializeField]
    [Tooltip("The imediate velocity change we make when we first tap the jump jet button")]
    float initJumpJetForce = 10;

    [SerializeField]
    [Tooltip("The imediate forward velocity change we make when we first tap the jump jet button")]
    float initJumpJetForwardThrust = 30;

    [SerializeField]
    [Tooltip("This amount of force is applied every fixed update, while we continue to hold down the jump jet button after our initial button press")]
    float extraJumpJetForce = 10;

    /// <summary>
    /// Fuel runs on a 0-1 scale, where 1 is a full tank. Each thrust step subtracts this times
    /// fixedDeltaTime, so one second of thrust burns 5%, and a full 40-step burst at 0.02 s burns
    /// 0.05 × 0.02 × 40 = 0.04.
    /// </summary>
    const float FuelPercentageLossPerSecond = 0.05f;
    /// <summary>
    /// The offline float and the online ObscuredFloat are separate and never copied into each
    /// other, so fuel written in one mode is not seen in the other.
    /// </summary>
    float fuelPercentageRemaining;
    CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat fuelPercentageRemaining_online;

    /// <summary>
    /// Every fuel read and write in this class goes through this property, which picks the backing
    /// field by onlineModeOn at the moment of access.
    /// </summary>
    float FuelPercentageRemaining
    {
        get 
        {
            if (OnlineMultiplayerController.onlineModeOn) 
            { return fuelPercentageRemaining_online; }
            else 
            { return fuelPercentageRemaining; }
        }
        set 
        {
            if (OnlineMultiplayerController.onlineModeOn) 
            { fuelPercentageRemaining_online = value;}
            else 
            { fuelPercentageRemaining = value;}
        }
    }

    /// <summary>
    /// Seconds that must pass after a burst ends before the next press is accepted.
    /// </summary>
    float JumpJetRechargeTime = 1f;

    RRActor associatedActor;
    RRActorController actorController;
    bool jumpJetsOn = false;
    RRBike bike;
    Rigidbody bikeRigidbody;
    /// <summary>
    /// Set only by SetupJumpJets; Update depends on it because every cached actor and bike
    /// reference stays null until then.
    /// </summary>
    bool jumpJetsSetup = false;

    /// <summary>
    /// Filled by SetupThrusterEffects. Each light is taken from the ParticleSystemLightScript on
    /// its spawned effect, so these stay null if that effect prefab is unassigned.
    /// </summary>
    ParticleSystem BigThrustLeft;
    Light BigThrustLeftLight;
    ParticleSystem BigThrustRight;
    Light BigThrustRightLight;
    ParticleSystem SmallThrustLeft;
    Light SmallThrustLeftLight;
    ParticleSystem SmallThrustRight;
    Light SmallThrustRightLight;

    void Update()
    {
        if (!jumpJetsSetup) 
        {
            PDLogger.Log(this, "These jump jets were not setup. This is probably a freestanding prefab in the scene. Disabling.");
            enabled = false;
            return;
        }

        // Network-controlled copies read no input here; their effects come from the Multiplayer
        // methods instead.
        if (OnlineMultiplayerController.onlineModeOn && associatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_OVER_NETWORK) 
        { return;}

        CheckForNormalJumpJetsInput();
    }

    void FixedUpdate()
    {
        // jumpJetsOn is set by CheckForNormalJumpJetsInput and cleared inside
        // ModulateContinuousJumpJetForce, so force is only applied between those two points.
        if (jumpJetsOn) 
        {
            ModulateContinuousJumpJetForce();
        }
    }

    ///IN MANY OF THE FOLLOWING 'SETUP' METHODS, WE'RE SETTING ISKINEMATIC = TRUE AND INTERPOLATION TO NONE
    ///THIS IS BECAUSE WE WANT TO AVOID NON-KINEMATIC 'INTERPOLATED' OBJECTS SPAWNING INTO THE SCENE, CAUSING THE MOST HORRIBLE PHYSICS JITTER IMAGINABLE...

    #region SetupMethods

    public void SetupJumpJets (RRActor actorWithJumpJets)
    {
        // Every other method uses the references cached here, so this must run before the
        // component is actuated or updated.
        jumpJetsSetup = true;
        associatedActor = actorWithJumpJets;
        actorController = associatedActor.ActorController;
        bikeRigidbody = associatedActor.Bike.Rigidbody;
        bike = associatedActor.Bike;

        // The collider stays off and the rigidbody kinematic while attached, so the pack rides the
        // bike without colliding with it; DetachJumpJets reverses both.
        detachedCollider.enabled = false;
        jumpJetsRigidbody.isKinematic = true;
        jumpJetsRigidbody.interpolation = RigidbodyInterpolation.None;
        // Positioning first puts the pack on the bike, so the effects spawned next appear at the
        // thruster points there before being parented to the pack.
        PositionJumpJetsOnActor();
        SetupThrusterEffects();
        // Relies on SetupThrusterEffects having filled all four light fields.
        TurnoffThrusterLights();

        // Only players get a full tank and a HUD display. Online, only the player controlled by
        // this computer shows the display.
        if (associatedActor.IsPlayer)
        {
            FuelPercentageRemaining = 1;
            if (OnlineMultiplayerController.onlineModeOn)
            {
                if (associatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_BY_THIS_COMPUTER)
                {
                    associatedActor.AssociatedPlayer.rrHUD.ToggleJumpJetDisplay(true);
                }
            }
            else
            {
                associatedActor.AssociatedPlayer.rrHUD.ToggleJumpJetDisplay(true);
            }
            
        }
    }

    /// <summary>
    /// Turns the pack into a loose physics object. It restores the bike's vertical drag and
    /// unparents the pack. It gives the pack the bike's current velocity so it falls away instead
    /// of stopping dead. It enables its collider and deactuates it, which stops coroutines and
    /// disables updates. Clearing associatedActor.jumpJets lets a later JUMPJET pickup spawn a
    /// fresh pack.
    /// </summary>
    public void DetachJumpJets()
    {
        bike.SuspendVerticalDragForceBecauseOfJumpJets = false;
        transform.parent = null;
        jumpJetsRigidbody.isKinematic = false;
        jumpJetsRigidbody.interpolation = RigidbodyInterpolation.Interpolate;
        jumpJetsRigidbody.velocity = associatedActor.Bike.Rigidbody.velocity;
        detachedCollider.enabled = true;
        RRDeactuate();
        associatedActor.jumpJets = null;
        associatedActor.AssociatedPlayer.rrHUD.ToggleJumpJetDisplay(false);
    }

    void PositionJumpJetsOnActor()
    {
        // Parents to the bike attributes' transform at its jump-jet offset, with rotation matched
        // to that transform.
        transform.parent = associatedActor.Bike.rrBikeAttributes.transform;
        transform.localPosition = associatedActor.Bike.rrBikeAttributes.JumpJetsOffest;
        transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Each assigned effect prefab is instantiated twice, at the left and right thruster
    /// transforms, then parented to the pack so it follows the bike. A missing prefab logs a
    /// warning and leaves its two instances and lights null.
    /// </summary>
    void SetupThrusterEffects()
    {
        if (BigThrusterEffect)
        {
            BigThrustLeft = Instantiate(this.BigThrusterEffect);
            BigThrustLeft.transform.position = this.ThrusterLocationLeft.position;
            BigThrustLeft.transform.rotation = this.ThrusterLocationLeft.rotation;
            BigThrustLeft.transform.parent = this.transform;
            BigThrustLeftLight = BigThrustLeft.GetComponent<ParticleSystemLightScript>().associatedLight;

            BigThrustRight = Instantiate(this.BigThrusterEffect);
            BigThrustRight.transform.position = this.ThrusterLocationRight.position;
            BigThrustRight.transform.rotation = this.ThrusterLocationRight.rotation;
            BigThrustRight.transform.parent = this.transform;
            BigThrustRightLight = BigThrustRight.GetComponent<ParticleSystemLightScript>().associatedLight;
        }
        else 
        {PDLogger.LogWarning(this, "The big thruster effect isn't setup for our jump jets!");}

        if (SmallThrusterEffect)
        {
            SmallThrustLeft = Instantiate(this.SmallThrusterEffect);
            SmallThrustLeft.transform.position = this.ThrusterLocationLeft.position;
            SmallThrustLeft.transform.rotation = this.ThrusterLocationLeft.rotation;
            SmallThrustLeft.transform.parent = this.transform;
            SmallThrustLeftLight = SmallThrustLeft.GetComponent<ParticleSystemLightScript>().associatedLight;

            SmallThrustRight = Instantiate(this.SmallThrusterEffect);
            SmallThrustRight.transform.position = this.ThrusterLocationRight.position;
            SmallThrustRight.transform.rotation = this.ThrusterLocationRight.rotation;
            SmallThrustRight.transform.parent = this.transform;
            SmallThrustRightLight = SmallThrustRight.GetComponent<ParticleSystemLightScript>().associatedLight;
        }
        else 
        {PDLogger.LogWarning(this, "The small thruster effect isn't setup for our jump jets!");}
    }

    void TurnoffThrusterLights()
    {
        BigThrustLeftLight.enabled = false;
        BigThrustRightLight.enabled = false;
        SmallThrustLeftLight.enabled = false;
        SmallThrustRightLight.enabled = false;
    }
    #endregion

    #region PlayerInput

    void CheckForNormalJumpJetsInput()
    {
        // Ignored while a burst is already running or while the actor is not actuated.
        if (!jumpJetsOn && associatedActor.IsParticipantRRActuated)
        {
            // A bike with infinite jump jets can fire even with an empty tank.
            if (FuelPercentageRemaining > 0 || bike.infiniteJumpJetsForBike)
            {
                // Every condition must hold: the recharge delay has passed, the actor can drive,
                // is on the bike and is player-controlled, and the button was pressed this frame.
                if (Time.time > momentOfEndOfMostRecentJumpJet + JumpJetRechargeTime && actorController.AssociatedActor.CanDrive && !associatedActor.Bike.IsKnockedOffBike && actorController.AssociatedActor.IsPlayerControlled && actorController.JumpJets.Pressed)
                {
                    jumpJetsAudio.RRPlay(true);
                    jumpJetsOn = true;
                    // Drag stays suspended until the burst ends in ModulateContinuousJumpJetForce
                    // or the pack detaches.
                    bike.SuspendVerticalDragForceBecauseOfJumpJets = true;
                    remainingFixedUpdatesTilAutoShutoff = JumpJetsScript.FixedUpdatesBeforeAutoShutoff;
                    // The burst is deferred to the next physics step so the velocity change lands
                    // in the physics update rather than mid-frame.
                    StartCoroutine(ApplyInitJumpJetThrustAtNextFixedUpdate());

                    BigThrustLeft.Play();
                    BigThrustRight.Play();
                    // The big effect's lights are reset to full intensity instead of being
                    // enabled, while the small effect's lights are switched on and stay on until
                    // the burst ends.
                    BigThrustLeftLight.GetComponent<LightFadeScript>().ResetLightToInitIntensity();
                    BigThrustRightLight.GetComponent<LightFadeScript>().ResetLightToInitIntensity();

                    SmallThrustLeft.Play();
                    SmallThrustRight.Play();
                    SmallThrustLeftLight.enabled = true;
                    SmallThrustRightLight.enabled = true;

                    if (OnlineMultiplayerController.onlineModeOn) 
                    {
                        // Sends the fuel level at activation to the server.
                        associatedActor.myMultiplayerActorControllerScript.CallCmdTellServerITurnedOnJumpJets(FuelPercentageRemaining);
                    }
                }
            }
        }
    }
    #endregion

    #region AIJumpJets
    /// <summary>
    /// Plays only the audio and the small continuous effect, with no force or fuel use. The null
    /// check skips everything when the small effect prefab was not assigned.
    /// </summary>
    public void PlayAIJumpJets()
    {
        if (SmallThrustLeft != null)
        {
            jumpJetsAudio.RRPlay(true);
            SmallThrustLeft.Play();
            SmallThrustRight.Play();
            SmallThrustLeftLight.enabled = true;
            SmallThrustRightLight.enabled = true;
        }
    }

    /// <summary>
    /// Also used to stop the effects when a player's tank runs dry offline.
    /// </summary>
    public void DisableAIJumpJets()
    {
        if (jumpJetsAudio != null)
        {
            jumpJetsAudio.Stop();
        }
        if (SmallThrustLeft != null)
        {
            SmallThrustLeft.Stop();
            SmallThrustRight.Stop();
            SmallThrustLeftLight.enabled = false;
            SmallThrustRightLight.enabled = false;
        }
    }
    #endregion

    #region MultiplayerJumpJets

    /// <summary>
    /// Mirrors a remote bike's burst on this computer: audio and small effects start now, and big
    /// effects start a physics step later to match when the local burst applies its initial
    /// velocity.
    /// </summary>
    public void MultiplayerTurnOnJumpJetsOnClientComputers()
    {
        jumpJetsAudio.RRPlay(true);
        StartCoroutine(MultiplayerShowInitialJumpJetsOnClientBike());
        MultiplayerShowFinalJumpJetsOnClientBike();
    }

    /// <summary>
    /// Stops only audio and the small effects. The big effects are left to finish on their own, as
    /// at the end of a local burst.
    /// </summary>
    public void MultiplayerTurnOffJumpJetsOnClientComputers()
    {
        jumpJetsAudio.Stop();
        SmallThrustLeft.Stop();
        SmallThrustRight.Stop();
        SmallThrustLeftLight.enabled = false;
        SmallThrustRightLight.enabled = false;
    }

    IEnumerator MultiplayerShowInitialJumpJetsOnClientBike()
    {
        yield return new WaitForFixedUpdate();
        BigThrustLeft.Play();
        BigThrustRight.Play();
        BigThrustLeftLight.GetComponent<LightFadeScript>().ResetLightToInitIntensity();
        BigThrustRightLight.GetComponent<LightFadeScript>().ResetLightToInitIntensity();
    }

    void MultiplayerShowFinalJumpJetsOnClientBike()
    {
        SmallThrustLeft.Play();
        SmallThrustRight.Play();
        SmallThrustLeftLight.enabled = true;
        SmallThrustRightLight.enabled = true;
    }
    #endregion

    /// <summary>
    /// Adds initJumpJetForce along the bike's up axis and initJumpJetForwardThrust along its
    /// forward axis straight to velocity, so mass has no effect. With the defaults that is +10 up
    /// and +30 forward.
    /// </summary>
    IEnumerator ApplyInitJumpJetThrustAtNextFixedUpdate()
    {
        yield return new WaitForFixedUpdate();
        bikeRigidbody.velocity += bikeRigidbody.transform.up * initJumpJetForce + bikeRigidbody.transform.forward * initJumpJetForwardThrust;
    }

    void ModulateContinuousJumpJetForce()
    {
        //If we start running out of fuel, or aren't allowed to drive, or the player lets go, we disable our jump jets...
        if (actorController.AssociatedActor.IsPlayer && actorController.JumpJets.IsDown && FuelPercentageRemaining > 0 && actorController.AssociatedActor.CanDrive && remainingFixedUpdatesTilAutoShutoff > 0)
        {
            // ForceMode.Acceleration ignores mass, and the same extraJumpJetForce is used up and
            // forward. With the default 10 and a 0.02 s step, each step adds 0.2 along each axis.
            bikeRigidbody.AddForce(bikeRigidbody.transform.up * extraJumpJetForce + bikeRigidbody.transform.forward * extraJumpJetForce, ForceMode.Acceleration);
            remainingFixedUpdatesTilAutoShutoff -= 1;
            if (!bike.infiniteJumpJetsForBike)
            {
                FuelPercentageRemaining -= FuelPercentageLossPerSecond * Time.fixedDeltaTime;
            }
            // Offline, an empty tank detaches the pack at once, and the end-of-burst branch below
            // is skipped. Online the pack stays attached, and the fuel check fails on the next
            // step, which ends the burst through the branch below.
            if (FuelPercentageRemaining <= 0 && !OnlineMultiplayerController.onlineModeOn) 
            { jumpJetsOn = false; DisableAIJumpJets(); DetachJumpJets();}

            associatedActor.AssociatedPlayer.rrHUD.UpdateJumpJetFuelDisplay(FuelPercentageRemaining);
        }
        else
        {
            // Any failed condition ends the burst. That includes the actor not being a player, so
            // AI actors never get continuous force. The recorded time starts the recharge delay.
            jumpJetsOn = false;
            bike.SuspendVerticalDragForceBecauseOfJumpJets = false;
            momentOfEndOfMostRecentJumpJet = Time.time; 
            jumpJetsAudio.Stop();
            SmallThrustLeft.Stop();
            SmallThrustRight.Stop();
            SmallThrustLeftLight.enabled = false;
            SmallThrustRightLight.enabled = false;

            if (OnlineMultiplayerController.onlineModeOn) 
            {
                // Reports the fuel left at shutoff to the server.
                associatedActor.myMultiplayerActorControllerScript.CallCmdTellServerITurnedOffJumpJets(FuelPercentageRemaining);
            }
        }
    }

    public void ResetJumpJetFuel (float newFuelAmount)
    {
        // Zeroed first, so any actor not controlled by this computer ends with an empty tank. Only
        // the local actor receives newFuelAmount, on the same 0-1 scale, and a HUD update.
        FuelPercentageRemaining = 0;
        if (associatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_BY_THIS_COMPUTER)
        {
            FuelPercentageRemaining = newFuelAmount;
            associatedActor.AssociatedPlayer.rrHUD.UpdateJumpJetFuelDisplay(FuelPercentageRemaining);
        }
    }

    public void AddToJumpJetFuel (int percentToAdd)
    {
        // Converts a 0-100 percentage to the 0-1 fuel scale and caps it at a full tank. For
        // example, 0.7 plus 50 gives 1.2, which is capped to 1.
        FuelPercentageRemaining += percentToAdd * 0.01f;
        if (FuelPercentageRemaining > 1)
            FuelPercentageRemaining = 1;

        associatedActor.AssociatedPlayer.rrHUD.UpdateJumpJetFuelDisplay(FuelPercentageRemaining);
    }

    #region RRActuation

    public bool IsRRActuated { get; private set; }
    /// <summary>
    /// Both actuation methods are idempotent and always return true. Deactuating also stops
    /// coroutines, which cancels any initial burst still waiting for the next physics step.
    /// </summary>
    public bool RRActuate()
    {
        if (IsRRActuated)
            return true;

        this.enabled = true;
        IsRRActuated = true;
        return true;
    }

    public bool RRDeactuate()
    {
        if (!IsRRActuated)
            return true;

        StopAllCoroutines();
        this.enabled = false;
        IsRRActuated = false;
        return true;
    }
    #endregion
}
