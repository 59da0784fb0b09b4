/*
 * Keeps a pool of pre-created, inactive vehicles for each configured group and, while actuated,
 * reactivates them one at a time on road nodes near the players, with caps on how many are alive
 * per group and in total. RRInitializeSummonMaster builds the pools by cloning each scene
 * reference, and also spawns the static placements. RRActuateSummonMaster enables Update, which
 * every fourth frame runs SummonDynamicObjects. That pass prunes dead participants, checks caps
 * and timers, and asks AttemptToMoveInactiveObjectToSummonPosition to place a candidate via
 * FindViableSummonPoint. RRDeactuateSummonMaster hides everything and stops updates;
 * RRTeardownSummonMaster tears participants down and clears the pools so initialization can run
 * again.
 */
using System.Collections.Generic;
using BradaNo.Tools;
using UnityEngine;

/// <summary>
/// Master summoner that spawns a list of cars/bikes as well as handle tracking of living RRActors
/// currently created, so that only a maximum amount are alive at any given time
/// NOTE:   THIS IS THE NON-PREFAB WAY, WHERE YOU SET VEHICLE REFERENCES.  CONSIDER BELOW:
///           MASTER SUMMONER:                  Single thing to spawn: array of explicit objects, some of which will actually be prefabs
///           NON-MASTER SUMMONER:         Single thing to spawn: SERIALIZED REFERENCE to actual prefab
/// </summary>
public class RRSummonerMaster : MonoBehaviour {
  public enum RelativeSummonPosEnum {
    BehindAllPlayers,
    InFrontOfAllPlayers,
    NotSummonedAtAll      // This is what you're using if you never want to summon this vehicle
  }

  /// <summary>
  /// Per-group settings; being a struct, each container keeps its own copy taken at initialization,
  /// so later edits to the list do not reach running containers.
  /// </summary>
  [System.Serializable]
  public struct RRSummonedObjectGroup {
    [Tooltip("If we want this summoner to summon its objects after a set duration from the scene start time, this is how long it will wait.")] public float timeToWaitBeforeAutoSummon;
    [Tooltip("How much time we'll wait between 'summoning' each object in our list")] public float timeBetweenSummons;
    [Tooltip("Which bike/car we should spawn")] public RRParticipant vehicleToSpawn;
    /// <summary>
    /// A value of 0 makes initialization skip this group entirely, giving it no container.
    /// </summary>
    [Tooltip("How many of this vehicle are we going to summon")] public float howManyToSummon;
    [Tooltip("INCLUDES ADVANCED CARS TOO! This variable makes sure that only a certain number of LIVING RRactors or RRAdvancedCars, from THIS summoner, are in the scene at the same time")] public int MaxSummonableActorsAliveAllowed;
    [Tooltip("Our objects will either be summoned in front of all of the player-controlled bikes or behind them all.")] public RelativeSummonPosEnum RelativeSummonPosition;
  }

  /// <summary>
  /// A vehicle instantiated once at its road placement and actuated with the summoner; it never
  /// counts against the summon caps.
  /// </summary>
  [System.Serializable]
  public class RRStaticPlacedObject {
    [Tooltip("Which bike/car we should spawn")] public RRParticipant vehicleToSpawn;
    [Tooltip("The place to spawn the object")] public RoadPlacement roadPlacement;
  }

  #region Variables
  [SerializeField, Tooltip("Determines how many dynamically-summoned living RRParticipants (actors and advance cars) are allowed at one time.  Once this number is hit, no one else will be summoned until a dynamically summoned entity dies.")] public int totalMaxSummonableAliveAllowed = 5;
  [SerializeField, Tooltip("When we're going to summon an object, we'll scan to see if it hits one of these layers, to ensure that we're not trying to summon something over a chasm")]
  LayerMask LayersToLandOn;
  [SerializeField, Tooltip("When we're going to summon an object, we'll check for objects on this layer to see if they're going to block our summon.")]
  LayerMask SpawnBlockingLayers;

  [SerializeField] List<RRSummonedObjectGroup> SummonedObjects = new List<RRSummonedObjectGroup>();
  [SerializeField] List<RRStaticPlacedObject> StaticPlacedObjects = new List<RRStaticPlacedObject>();

  /// <summary>
  /// Runtime state for one group: ParticipantsAsGameObjects is the fixed pool (scene reference plus
  /// clones), while rrParticipantsSummonedFromThisSummoner holds only those summoned and not yet
  /// found dead.
  /// </summary>
  public class RRSummonedObjectGroupContainer {
    public RRSummonedObjectGroup SummonedObjectGroup;
    public float timeLastSummonOccurred;
    public List<RRParticipant> rrParticipantsSummonedFromThisSummoner = new List<RRParticipant>();
    public List<GameObject> ParticipantsAsGameObjects = new List<GameObject>();
  }
  /// <summary>
  /// One container per group with a nonzero count, plus one extra for startingEnemies when that
  /// list is non-empty.
  /// </summary>
  public List<RRSummonedObjectGroupContainer> containersForSummonedObjectGroups = new List<RRSummonedObjectGroupContainer>();
  List<RRParticipant> staticParticipants = new List<RRParticipant>();

  [SerializeField, Tooltip("Pre-summoned enemies should be listed here if they should count toward the max allowed alive enemies")] List<RRParticipant> startingEnemies;

  /// <summary>
  /// Node offsets for choosing summon nodes: the in-front one is added to the player's next node
  /// along with a speed term, and the behind ones are subtracted from the player's previous node.
  /// </summary>
  const int RoadNodesBetweenPlayerAndInFrontSummonNode = 27;
  const int RoadNodesBetweenPlayerAndBehindSummonNodePlayerLooking = 7;
  const int RoadNodesBetweenPlayerAndBehindSummonNodePlayerNotLooking = 3;
  /// <summary>
  /// Extra nodes FindViableSummonPoint may try past the desired one: with 3, a desired index of 40
  /// tests nodes 40 through 43.
  /// </summary>
  int NodesToTryInFrontIfDesiredNodeIsntClear = 3;
  #endregion Variables

  #region Setup

  /// <summary>
  /// Count shared by all containers of summoned participants believed alive; raised on each summon
  /// and for each starting enemy, lowered when SummonDynamicObjects finds one dead, and reset to
  /// zero on teardown.
  /// </summary>
  int currentTotalLivingSummonables;
  #endregion Setup

  #region Unity Events

  private void Awake() {
    // RRActuateSummonMaster and RRDeactuateSummonMaster later toggle enabled, which is what starts
    // and stops the Update-driven summoning.
    enabled = isActiveAndEnabled;

  }

  /// <summary>
  /// Frame counter for throttling; Update runs SummonDynamicObjects on frames 4, 8, 12 and so on.
  /// </summary>
  int updatesSoFar;

  /// <summary>
  /// Index into the players list that decides which player in-front summons of cars are placed
  /// near; advanced after each successful placement and wrapped to 0 at the player count.
  /// </summary>
  int targetPlayerToSummonNear;

  void Update() {
    updatesSoFar++;
    if(updatesSoFar % 4 == 0) {
      SummonDynamicObjects();
    }
  }

  /// <summary>
  /// Previews each static placement in the editor with actor mesh gizmos or advanced-car gizmos,
  /// skipping entries with no vehicle or a nodeIndex of 0; it also assigns restrictToMission from
  /// the parent RRMission.
  /// </summary>
  protected virtual void OnDrawGizmos() {
    for(int i = 0; i < StaticPlacedObjects.Count; i++) {
      RRStaticPlacedObject staticPlacedObject = StaticPlacedObjects[i];
      staticPlacedObject.roadPlacement.restrictToMission = GetComponentInParent<RRMission>();
      if(staticPlacedObject.vehicleToSpawn != null && staticPlacedObject.roadPlacement.nodeIndex > 0) {
        RRActor asActor = staticPlacedObject.vehicleToSpawn as RRActor;
        if(asActor != null) {
          asActor.DrawActorMeshGizmos(staticPlacedObject.roadPlacement.worldPlacement.position, staticPlacedObject.roadPlacement.worldPlacement.rotation);
        } else {
          if(staticPlacedObject.vehicleToSpawn as RRAdvancedCar != null) {
            (staticPlacedObject.vehicleToSpawn as RRAdvancedCar).DrawGizmos(staticPlacedObject.roadPlacement.worldPlacement.position, staticPlacedObject.roadPlacement.worldPlacement.rotation);
          }
        }
      }
    }
  }

  // This moves our summoned objects so they're easier to lay out
  void OnValidate() {
    for(int i = 0; i < SummonedObjects.Count; i++) {
      var summonedObject = SummonedObjects[i];
      if(summonedObject.vehicleToSpawn != null) {
        if(summonedObject.vehicleToSpawn.IsPrefab()) {
          PDLogger.LogErrorFormat("Slot index {0} of the summoner has a prefab reference. You should only have scene objects referenced. Mission Name: " + transform.parent.name, i);
        } else {
          // Stacks the referenced scene objects downward by slot, so slot 2 sits at y = -6.
          summonedObject.vehicleToSpawn.transform.position = new Vector3(0f, i * -3f, 0f);
        }
      }
    }

    // Only warns here; initialization runs the same check with destruction enabled.
    CheckForUnmanagedParticipants(false);
  }

  /// <summary>
  /// Warns about any ACTOR participants in our hierarchy that are not referenced in our call to spawn.  This could otherwise make it so that we're not accurately tracking how many enemies are alive in a scene (causing even more out of control situations).
  /// </summary>
  void CheckForUnmanagedParticipants(bool destroyUnmanaged) {
    // Includes inactive children, since pooled participants are deactivated.
    var allParticipants = GetComponentsInChildren<RRParticipant>(true);
    for(int i = 0; i < allParticipants.Length; i++) {
      bool isMatching = false;
      for(int j = 0; j < SummonedObjects.Count; j++) {
        // A participant counts as managed only when some group's vehicleToSpawn is that exact
        // object; static placements and startingEnemies are not consulted.
        isMatching |= SummonedObjects[j].vehicleToSpawn == allParticipants[i];
      }
      if(!isMatching) {
        string missionName = "Unknown";
        var missions = GetComponentsInParent<RRMission>(true);
        if(missions.Length > 0) {
          missionName = missions[0].Name.Value;
        }
        Debug.LogWarning("Participant " + allParticipants[i].name + " is parented under summoner " + name + ", in mission " + missionName + " but the summoner is not configured to manage it.", allParticipants[i].gameObject);
        if(destroyUnmanaged) {
          // Unity defers Destroy to the end of the frame, so the object still exists for the rest
          // of this call.
          Destroy(allParticipants[i].gameObject);
        }
      }
    }
  }
  #endregion Unity Events
  #region RRTriggering

  public bool IsSummonMasterRRInitialized {
    get; private set;
  }

  /// <summary>
  /// Repeat calls return true without rebuilding the pools. The flag is set before the work, and
  /// nothing in the attempt clears it, so the first call also returns true.
  /// </summary>
  public bool RRInitializeSummonMaster() {
    if(IsSummonMasterRRInitialized) {
      return true;
    } else {
      IsSummonMasterRRInitialized = true;
      AttemptRRInitializeSummonMaster();
      return IsSummonMasterRRInitialized;
    }
  }

  protected void AttemptRRInitializeSummonMaster() {
    InitializeDynamicObjects();
    InitializeStaticObjects();

    // Our initial summoned enemies work by setting up a container then plopping our existing entity into said container while 
    // incrementing our live count.  We don't ever need to call 'initialize' or 'setup' on it because it's already done.
    if(startingEnemies.Count > 0) {
      // This container's SummonedObjectGroup keeps default values, so its
      // MaxSummonableActorsAliveAllowed of 0 makes SummonDynamicObjects skip summoning from it; it
      // exists so that dead starting enemies get pruned and lower the living count.
      RRSummonedObjectGroupContainer container = new RRSummonedObjectGroupContainer();
      container.ParticipantsAsGameObjects = new List<GameObject>();

      containersForSummonedObjectGroups.Add(container);

      for(int i = 0; i < startingEnemies.Count; i++) {
        var startingEnemy = startingEnemies[i];
        container.rrParticipantsSummonedFromThisSummoner.Add(startingEnemy);
        currentTotalLivingSummonables++;
      }
    }
  }

  void InitializeDynamicObjects() {
    // Runs before any cloning, so only authored children are checked, and unmanaged ones are
    // destroyed.
    CheckForUnmanagedParticipants(true);

    int i = 0;
    for(int j = 0; j < SummonedObjects.Count; j++) {
      var summonObject = SummonedObjects[j];
      // Groups with a count of 0 get no container and never summon.
      if(summonObject.howManyToSummon == 0) {
        continue;
      }

      if(summonObject.vehicleToSpawn == null) {
        PDLogger.LogErrorFormat(this, "Slot index {0} of the master summoner has a null entry for vehicle.", j);
        RRUtility.ErrorPause();
        // Returning here also skips every later group, leaving them without containers; the caller
        // still initializes the static objects.
        return;
      }

      if(summonObject.vehicleToSpawn.IsPrefab()) {
        PDLogger.LogErrorFormat(this, "Slot index {0} of the master summoner has a prefab reference. You should only have scene objects referenced.", j);
        RRUtility.ErrorPause();
        return;
      }

      RRSummonedObjectGroupContainer container = new RRSummonedObjectGroupContainer();
      container.SummonedObjectGroup = summonObject;
      // With 0, the first summon waits only on timeToWaitBeforeAutoSummon and on
      // timeBetweenSummons measured from mission time 0.
      container.timeLastSummonOccurred = 0f;
      container.ParticipantsAsGameObjects.Add(summonObject.vehicleToSpawn.gameObject);
      containersForSummonedObjectGroups.Add(container);
      // The scene reference is the first pool entry, so only howManyToSummon - 1 clones are made:
      // a count of 4 yields three clones.
      for(int k = 0; k < (summonObject.howManyToSummon - 1);k++) {
        // Clones start far below the level at y = -9000, spread by the clone counter i that runs
        // across all groups: the first clone gets x and z of 2 times a random 100 to 599.
        Vector3 summonLocation = new Vector3(((i + 2) * Random.Range(100, 600)), -9000f, ((i + 2) * Random.Range(100, 600)));
        GameObject summonedObjectGameObject = (GameObject)Instantiate(summonObject.vehicleToSpawn.gameObject, summonLocation, transform.rotation);

        // parent us under the summoner so we're to make it easier to edit when we're in Unity.
        summonedObjectGameObject.transform.parent = transform;

        // INITIALIZE THE PARTICIPANT!
        RRParticipant summonedRRObject = summonedObjectGameObject.GetComponent<RRParticipant>();
        summonedRRObject.RRInitializeParticipant(null);
        summonedRRObject.RRInitializeParticipantForScene();

        // Make sure we're off, because RRInitialize turns us on.  This is also important because the summoner master does other checks if summonedRRObject is turned on or not
        summonedRRObject.gameObject.SetActive(false);
        // Assign our summon position
        summonedRRObject.summonedPositionRelativeToPlayers = summonObject.RelativeSummonPosition;

        // A clone joins only the pool here; it enters rrParticipantsSummonedFromThisSummoner once
        // it is actually summoned.
        container.ParticipantsAsGameObjects.Add(summonedRRObject.gameObject);
        i++;
      }

      // INITIALIZE THE PARTICIPANT!
      summonObject.vehicleToSpawn.RRInitializeParticipant(null);
      summonObject.vehicleToSpawn.RRInitializeParticipantForScene();

      // The scene reference is initialized after its clones, so they are instantiated from it
      // before its own initialization; it is then hidden like them.
      summonObject.vehicleToSpawn.gameObject.SetActive(false);
    }
  }

  void InitializeStaticObjects() {
    for(int i = 0; i < StaticPlacedObjects.Count; i++) {
      var staticObj = StaticPlacedObjects[i];
      // Each placement instantiates a copy at the placement pose and keeps it active; the
      // referenced object itself is left as is.
      GameObject staticGameObj = Instantiate(staticObj.vehicleToSpawn.gameObject, staticObj.roadPlacement.worldPlacement.position, staticObj.roadPlacement.worldPlacement.rotation);

      // INITIALIZE THE PARTICIPANT!
      RRParticipant placedParticipantPart = staticGameObj.GetComponent<RRParticipant>();
      placedParticipantPart.RRInitializeParticipant(null);
      placedParticipantPart.RRInitializeParticipantForScene();

      placedParticipantPart.gameObject.SetActive(true);

      // Tracked only for actuation and teardown, never toward the summon caps.
      staticParticipants.Add(placedParticipantPart);
    }
  }
  #endregion RRTriggering

  #region RRTeardown

  public void RRTeardownSummonMaster() {
    // Does nothing unless initialized; clearing the flag lets RRInitializeSummonMaster rebuild
    // everything later.
    if(!IsSummonMasterRRInitialized) {
      return;
    }
    Debug.Log("Tearing Down summoner master.");

    IsSummonMasterRRInitialized = false;
    for(int i = 0; i < staticParticipants.Count; i++) {
      staticParticipants[i].RRTeardownParticipantForScene();
      staticParticipants[i].RRTeardownParticipant();
    }

    for(int i = 0; i < containersForSummonedObjectGroups.Count; i++) {
      for(int j = 0; j < containersForSummonedObjectGroups[i].ParticipantsAsGameObjects.Count; j++) {
        // Pool entries destroyed elsewhere compare equal to null under Unity's object equality and
        // are skipped.
        if(containersForSummonedObjectGroups[i].ParticipantsAsGameObjects[j] != null) {
          RRParticipant rrparticipant = containersForSummonedObjectGroups[i].ParticipantsAsGameObjects[j].GetComponent<RRParticipant>();
          rrparticipant.RRTeardownParticipantForScene();
          rrparticipant.RRTeardownParticipant();
        }
      }
    }

    staticParticipants.Clear();
    containersForSummonedObjectGroups.Clear();
    // The containers, including the startingEnemies one, are discarded, so the living count
    // restarts at zero.
    currentTotalLivingSummonables = 0;
  }

  #endregion RRTeardow

  #region Actuation

  public bool IsSummonMasterRRActuated {
    get; private set;
  }

  public void RRActuateSummonMaster() {
    if(IsSummonMasterRRActuated) {
      return;
    }
    IsSummonMasterRRActuated = true;

    // Static placements come alive at once; pooled vehicles are actuated only one at a time as
    // SummonDynamicObjects places them, after enabled turns Update on below.
    for(int i = 0; i < staticParticipants.Count; i++) {
      staticParticipants[i].RRActuateParticipant();
    }

    // Don't have to do anything with our groups of stuff, cars are spawned in via the 'spawndynamicobjects'

    enabled = true;
  }

  public void RRDeactuateSummonMaster() {
    if(!IsSummonMasterRRActuated) {
      return;
    }
    IsSummonMasterRRActuated = false;

    for(int i = 0; i < staticParticipants.Count; i++) {
      staticParticipants[i].RRDeactuateParticipant();
    }

    for(int i = 0; i < containersForSummonedObjectGroups.Count; i++) {
      for(int j = 0; j < containersForSummonedObjectGroups[i].ParticipantsAsGameObjects.Count; j++) {
        // Every pooled object is deactuated and hidden whether or not it was summoned, which
        // returns it to the inactive pool; the tracked lists and the living count are left
        // unchanged.
        RRParticipant rrparticipant = containersForSummonedObjectGroups[i].ParticipantsAsGameObjects[j].GetComponent<RRParticipant>();
        rrparticipant.RRDeactuateParticipant();
        rrparticipant.gameObject.SetActive(false);
      }
    }

    // Stops Update, so no summoning happens until the summoner is actuated again.
    enabled = false;
  }
  #endregion Actuation

  #region Private Functions

  /// <summary>
  /// Scans forward from desiredNodeIndex, trying at most NodesToTryInFrontIfDesiredNodeIsntClear
  /// extra nodes and never going past the second-to-last node. It returns the first node that
  /// passes every test below, or -999 when none do.
  /// </summary>
  int FindViableSummonPoint(int desiredNodeIndex, IList<RoadNode> roadNodes, Object summonedObject) {
    int lastIndex = desiredNodeIndex + NodesToTryInFrontIfDesiredNodeIsntClear;
    lastIndex = Mathf.Min(lastIndex, roadNodes.Count - 2);

    for(int i = desiredNodeIndex; i <= lastIndex; i++) {
      RaycastHit hit;
      // Ground test: a 6-unit ray cast down from 3 units above the node, so ground must lie within
      // 3 units above or below it.
      if(Physics.Raycast(roadNodes[i].position + 3f * Vector3.up, Vector3.down, out hit, 6f, LayersToLandOn)) {
        // We've hit our road

        var hitSomething = Physics.OverlapSphere(hit.point, 8f, SpawnBlockingLayers);
        // And no one's blocking it
        if(hitSomething.Length > 0) {
          // Any collider on SpawnBlockingLayers within 8 units of the ground point rejects this
          // node.
          continue;
        } else {
          // Test no spawn zones
          bool inNoSpawnZone = false;
          // Rejects the node if the hit point lies inside the box bounds of any NoSpawnZone in
          // AllInstances.
          var noSpawnZones = NoSpawnZone.AllInstances;
          for(int j = 0; j < noSpawnZones.Count; j++) {
            if(noSpawnZones[j].BoxCollider.bounds.Contains(hit.point)) {
              inNoSpawnZone = true;
              break;
            }
          }

          if(inNoSpawnZone) {
            continue;
          }

          // hacky test for if the road ends within the next 15 nodes
          bool willEncounterChasm = false;
          // Repeats the ground test on the following nodes, from i + 1 up to but not including
          // min(i + 15, last index); for i = 10 on a long road that covers nodes 11 to 24, and any
          // miss rejects node i.
          for(int lastChasmTestIndex = Mathf.Min(i + 15, roadNodes.Count - 1), j = i + 1; j < lastChasmTestIndex; j++) {
            RaycastHit roadTest;
            if(!Physics.Raycast(roadNodes[j].position + 3f * Vector3.up, Vector3.down, out roadTest, 6f, LayersToLandOn)) {
              willEncounterChasm = true;
              break;
            }
          }
          if(willEncounterChasm) {
            continue;
          }

          return i;
        }
      }
    }

    // Sentinel that AttemptToMoveInactiveObjectToSummonPosition checks to mean nothing is summoned
    // this time.
    return -999;
  }

  int GetRoadNodeIndexForInFrontOfProvidedPlayer(RRPlayer targetPlayer, int desiredRoadNodesInFrontOfFarthestPlayer, Object summonedObject, bool isAlternatePath = false) {
    float flatSpeed = 0f;
    int roadPosIndex = targetPlayer.actor.RoadPosition.NextNodeIndex;
    // Speed is clamped to 1..100, so the look-ahead term ceil(20 * speed * 0.1) adds between 2 and
    // 200 nodes.
    flatSpeed = Mathf.Clamp(targetPlayer.actor.Bike.ForwardSpeed, 1f, 100f);

    RoadNode[] nodesToSearch;
    // The caller indexes the returned node in the array chosen by the same alternate-path flag, so
    // both must use the same choice.
    if (isAlternatePath) {
      nodesToSearch = Manager<RRSceneManager>.Instance.mainRoadWithAltPaths.nodes;
    } else {
      nodesToSearch = Manager<RRSceneManager>.Instance.mainRoad.nodes;
    }

    // Example: next node 100, offset 27 and speed 30 give 100 + 27 + 60 = 187, which is then
    // clamped to the range 6 to length - 2 before searching.
    int desiredNodeIndex = Mathf.Clamp(roadPosIndex + desiredRoadNodesInFrontOfFarthestPlayer + Mathf.CeilToInt(20 * flatSpeed * 0.1f), 6, nodesToSearch.Length - 2);
    return FindViableSummonPoint(desiredNodeIndex, nodesToSearch, summonedObject);
  }

  int GetRoadNodeIndexForBehindPlayersSummonNode(Object summonedObject, bool isAlternatePath = false) {
    int roadPositionNodeToUse = int.MaxValue;
    var players = RRGameMode.Current.Players;
    // With several players, one picked at random anchors the summon; the Min against int.MaxValue
    // just takes that player's previous node index.
    if(players.Count > 1) {
      int rand = Random.Range(0, players.Count);
      roadPositionNodeToUse = Mathf.Min(roadPositionNodeToUse, players[rand].actor.RoadPosition.PrevNodeIndex);
    } else {
      roadPositionNodeToUse = Mathf.Min(roadPositionNodeToUse, players[0].actor.RoadPosition.PrevNodeIndex);
    }

    // Starts 3 nodes behind and never below 0: a previous node of 50 gives 47.
    int desiredBackwardNode = Mathf.Max(0, roadPositionNodeToUse - RoadNodesBetweenPlayerAndBehindSummonNodePlayerNotLooking);


    RoadNode[] nodesToSearch;
    if (isAlternatePath) {
      nodesToSearch = Manager<RRSceneManager>.Instance.mainRoadWithAltPaths.nodes;
    } else {
      nodesToSearch = Manager<RRSceneManager>.Instance.mainRoad.nodes;
    }

    desiredBackwardNode = Mathf.Min(desiredBackwardNode, nodesToSearch.Length - 2);
    Vector3 desiredPoint = nodesToSearch[desiredBackwardNode].position;
    // If the camera check on that point returns false, the summon moves farther back using the
    // 7-node offset, so 50 gives 43.
    if(!RRUtility.IsPointNotOnCamera_Simple(desiredPoint)) {
      desiredBackwardNode = Mathf.Max(0, roadPositionNodeToUse - RoadNodesBetweenPlayerAndBehindSummonNodePlayerLooking);
    }

    return FindViableSummonPoint(desiredBackwardNode, nodesToSearch, summonedObject);
  }
  #endregion Private Functions

  bool AttemptToMoveInactiveObjectToSummonPosition(GameObject objectToSummon, RRSummonedObjectGroup RRSummonerGroup) {
    // Default used when the object has neither an RRActor with an AIBikeController nor an RRCar;
    // node 5 is then used as-is, without FindViableSummonPoint.
    int summonNodeIndex = 5;

    RRActor summonedObjectActor = objectToSummon.GetComponent<RRActor>();
    RRCar summonedObjectCar = objectToSummon.GetComponent<RRCar>();
    bool canDriveOnAlternateRoute = false;
    if (summonedObjectActor != null && summonedObjectActor.AIBikeController != null) {
      // Only AI bikes can use the alternate-path node array; cars always search mainRoad.
      canDriveOnAlternateRoute = summonedObjectActor.AIBikeController.IsDrivingOnAlternateRoute;
      if (RRSummonerGroup.RelativeSummonPosition == RRSummonerMaster.RelativeSummonPosEnum.InFrontOfAllPlayers) {
        var players = RRGameMode.Current.Players;
        // Actors pick a random target player for in-front summons, while cars reuse the
        // round-robin index as it stands.
        targetPlayerToSummonNear = Random.Range(0, players.Count);
        summonNodeIndex = GetRoadNodeIndexForInFrontOfProvidedPlayer(RRGameMode.Current.Players[targetPlayerToSummonNear], RoadNodesBetweenPlayerAndInFrontSummonNode, objectToSummon, canDriveOnAlternateRoute);
      } else {
        summonNodeIndex = GetRoadNodeIndexForBehindPlayersSummonNode(objectToSummon, canDriveOnAlternateRoute);
      }
    } else if (summonedObjectCar != null) {
      if (RRSummonerGroup.RelativeSummonPosition == RRSummonerMaster.RelativeSummonPosEnum.InFrontOfAllPlayers) {
        summonNodeIndex = GetRoadNodeIndexForInFrontOfProvidedPlayer(RRGameMode.Current.Players[targetPlayerToSummonNear], RoadNodesBetweenPlayerAndInFrontSummonNode, objectToSummon);
      } else {
        summonNodeIndex = GetRoadNodeIndexForBehindPlayersSummonNode(objectToSummon);
      }
    }

    // Keeps the shared index within the current player count.
    if(targetPlayerToSummonNear >= RRGameMode.Current.Players.Count) {
      targetPlayerToSummonNear = 0;
    }


    if(summonNodeIndex != -999) {
      // Each successful placement advances the index, so the next in-front car summon targets the
      // next player.
      targetPlayerToSummonNear++;
      if(targetPlayerToSummonNear >= RRGameMode.Current.Players.Count) {
        targetPlayerToSummonNear = 0;
      }

      // output values
      Vector3 summonPosition = Vector3.one;
      Quaternion summonRotation;

      RoadNode[] nodesToSearch = Manager<RRSceneManager>.Instance.mainRoad.nodes;
      if (canDriveOnAlternateRoute) {
        nodesToSearch = Manager<RRSceneManager>.Instance.mainRoadWithAltPaths.nodes;
      }

      // The cross product of road direction and normal points across the road; it is scaled by a
      // random -8 to 8 units for a lateral offset.
      var sideOffset = Vector3.Cross(nodesToSearch[summonNodeIndex].direction, nodesToSearch[summonNodeIndex].normal) * Random.Range(-8f, 8);
      summonPosition = nodesToSearch[summonNodeIndex].position + sideOffset;
      // Faces along the road, with the node normal as up.
      summonRotation = Quaternion.LookRotation(nodesToSearch[summonNodeIndex].direction, nodesToSearch[summonNodeIndex].normal);


      if (summonedObjectCar != null) {
        // Cars with a run-over controller instead face from the node toward their target's
        // transform.
        if (summonedObjectCar.AIController is RRAdvancedCarRunOverTargetAIController) {
          var dirToTarget = (summonedObjectCar.AIController as RRAdvancedCarRunOverTargetAIController).TargetToRunOverTransform.position - nodesToSearch[summonNodeIndex].position;

          summonRotation = Quaternion.LookRotation(dirToTarget, nodesToSearch[summonNodeIndex].normal);
        }
      }

      Transform objectToSummonTransformToMove;
      if (summonedObjectActor != null) {
        // Actors move their VehicleTransform rather than the root object, and play respawn smoke
        // at the new pose.
        objectToSummonTransformToMove = summonedObjectActor.VehicleTransform;
        summonedObjectActor.PlayRespawnSmoke(summonPosition, summonRotation);
      } else {
        objectToSummonTransformToMove = objectToSummon.transform;
      }
      objectToSummonTransformToMove.position = summonPosition;
      objectToSummonTransformToMove.rotation = summonRotation;

      var summonedObjectAsAdvancedCar = objectToSummon.GetComponent<RRCar>();
      if (summonedObjectAsAdvancedCar != null) {
        // After the teleport, the AI recomputes which road nodes lie ahead and behind, so it does
        // not steer by its old position.
        summonedObjectAsAdvancedCar.AIController.DetermineRoadNodesInFrontAndBehindCar(true);
      }
      if (summonedObjectActor != null && summonedObjectActor.AIBikeController != null) {
        summonedObjectActor.AIBikeController.DetermineRoadNodesInFrontAndBehindActor(AIBikeController.SearchRadius.All, true);
        summonedObjectActor.AIBikeController.DetermineRoadNodesInFrontAndBehindActorAltPath(AIBikeController.SearchRadius.All);
      }

      return true;
    } else {
      return false;
    }
  }

  void SummonDynamicObjects() {
    // No summoning happens while MainMenuFindServerPopup.recievedSteamInvite is set.
    if(MainMenuFindServerPopup.recievedSteamInvite) {
      return;
    }
    var currentMission = RRGameMode.Current.CurrentMission;

    // Shuffled on every pass, so the groups reached earlier in the loop get first claim on the
    // shared total cap.
    containersForSummonedObjectGroups.Shuffle();

    for(int i = 0; i < containersForSummonedObjectGroups.Count; i++) {
      var summonedObjectContainer = containersForSummonedObjectGroups[i];

      // clear out any good little enemies
      for(int j = summonedObjectContainer.rrParticipantsSummonedFromThisSummoner.Count - 1; j >= 0; j--) {
        // Walks backward so that removals don't shift entries not yet visited; a dead participant
        // lowers the shared count once, because it leaves the list.
        if(!summonedObjectContainer.rrParticipantsSummonedFromThisSummoner[j].HealthTracker.isAlive) {
          summonedObjectContainer.rrParticipantsSummonedFromThisSummoner.Remove(summonedObjectContainer.rrParticipantsSummonedFromThisSummoner[j]);
          currentTotalLivingSummonables--;
        }
      }

      // Implementing the max limit of living summonables
      if(currentTotalLivingSummonables >= totalMaxSummonableAliveAllowed) {
        // Pruning above still runs for every container even when the total cap is full, so deaths
        // in any group keep being counted.
        continue;
      }

      // first we'll bail if our position in time hasn't been hit yet.  This is so that we can have things spawn at the start of a scene, a minute in, etc
      if(summonedObjectContainer.SummonedObjectGroup.timeToWaitBeforeAutoSummon > currentMission.MissionTime) {
        // Measured against mission time, so a value of 60 holds the group back until MissionTime
        // reaches 60.
        continue;
      }

      // we'll bail on trying to summon anything from the current container if we've already hit our max number
      if(summonedObjectContainer.rrParticipantsSummonedFromThisSummoner.Count >= summonedObjectContainer.SummonedObjectGroup.MaxSummonableActorsAliveAllowed) {
        continue;
      }

      // now we'll bail if we haven't waited between summons at the appropriate amount of time.  same as above, this allows for staggaring objects coming into the scene
      if(summonedObjectContainer.SummonedObjectGroup.timeBetweenSummons > currentMission.MissionTime - summonedObjectContainer.timeLastSummonOccurred) {
        // Example: with timeBetweenSummons of 5 and a last summon at 20, the next one is allowed
        // once MissionTime reaches 25.
        continue;
      }

      // now we're going to scan through our summoned objects to find a candidate to move over and activate
      for(int summonedRRObjIndex = 0; summonedRRObjIndex < summonedObjectContainer.ParticipantsAsGameObjects.Count; summonedRRObjIndex++) {
        GameObject objectToCheckIfCanSummon = summonedObjectContainer.ParticipantsAsGameObjects[summonedRRObjIndex];
        // Active objects are already in play and dead ones are not reused, so only inactive living
        // pool entries qualify.
        if(objectToCheckIfCanSummon.activeInHierarchy || !objectToCheckIfCanSummon.GetComponent<RRParticipant>().HealthTracker.isAlive) {
          continue;
        }

        // If placement fails for this candidate, the loop moves on to the next eligible pool
        // entry.
        if(AttemptToMoveInactiveObjectToSummonPosition(objectToCheckIfCanSummon, summonedObjectContainer.SummonedObjectGroup) == true) {
          RRParticipant summonedParticipant = objectToCheckIfCanSummon.GetComponent<RRParticipant>();
          summonedParticipant.gameObject.SetActive(true);

          // wakes stuff up, puts it in the RRSceneam
          summonedParticipant.RRActuateParticipant();

          // After actuation, non-player actors get a random lane and advanced cars with an
          // RRAdvancedCarAIController pick a new lane; the participant then counts toward both
          // caps.
          RRActor summonedActor = summonedParticipant as RRActor;
          if(summonedActor != null && !summonedActor.IsPlayer) {
            summonedActor.AIBikeController.RandomizeLaneIndex();
          }

          RRAdvancedCar summonedAdvancedCar = summonedParticipant as RRAdvancedCar;
          if(summonedAdvancedCar != null) {
            RRAdvancedCarAIController aiController = summonedAdvancedCar.thisCar.AIController as RRAdvancedCarAIController;
            if(aiController != null) {
              aiController.FindNewLane();
            }
          }

          summonedObjectContainer.rrParticipantsSummonedFromThisSummoner.Add(summonedParticipant);
          currentTotalLivingSummonables++;

          // Restarts the timeBetweenSummons wait; the break below limits each container to one
          // summon per pass.
          summonedObjectContainer.timeLastSummonOccurred = currentMission.MissionTime;

          break;
        }
      }
    }
  }
}
