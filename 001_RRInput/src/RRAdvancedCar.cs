/*
 * Wraps an RRCar as a race participant and mirrors each lifecycle stage onto the car and its
 * health tracker. Initialize validates references, takes over the health tracker, spawns damage
 * flames and registers the car; actuate and deactuate do the same for the active list. Each stage
 * updates the static list before raising its event, then forwards the call to thisCar. A coroutine
 * polls player road positions while the car is alive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BradaNo.Tools;
using BradaNo.Tools.Presentation;
using UnityEngine;

/// <summary>
/// Static events and lists here are declared with new, so they hide the base participant ones and
/// only carry advanced cars.
/// </summary>
public class RRAdvancedCar : RRParticipant {
    public static new event Action<RRAdvancedCar> AdvancedCarInitializing_Event;
    public static new event Action<RRAdvancedCar> AdvancedCarTearingDown_Event;
    /// <summary>
    /// Starts with room for 20 cars. List.Add does not reject duplicates, so each successful
    /// initialize needs exactly one teardown to keep this list accurate.
    /// </summary>
    private static List<RRAdvancedCar> allInitialized = new List<RRAdvancedCar>(20);
    private static ReadOnlyCollection<RRAdvancedCar> allInitializedRO;
    public static new ReadOnlyCollection<RRAdvancedCar> AllInitialized
    {
       // AsReadOnly wraps the live list rather than copying it, so the one cached wrapper still
       // shows every later Add and Remove.
       get {
        // Avoid GC spike in ReadOnlyCollection each time accessed
        if (allInitializedRO == null)
            allInitializedRO = allInitialized.AsReadOnly();
        return allInitializedRO;
        }
    }
    public static new event Action<RRAdvancedCar> AdvancedCarActuating_Event;
    public static new event Action<RRAdvancedCar> AdvancedCarDeactuating_Event;
    // list that always shows just the active participants
    private static List<RRAdvancedCar> allActuated = new List<RRAdvancedCar> (20);
    private static ReadOnlyCollection<RRAdvancedCar> allActuatedRO;
    public static new ReadOnlyCollection<RRAdvancedCar> AllActive
    {
       get {
        // Avoid GC spike in ReadOnlyCollection each time accessed
        if (allActuatedRO == null)
            allActuatedRO = allActuated.AsReadOnly();
        return allActuatedRO;
        }
    }
    [Tooltip("Drag Our Car Script here")]
    [PDHeader("General Advanced Car Setup")]
    public RRCar thisCar;
    [Tooltip("Is this a log truck?")]
    public bool isALogTruck;
    [Tooltip("Locations where flames will burst out of our car when it's taken a lot of damage.")]
    public Transform[] damagedFlameLocations;
    /// <summary>
    /// Filled by SetupCarDamagedFlameEffects, one entry per damagedFlameLocations entry, at the
    /// same index.
    /// </summary>
    private ParticleSystem[] damagedFlameEffects;
    [Tooltip("Whether this advanced car uses rubberbanding - IMPORTANT TO STOP THESE FROM BUNCHING UP TOGETHER!")]
    public bool applyRubberbanding = true;
    [Tooltip("Speed if this car does not use rubberbanding")]
    public float maxSpeedIfNoRubberbanding = 80;
    [Tooltip("Our indicator will float on top of the car's head using this offset. Bigger cars will need bigger offsets.")]
    [SerializeField]
    float IndicatorVerticalOffset = 3.5f;
    [PDHeader("AI General Setup - NOT FOR RUNOVER CARS")]
    [Tooltip("Whether this car engages its enemies")]
    public bool doesNotAttack;
    [Tooltip("Whether this car attempts to avoid traffic")]
    public bool doesNotAvoidTraffic;
    [Tooltip("If checked, car will try to stay in their lane")]
    public bool stayInLane;
    [Tooltip("Audio source for attack audio")]
    public AudioSource attackAudio;
    [Tooltip("Audio clip will be chosen at random from this list")]
    public List<AudioClip> attackAudioClips;
    [PDHeader("AI Driving Variables - NOT FOR RUNOVER CARS")]
    public float maxPredictedSteeringBeforeBraking = 0.05f;
    public float maxSpeedOnTurns = 90f;
    public int numberOfRoadNodesToLookAheadForSlowingOnTurns = 30;
    public float additionalSteeringMultiplier = 1.3f;
    public float speedReductionPerSteeringAmount = 10;
    [PDHeader("AI Debug Variables - NOT FOR RUNOVER CARS")]
    public float debugPredictedSteering;
    public int debugSlowdownLookAheadIndex;
    [PDHeader("Attack Variables - NOT FOR RUNOVER CARS")]
    public float timeBetweenAttacks=1.5f;
    public float lengthOfAttack=0.8f;
    [PDHeader("Debug Variables")]
    public bool DEBUG_runningStayNearPlayerRoutine;

    public bool DEBUG_withinGasPedalMagnetingDistanceOfTarget;
    public bool DEBUG_gasPedalMagneting;

    public float DEBUG_actualForwardSpeed;
    public float DEBUG_actualGasPedal;
    public float DEBUG_actualMotortorque;
    public float DEBUG_actualBraketorque;

    public float DEBUG_speedWithRubberBandingButNoModifiers;
    public float DEBUG_participantSeperationSpeedModifier; // whether our general speed is being moderated by being closer or further from our target player
    public float DEBUG_missionPartSpeedAdjust; // mission part
    public float DEBUG_difficultyLevelSpeedModifier; // game mode speed modifier
    public float DEBUG_speedTryingToAchieve;

    /// <summary>
    /// Seconds between passes of the loop in ShutDownIfTooFarBehindPlayerLoop.
    /// </summary>
    private const float TimeBetweenChecksForTooFarBehindPlayers = 4.0f;
    

    public override void OnDrawGizmos() {
        base.OnDrawGizmos();
        
        // Every entry of damagedFlameLocations must be assigned, or reading its position throws
        // while gizmos are drawn.
        for (int i=0; i<damagedFlameLocations.Length; i++){
            Gizmos.DrawIcon(damagedFlameLocations[i].position, "flameGizmo.png", false);
        }
        
    }

    protected override bool AttemptRRInitializeParticipant() {
        base.AttemptRRInitializeParticipant();

        // Validation runs before the assignment below, because it checks HealthTrackerScript and
        // that field is cleared right after.
        if (!ValidateReferences())
            return false;
        
        HealthTracker = HealthTrackerScript;  // this just sets it back to null later, cuz we just don't need the script anymore!
        HealthTrackerScript = null;
        HealthTracker.RRInitializeHealthTracker(this);
        VehicleTransform = transform;

        SetupCarDamagedFlameEffects();
        // The car joins AllInitialized before the event fires and before the car initializes, so
        // handlers already find it in the list.
        allInitialized.Add(this);

        if (AdvancedCarInitializing_Event != null)
            AdvancedCarInitializing_Event(this);
        thisCar.RRInitializeCar(this);

        return true;
    }

    bool ValidateReferences() {
        // On a missing reference the object is deactivated and false is returned, so none of the
        // later setup steps run.
        if (thisCar==null) {
            PDLogger.LogWarningFormat(this, "RRAdvancedCar '{0}' is missing reference to car in object.", name);
            RRUtility.ErrorPause();
            gameObject.SetActive(false);
            return false;
        }

        if (HealthTrackerScript == null) {
            PDLogger.LogWarningFormat(this, "RRAdvancedCar '{0}' is missing reference to health tracker. Deactivating.", name);
            RRUtility.ErrorPause();
            gameObject.SetActive(false);
            return false;
        }

        return true;
    }

    protected override void AttemptRRTeardownParticipant() {
        // Mirrors initialize: the list entry is removed before the event, so handlers no longer
        // find this car in AllInitialized.
        HealthTracker.RRTeardownHealthTracker();
        allInitialized.Remove(this);

        if (AdvancedCarTearingDown_Event != null)
            AdvancedCarTearingDown_Event(this);
        thisCar.RRTeardownCar();
    }

    protected override bool AttemptRRInitializeParticipantForScene() {
        base.AttemptRRInitializeParticipantForScene();
        thisCar.RRInitializeCarForScene();
        // Scene setup goes to the car first and then sets the default indicator texture.
        AttemptToSetDefaultIndicatorTexture();

        return true;
    }

    protected override bool AttemptRRTeardownParticipantForScene() {
        base.AttemptRRTeardownParticipantForScene();
        thisCar.RRTeardownCarForScene();

        return true;
    }
 

    protected override bool AttemptRRActuateParticipant() 
    {
        base.AttemptRRActuateParticipant();

        HealthTracker.RRActuateHealthTracker();
        allActuated.Add(this);

        if (AdvancedCarActuating_Event != null)
            AdvancedCarActuating_Event(this);
        thisCar.RRActuateCar();

        return true;
    }

    protected override void AttemptRRDeactuateParticipant() {
        // Stops every coroutine on this component before the health tracker, active list and car
        // are deactuated.
        StopAllCoroutines();
        HealthTracker.RRDeactuateHealthTracker();
        allActuated.Remove(this);

        if (AdvancedCarDeactuating_Event != null)
            AdvancedCarDeactuating_Event(this);
        thisCar.RRDeactuateCar();

    }

    /// <summary>
    /// The mesh is drawn at the given pose, but OnDrawGizmos draws the flame icons at the markers'
    /// real world positions, not relative to that pose.
    /// </summary>
    public void DrawGizmos(Vector3 position, Quaternion rotation) {
        MeshFilter meshFilter = thisCar.carMeshGameObject.GetComponent<MeshFilter>();

        Gizmos.DrawMesh(meshFilter.sharedMesh, position, rotation);
        OnDrawGizmos();

        return;
    }

    public override bool InitializeMultiIndicator() {
        // When the base setup fails, the offset is never applied and false is passed on.
        // VehicleTransform must already be set by participant initialization.
        if (!base.InitializeMultiIndicator()) return false;

        MultiIndicator.SetTransformToFollow(VehicleTransform, IndicatorVerticalOffset);
        return true;
    }

    /// <summary>
    /// Needs SetupCarDamagedFlameEffects to have run. Systems that are already playing are skipped,
    /// so repeated calls do not restart flames or their audio.
    /// </summary>
    public void PlayDamagedEffects(){
        for (int i=0; i<damagedFlameEffects.Length; i++){
            if (!damagedFlameEffects[i].isPlaying){
                damagedFlameEffects[i].Play();
                // A flame's audio is optional and only plays if the prefab instance carries an
                // AudioSource.
                AudioSource flameAudio = damagedFlameEffects[i].GetComponent<AudioSource>();
                if (flameAudio != null)
                    flameAudio.Play();
            } // end effects playing check
        } // end loop
    }

    /// <summary>
    /// Waits one second once if the car or its AI controller is missing. It then polls every two
    /// seconds until a mission exists.
    /// </summary>
    protected override IEnumerator ShutDownIfTooFarBehindPlayerLoop() {
        // wait for our car to be initialize, and wait for the current mission to be available
        if (thisCar==null || !thisCar.AIController){
            yield return new WaitForSeconds(1.0f);
        }
        
        RRMission mission = RRGameMode.Current.CurrentMission;
        while (mission==null){
            yield return new WaitForSeconds(2.0f);
            mission = RRGameMode.Current.CurrentMission;
        }
        
        // ok, we're initialized.  run over player cars and mission part cars can not shut down
        if (this is RRRunOverPlayerCar)
            yield break;
        
        if (RRGameMode.Current.CurrentMission.IsMissionParticipant(this))
            yield break;
        
        
        while (HealthTracker.isAlive){
            
            // Passes without an AI controller skip the scan but still wait out the interval.
            if (thisCar.AIController!=null){  
                // first try to find the player that's leading
                int numberOfCarsIsTargetPlayerLeading = int.MaxValue;  // the minimum of all players
                int numberOfCarsIsTargetPlayerTrailing = 0;  // the maximum of all players
                
                ReadOnlyCollection<RRPlayer> gamePlayers = RRGameMode.Current.Players;
                // Scans every player's next road node index. For players at nodes 12 and 40 the
                // leading value ends at 12 and the trailing value at 40. With no players they stay
                // int.MaxValue and 0.
                for (int playerIndex=0; playerIndex<gamePlayers.Count; playerIndex++){
                    int nextRoadNodeOfPlayer = gamePlayers[playerIndex].actor.RoadPosition.NextNodeIndex;
                    if (numberOfCarsIsTargetPlayerLeading>nextRoadNodeOfPlayer)
                        numberOfCarsIsTargetPlayerLeading = nextRoadNodeOfPlayer;
                    if (numberOfCarsIsTargetPlayerTrailing<nextRoadNodeOfPlayer)
                        numberOfCarsIsTargetPlayerTrailing = nextRoadNodeOfPlayer;
                }
            }
            // The loop ends once HealthTracker.isAlive turns false, checked once per interval.
            yield return new WaitForSeconds(TimeBetweenChecksForTooFarBehindPlayers);
            
        }  // end is alive loop
    }

    private void SetupCarDamagedFlameEffects() {
        // An empty location array gives an empty effect array, so PlayDamagedEffects then does
        // nothing.
        damagedFlameEffects = new ParticleSystem[damagedFlameLocations.Length];
        for (int i=0; i<damagedFlameLocations.Length; i++){
            damagedFlameEffects[i] = Instantiate(Manager<RROverseer>.Instance.GeneralData.AdvancedCarFirePrefab);
            // Each instance is parented to the marker's parent and copies the marker's local pose,
            // so it sits where the marker is, as its sibling, and moves with the car.
            damagedFlameEffects[i].transform.SetParent(damagedFlameLocations[i].parent);
            damagedFlameEffects[i].transform.localPosition = damagedFlameLocations[i].localPosition;
            damagedFlameEffects[i].transform.localRotation = damagedFlameLocations[i].localRotation;
        }
    }

    /// <summary>
    /// ContextMenu lets the base snapping be triggered from this component's inspector menu.
    /// </summary>
    [ContextMenu("Snap To Nearest Road Node")]
    protected override void SnapToNearestRoadNode() {
        base.SnapToNearestRoadNode();
    }
}
