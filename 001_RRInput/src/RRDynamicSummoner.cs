/*
 * Summons participants one at a time at road nodes ahead of the farthest player or behind the
 * rearmost one. It waits whenever the number of living participants it summoned reaches its cap,
 * or when no summon point passes the checks. Activate_Coroutine drives the loop, and
 * AttemptToMoveInactiveObjectToSummonPosition picks a node index. Main-road or alternate-route
 * node data is chosen from the actor's AI controller, and the vehicle is moved and rotated there.
 * Candidate nodes must have road below, no blocking collider or NoSpawnZone at the point, and road
 * under the next 15 nodes. roadNodes is set on initialize and cleared on teardown, so summoning
 * must run between the two.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using BradaNo.Tools;

/// <summary>
/// This is a basic, slightly more controlled summoner that will summon RRParticipants in front of or behind the players. 
/// </summary>
public class RRDynamicSummoner : RRSummonerBase
{
    [Tooltip("INCLUDES ADVANCED CARS TOO! This variable makes sure that only a certain number of LIVING RRactors or RRAdvancedCars, from THIS summoner, are in the scene at the same time")]
    [SerializeField] private int MaxSummonableActorsAliveAllowed;
    [Tooltip("Our objects will either be summoned in front of all of the player-controlled bikes or behind them all.")]
    [SerializeField] private RRSummonerMaster.RelativeSummonPosEnum RelativeSummonPosition;

    /// <summary>
    /// Seconds to wait before rechecking once the alive cap is reached.
    /// </summary>
    private const float WaitBeforeSummonRetryIfMaxActors = 5f;
    private int numberOfSummonPointFailsSinceLastSuccess = 0;
    /// <summary>
    /// Base backoff for each consecutive summon point failure; the wait grows linearly: 0.5 s, 1 s,
    /// then 1.5 s for the first three failures in a row.
    /// </summary>
    private const float MinTimeAfterSummonPointFailBeforeRetry = 0.5f;
    /// <summary>
    /// Node offsets from players: 55 ahead of the farthest one, and behind the rearmost 3 when that
    /// node is off camera, otherwise 7.
    /// </summary>
    private const int RoadNodesBetweenPlayerAndInFrontSummonNode = 55;
    private const int RoadNodesBetweenPlayerAndBehindSummonNodePlayerLooking = 7;
    private const int RoadNodesBetweenPlayerAndBehindSummonNodePlayerNotLooking = 3;
    /// <summary>
    /// Number of consecutive nodes, starting at the desired one, tested before giving up.
    /// </summary>
    private int NodesToTryInFrontIfDesiredNodeIsntClear = 3;

    /// <summary>
    /// Everything summoned in this run, alive or dead; the alive cap counts only the living
    /// entries.
    /// </summary>
    private List<RRParticipant> rrParticipantsSummonedFromThisSummoner;
    private IList<RoadNode> roadNodes;

    protected override void AttemptRRInitializeSummoner()
    {
        base.AttemptRRInitializeSummoner();
        // Cached main road nodes, used for main-road placement and for RoadNodeOnCamera.
        roadNodes = BradaNo.Tools.Manager<RRSceneManager>.Instance.mainRoad.nodes;
    }
    protected override bool AttemptRRTeardownSummoner()
    {
        base.AttemptRRTeardownSummoner();
        roadNodes = null;
        return true;
    }

    protected override IEnumerator Activate_Coroutine()
    {
        // Recreated on each activation, so the alive cap counts only participants summoned by the
        // current run.
        rrParticipantsSummonedFromThisSummoner = new List<RRParticipant>();
        // Both failure branches decrement i, so the same participant is retried after the wait;
        // the loop advances only on a successful summon.
        for (int i = 0; i < Participants.Count; i++)
        {
            if(MaxAliveRRParticipantsFromSummonerLimitHit() == false)
            {
                if (AttemptToMoveInactiveObjectToSummonPosition(Participants[i].gameObject))
                {
                    ActivateAndActuateParticipant(Participants[i]);

                    RRActor actor = Participants[i] as RRActor;
                    if(actor != null && actor.IsPlayer)
                    {
                        // For player actors, waits one frame after activation, then launches the
                        // vehicle along its facing at 80 units per second.
                        yield return true;
                        Participants[i].VehicleTransform.GetComponent<Rigidbody>().velocity = Participants[i].VehicleTransform.forward * 80f;
                    }

                    // Resets the backoff so the next failure starts again at 0.5 s.
                    numberOfSummonPointFailsSinceLastSuccess = 0;

                    rrParticipantsSummonedFromThisSummoner.Add(Participants[i]);

                    // Pauses between summons only when the interval is positive.
                    if (timeBetweenSummons > 0f) yield return new WaitForSeconds(timeBetweenSummons);
                }
                else
                {
                    PDLogger.LogWarningFormat(this, "Failed to summon '{0}' because no viable summon point could be found. We'll wait until next frame to try again", Participants[i].name);
                    i -= 1;
                    numberOfSummonPointFailsSinceLastSuccess++;
                    // The wait grows with each failure in a row: n failures give 0.5 × n seconds.
                    yield return new WaitForSeconds(MinTimeAfterSummonPointFailBeforeRetry * numberOfSummonPointFailsSinceLastSuccess);
                }
            }
            else
            {
                i -= 1;
                // Cap reached: recheck after 5 seconds and retry the same participant.
                yield return new WaitForSeconds(WaitBeforeSummonRetryIfMaxActors);
            }
        }
    }

    /// <summary>
    /// Fast path: a list shorter than the cap cannot hold too many living entries. Otherwise the
    /// living entries are counted; e.g. a cap of 4 with 6 summoned and 3 alive returns false. With
    /// a cap of zero it returns true every time, so the coroutine keeps waiting.
    /// </summary>
    private bool MaxAliveRRParticipantsFromSummonerLimitHit()
    {
        if(rrParticipantsSummonedFromThisSummoner.Count < MaxSummonableActorsAliveAllowed)
        {
            return false;
        }
        else
        {
            //count how many are alive
            int numberAlive = 0;
            for (int i = 0; i < rrParticipantsSummonedFromThisSummoner.Count; i++)
            {
                RRParticipant rrParticipantAtIndex = rrParticipantsSummonedFromThisSummoner[i];
                if(rrParticipantAtIndex.HealthTracker.isAlive)
                {
                    numberAlive += 1;
                }
            }

            if(numberAlive >= MaxSummonableActorsAliveAllowed)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    private bool AttemptToMoveInactiveObjectToSummonPosition(GameObject objectToSummon)
    {
        // Starting value that every branch below overwrites; -999 from a node search means no
        // usable point.
        int proposedSpawnNodeIndex = 5;
        RRActor rrActor = objectToSummon.GetComponent<RRActor>();

        bool rrActorDrivingOnMainRoadWithAltPaths = false;

        // Actors whose AI is driving an alternate route are placed with the alternate-route road
        // data; everything else uses the main road.
        if (rrActor != null && rrActor.AIBikeController != null && rrActor.AIBikeController.IsDrivingOnAlternateRoute)
        {
            rrActorDrivingOnMainRoadWithAltPaths = true;

            //place in front of cars
            if (RelativeSummonPosition == RRSummonerMaster.RelativeSummonPosEnum.InFrontOfAllPlayers)
            {
                proposedSpawnNodeIndex = GetRoadNodeIndexForInFrontOfPlayersSummonNodeAlternateRoute(RoadNodesBetweenPlayerAndInFrontSummonNode);
            }
            else //place behind cars
            {
                proposedSpawnNodeIndex = GetRoadNodeIndexForBehindPlayersSummonNodeAlternateRoute(RoadNodesBetweenPlayerAndBehindSummonNodePlayerNotLooking, RoadNodesBetweenPlayerAndBehindSummonNodePlayerLooking);
            }
        }

        //place on the main road--with the base road data, not any alternate route data
        if (rrActorDrivingOnMainRoadWithAltPaths == false)
        {
            //place in front of cars
            if (RelativeSummonPosition == RRSummonerMaster.RelativeSummonPosEnum.InFrontOfAllPlayers)
            {
                proposedSpawnNodeIndex = GetRoadNodeIndexForInFrontOfPlayersSummonNode(RoadNodesBetweenPlayerAndInFrontSummonNode);
            }
            else //place behind cars
            {
                proposedSpawnNodeIndex = GetRoadNodeIndexForBehindPlayersSummonNode(RoadNodesBetweenPlayerAndBehindSummonNodePlayerNotLooking, RoadNodesBetweenPlayerAndBehindSummonNodePlayerLooking);
            }
        }

        // -999 is the value GetClearAndViableSummonPoint returns when no node passed.
        if (proposedSpawnNodeIndex != -999)
        {
            Vector3 spawnPosition = Vector3.one;
            if (rrActorDrivingOnMainRoadWithAltPaths)
            {
                // Position comes from the main road with alternate paths, while the rotation below
                // comes from the actor's own AI road data at the same index.
                RoadNode[] mainRoadWithAltRoads = BradaNo.Tools.Manager<RRSceneManager>.Instance.mainRoadWithAltPaths.nodes;
                spawnPosition = mainRoadWithAltRoads[proposedSpawnNodeIndex].position;
            }
            else
            {
                spawnPosition = roadNodes[proposedSpawnNodeIndex].position;
            }

            Quaternion spawnRotation;
            // Run-over cars face against the road direction, back toward the players; other
            // participants face along it. The node normal sets the up vector in both cases.
            if(objectToSummon.GetComponent<RRRunOverPlayerCar>() != null)
            {
                if (rrActorDrivingOnMainRoadWithAltPaths)
                {
                    RoadNode[] roadNodes = rrActor.AIBikeController.roadData.nodes;
                    spawnRotation = Quaternion.LookRotation(-roadNodes[proposedSpawnNodeIndex].direction, roadNodes[proposedSpawnNodeIndex].normal);
                }
                else
                {
                    spawnRotation = Quaternion.LookRotation(-roadNodes[proposedSpawnNodeIndex].direction, roadNodes[proposedSpawnNodeIndex].normal);
                }
            }
            else
            {
                IList<RoadNode> rotationNodes = rrActorDrivingOnMainRoadWithAltPaths ? (IList<RoadNode>)rrActor.AIBikeController.roadData.nodes : (IList<RoadNode>)roadNodes;
                spawnRotation = Quaternion.LookRotation(rotationNodes[proposedSpawnNodeIndex].direction, rotationNodes[proposedSpawnNodeIndex].normal);
            }

            Transform rrActorTransform;
            // Actors move through their VehicleTransform; other participants move their own
            // transform.
            if (rrActor != null)
            {
                rrActorTransform = rrActor.VehicleTransform;
            }
            else //participant isn't an RRActor
            {
                rrActorTransform = objectToSummon.transform;
            }

            rrActorTransform.position = spawnPosition;
            rrActorTransform.rotation = spawnRotation;

            // After the teleport, the AI controllers recompute which road nodes lie ahead and
            // behind, so they follow the road from the new position.
            RRCar rrCar = objectToSummon.GetComponent<RRCar>();
            if (rrCar != null)
            {
                rrCar.AIController.DetermineRoadNodesInFrontAndBehindCar(true);
            }

            if (rrActor != null && rrActor.AIBikeController != null)
            {
                rrActor.AIBikeController.DetermineRoadNodesInFrontAndBehindActor(AIBikeController.SearchRadius.All, false);
                rrActor.AIBikeController.DetermineRoadNodesInFrontAndBehindActorAltPath(AIBikeController.SearchRadius.All);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Alternate-route variant: uses each player's route node index and clamps against
    /// mainRoadWithAltPaths, but tests viability on player 0's AI road data.
    /// </summary>
    private int GetRoadNodeIndexForInFrontOfPlayersSummonNodeAlternateRoute(int desiredRoadNodesInFrontOfFarthestPlayer)
    {
        int indexOfFarthestActorNode = 0;
        float speedOfFarthestPlayer = 0;

        ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
        for (int i = 0; i < players.Count; ++i)
        {
            if (players[i].actor.AIBikeController.roadNodeInFrontOfBikeIndexRouteRiderWillTake > indexOfFarthestActorNode)
            {
                indexOfFarthestActorNode = players[i].actor.AIBikeController.roadNodeInFrontOfBikeIndexRouteRiderWillTake;
                speedOfFarthestPlayer = Mathf.Clamp(players[i].actor.Bike.ForwardSpeed, 1, 100);
            }
        }

        int summonNodeIndex = Mathf.Clamp(indexOfFarthestActorNode + desiredRoadNodesInFrontOfFarthestPlayer + Mathf.CeilToInt(20 * speedOfFarthestPlayer * 0.01f), 6, BradaNo.Tools.Manager<RRSceneManager>.Instance.mainRoadWithAltPaths.nodes.Length - 2);

        return GetClearAndViableSummonPoint(summonNodeIndex, players[0].actor.AIBikeController.roadData.nodes);
    }
    private int GetRoadNodeIndexForInFrontOfPlayersSummonNode(int desiredRoadNodesInFrontOfFarthestPlayer)
    {
        int indexOfFarthestActorNode = 0;
        float speedOfFarthestPlayer = 0;

        ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
        for (int i = 0; i < players.Count; ++i)
        {
            int nextNodeIndex = players[i].actor.RoadPosition.NextNodeIndex;
            if ( nextNodeIndex > indexOfFarthestActorNode)
            {
                indexOfFarthestActorNode = nextNodeIndex;
                speedOfFarthestPlayer = Mathf.Clamp(players[i].actor.Bike.ForwardSpeed, 1, 100);
            }
        }

        // Example: farthest player at node 100 with speed 50 (clamped to 1–100) adds ceil(20 × 50
        // × 0.01) = 10, giving 100 + 55 + 10 = 165, then clamped to 6..count − 2. If no player's
        // index exceeds 0, the speed stays 0 and no bonus is added.
        int summonNodeIndex = Mathf.Clamp(indexOfFarthestActorNode + desiredRoadNodesInFrontOfFarthestPlayer + Mathf.CeilToInt(20 * speedOfFarthestPlayer * 0.01f), 6, roadNodes.Count - 2);

        return GetClearAndViableSummonPoint(summonNodeIndex, roadNodes);
    }

    private int GetRoadNodeIndexForBehindPlayersSummonNodeAlternateRoute(int desiredRoadNodesBehindFarthestBackPlayer_nobodysLooking, int desiredRoadNodesBehindFarthestBackPlayer_somebodysLooking)
    {
        // Starts at int.MaxValue so the first player's node becomes the minimum; the result
        // belongs to the rearmost player.
        int indexOfFarthestActorNode = int.MaxValue;

        ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
        for (int i = 0; i < players.Count; ++i)
        {
            if (players[i].actor.AIBikeController.roadNodeBehindBikeIndexRouteRiderWillTake < indexOfFarthestActorNode)
            {
                indexOfFarthestActorNode = players[i].actor.AIBikeController.roadNodeBehindBikeIndexRouteRiderWillTake;
            }
        }

        // Max with 0 keeps the index valid for the camera test.
        int chosenActorNode = Mathf.Max(0, indexOfFarthestActorNode - desiredRoadNodesBehindFarthestBackPlayer_nobodysLooking);

        // If the nearer spot would be visible, the node moves 7 nodes back instead of 3. This
        // value can drop below zero, but the clamp raises it to 6. Example: rearmost at 40 gives
        // 37, or 33 when 37 is on camera.
        if (RoadNodeOnCamera(chosenActorNode))
        {
            chosenActorNode = indexOfFarthestActorNode - desiredRoadNodesBehindFarthestBackPlayer_somebodysLooking;
        }

        int clampedChosenActorNode = Mathf.Clamp(chosenActorNode, 6, players[0].actor.AIBikeController.roadData.nodes.Length - 2);

        return GetClearAndViableSummonPoint(clampedChosenActorNode, players[0].actor.AIBikeController.roadData.nodes);
    }

    private int GetRoadNodeIndexForBehindPlayersSummonNode(int desiredRoadNodesBehindFarthestBackPlayer_nobodysLooking, int desiredRoadNodesBehindFarthestBackPlayer_somebodysLooking)
    {
        int indexOfFarthestActorNode = int.MaxValue;

        ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
        for (int i = 0; i < players.Count; ++i)
        {
            int prevNodeIndex = players[i].actor.RoadPosition.PrevNodeIndex;
            if (prevNodeIndex < indexOfFarthestActorNode)
            {
                indexOfFarthestActorNode = prevNodeIndex;
            }
        }

        // Same rule on the main road: e.g. rearmost previous node 20 gives 17, or 13 if node 17 is
        // visible, and never less than 6 after the clamp.
        int chosenActorNode = Mathf.Max(0, indexOfFarthestActorNode - desiredRoadNodesBehindFarthestBackPlayer_nobodysLooking);

        if (RoadNodeOnCamera(chosenActorNode))
        {
            chosenActorNode = indexOfFarthestActorNode - desiredRoadNodesBehindFarthestBackPlayer_somebodysLooking;
        }

        int clampedChosenActorNode = Mathf.Clamp(chosenActorNode, 6, roadNodes.Count - 2);

        return GetClearAndViableSummonPoint(clampedChosenActorNode, roadNodes);
    }

    /// <summary>
    /// True when RRUtility.IsPointNotOnCamera_Simple reports the node's position as visible; it
    /// always reads the main road nodes.
    /// </summary>
    private bool RoadNodeOnCamera(int roadNodeIndexToTest)
    {
        Vector3 roadNodePos = roadNodes[roadNodeIndexToTest].position;
        if(RRUtility.IsPointNotOnCamera_Simple(roadNodePos) == false)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Scans up to three nodes from desiredNodeIndex, stopping before count − 2. Example: desired
    /// 165 on a 500-node road tests 165, 166 and 167. If desired is already at count − 2, nothing
    /// is tested and -999 is returned.
    /// </summary>
    private int GetClearAndViableSummonPoint(int desiredNodeIndex, IList<RoadNode> roadNodes)
    {
        //make sure that the chosen spawn node, and the nodes after it are clear of obstacles
        int indexLimit = desiredNodeIndex + NodesToTryInFrontIfDesiredNodeIsntClear;
        if (indexLimit > roadNodes.Count - 2) indexLimit = roadNodes.Count - 2;

        for (int i = desiredNodeIndex; i < indexLimit; ++i)
        {
            if (CheckViabilityOfPositionForObjectSummon(i, roadNodes))
            {
                return i;
            }
        }

        //if we get here, we havent been able to find a valid spawn point
        PDLogger.LogFormat(this, "Failed to find spawn point. Positions along the track were occupied or over chasms. \nDesired node: {0}, Road node count: {1}", desiredNodeIndex, roadNodes.Count);
        return -999;
    }

    /// <summary>
    /// Casts down from 3 units above each of the 15 nodes starting at nodeIndex, over 6 units on
    /// the road layer. Any miss means a gap and returns false, while running past the end of the
    /// list counts as clear.
    /// </summary>
    private bool CheckClearenceInFrontOfSpawnPoint(int nodeIndex, IList<RoadNode> roadNodes)
    {
        int nodesLookingIntoTheFuture = 0;
        // Turns the layer number into a one-bit mask.
        LayerMask roadLayer = 1 << BradaNo.Tools.Manager<RROverseer>.Instance.GeneralData.RoadLayer;

        while(nodesLookingIntoTheFuture < 15)
        {
            if(nodeIndex + nodesLookingIntoTheFuture  > roadNodes.Count - 1)
            {
                PDLogger.Log("No gap in front of the summon point");
                return true;
            }

            float dist = 3;
            if(Physics.Raycast(roadNodes[nodeIndex + nodesLookingIntoTheFuture].position + (dist * Vector3.up), -Vector3.up, out RaycastHit hit, 2 * dist, roadLayer) == false)
            {
                return false;
            }
            else
            {
                nodesLookingIntoTheFuture++;
            }
        }

        return true;
    }

    /// <summary>
    /// Requires road under the node, no SpawnBlockingLayerMask collider within 8 units of the hit
    /// point, the point outside every NoSpawnZone box, and clear road ahead. Each failing check
    /// returns false at once.
    /// </summary>
    private bool CheckViabilityOfPositionForObjectSummon(int nodeIndex, IList<RoadNode> roadNodes)
    {
        float distanceToCheckForOtherEntities = 8f;
        GeneralDataContainer generalData = BradaNo.Tools.Manager<RROverseer>.Instance.GeneralData;
        LayerMask roadLayer = 1 << generalData.RoadLayer;
        LayerMask blockingLayerMask = generalData.SpawnBlockingLayerMask;
        float dist = 3;

        //Check if there is road where the spawn point should be
        if (Physics.Raycast(roadNodes[nodeIndex].position + (dist * Vector3.up), -Vector3.up, out RaycastHit hit, 2 * dist, roadLayer))
        {
            //checking if there are colliders near the spawn point
            Collider[] invalidSpawnColliders = Physics.OverlapSphere(hit.point, distanceToCheckForOtherEntities, blockingLayerMask);

            //if there are colliders near the spawn point, invalidate this spawnpoint
            if (invalidSpawnColliders.Length > 0)
            {
                return false;
            }
            foreach (NoSpawnZone noSpawnZone in NoSpawnZone.AllInstances)
            {
                if (noSpawnZone.BoxCollider.bounds.Contains(hit.point))
                {
                    return false;
                }
            }

            //if we've made it this far, then return if there is a clear gap in front of the support after seeing if there are any colliders around
            return CheckClearenceInFrontOfSpawnPoint(nodeIndex, roadNodes);
        }

        return false;
    }
}
