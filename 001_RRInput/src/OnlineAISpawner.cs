/*
 * Keeps a set number of AI riders alive ahead of the local player during an online race. Each
 * frame of the race, it drops dead bots from its list. While fewer than the target are alive, it
 * picks a road node some way ahead of the player and checks that the node has road beneath it, no
 * blocking cars, no no-spawn zone and more road after it. It then instantiates a random prefab
 * there and sets it up as a scripted rider with a weapon. At the start of a race, or before a
 * scene change, it tears down and destroys its living bots. Nothing happens outside online mode.
 */
using BradaNo.Tools;
using System.Collections.Generic;
using UnityEngine;

public class OnlineAISpawner : MonoBehaviour {

    /// <summary>
    /// Base distance ahead of the player, in nodes; a speed-dependent extra is added on top.
    /// </summary>
    const int RoadNodesBetweenPlayerAndInFrontSummonNode = 45;

    public int howManyToHaveAliveAtATime;
    /// <summary>
    /// Kept equal to currentLivingAIActors.Count, because every add and remove changes both.
    /// </summary>
    private int AliveAIActorCount;
    private List<RRActor> currentLivingAIActors = new List<RRActor>();

    [SerializeField]
    [Tooltip("When we're going to summon an object, we'll scan to see if it hits one of these layers, to ensure that we're not trying to summon something over a chasm")]
    LayerMask LayersToLandOn;
    [SerializeField]
    [Tooltip("When we're going to summon an object, we'll check for objects on this layer to see if they're going to block our summon.")]
    LayerMask SpawnBlockingLayers;
    public List<GameObject> AIEnemyPrefabs = new List<GameObject>();

    /// <summary>
    /// How many nodes beyond the desired one are tried before giving up.
    /// </summary>
    int NodesToTryInFrontIfDesiredNodeIsntClear = 3;

    void Start()
    {
        if (!OnlineMultiplayerController.onlineModeOn)
        {
            // Destroys only this component; the game object stays.
            Destroy(this);
        }
    }

    int GetRoadNodeIndexForInFrontOfPlayersSummonNode(int desiredRoadNodesInFrontOfFarthestPlayer)
    {
        int searchIndexToCheck = 0;
        float farthestPlayerSpeedToUse = 0;
        searchIndexToCheck = OnlineMultiplayerController.Instance.localActorOnThisComputer.RoadPosition.NextNodeIndex;
        // Speed is clamped to 1 to 100, so the extra distance below is ceil(20 * speed / 100),
        // between 1 and 20 nodes.
        farthestPlayerSpeedToUse = Mathf.Clamp(OnlineMultiplayerController.Instance.localActorOnThisComputer.Bike.ForwardSpeed, 1, 100);
        // Example: next node 100 at speed 50 gives 100 + 45 + 10 = 155, which is then clamped
        // between 6 and the node count minus 2.
        int fullIndexToCheck = Mathf.Clamp(searchIndexToCheck + desiredRoadNodesInFrontOfFarthestPlayer + Mathf.CeilToInt(20 * farthestPlayerSpeedToUse * 0.01f), 6, OnlineMultiplayerController.Instance.roadData.nodes.Length - 2);

        return FindViableSummonPoint(fullIndexToCheck, OnlineMultiplayerController.Instance.roadData.nodes);
    }

    int FindViableSummonPoint(int desiredNodeIndex, IList<RoadNode> roadNodes)
    {
        int endIndexToCheckForViableSummonPoint = desiredNodeIndex + NodesToTryInFrontIfDesiredNodeIsntClear;
        // Capping at Count - 2 keeps the scan inside the node array.
        endIndexToCheckForViableSummonPoint = Mathf.Min(endIndexToCheckForViableSummonPoint, roadNodes.Count - 2);

        for (int x = desiredNodeIndex; x <= endIndexToCheckForViableSummonPoint; x++)
        {
            //To determine whether the summon point at this node index is viable, first see if under the node point, there is a road surface to land on
            bool roadSurfaceIsBelowNode = false;
            RaycastHit hitInfo;
            // Casting down 6 units from a point 3 units above the node finds a landing surface up
            // to 3 units above or below it.
            if (Physics.Raycast(roadNodes[x].position + 3 * Vector3.up, Vector3.down, out hitInfo, 6f, LayersToLandOn))
            {
                roadSurfaceIsBelowNode = true;
            }
            if(roadSurfaceIsBelowNode)
            {
                //Second,verify that there aren't any cars that will block a spawn when we go to do a spawn
                Collider[] colliders = Physics.OverlapSphere(hitInfo.point, 8, SpawnBlockingLayers);
                if (colliders.Length > 0)
                {
                    continue;
                }

                //Third, make sure that our spawn wouldn't be inside of a no-spawn zone
                bool spawnWouldLikelyBeInNoSpawnZone = false;
                for (int i = 0; i < NoSpawnZone.AllInstances.Count; i++)
                {
                    // Bounds is the axis-aligned box around the zone's collider, so a point just
                    // outside a rotated zone can still be rejected.
                    if (NoSpawnZone.AllInstances[i].BoxCollider.bounds.Contains(hitInfo.point))
                    {
                        spawnWouldLikelyBeInNoSpawnZone = true;
                        break;
                    }
                }
                if (spawnWouldLikelyBeInNoSpawnZone)
                {
                    continue;
                }

                //Fourth, make sure that there is road surface under the nodes that follow the spawn point (up to 15 nodes ahead)
                bool spawnPointTooCloseBeforeEndOfLevel = false;
                // Checks nodes from x + 1 up to, but not including, min(x + 15, Count - 1), which
                // is 14 nodes unless the road ends sooner.
                for (int lastNodeToCheck = Mathf.Min(x + 15, roadNodes.Count - 1), i = x + 1; i < lastNodeToCheck; i++)
                {
                    RaycastHit aheadHitInfo;
                    if (!Physics.Raycast(roadNodes[i].position + 3 * Vector3.up, Vector3.down, out aheadHitInfo, 6f, LayersToLandOn))
                    {
                        spawnPointTooCloseBeforeEndOfLevel = true;
                        break;
                    }
                }
                if (spawnPointTooCloseBeforeEndOfLevel)
                {
                    continue;
                }


                //Everything checks out, we've found a viable summon point!
                return x;
            }

        }

        //This is bad, no spawn points found in the desired segment of the level!
        return -999;
    }


    void Update()
    {
        // The summon point is measured from the local player's road position, so nothing runs
        // until that player exists.
        if (!OnlineMultiplayerController.Instance.localPlayerHasBeenSetUp)
        {
            return;
        }
        if (OnlineMultiplayerController.Instance.currentMode == OnlineMultiplayerController.CurrentMode.DURING_RACE)
        {
            //Remove the bots that have died, so that new ones can be summoned in their place.
            for (int i = 0; i < currentLivingAIActors.Count;)
            {
                // i advances only when nothing was removed, because a removal shifts the next bot
                // into slot i.
                if (!currentLivingAIActors[i].HealthTracker.isAlive)
                {
                    currentLivingAIActors.Remove(currentLivingAIActors[i]);
                    AliveAIActorCount--;
                }
                else
                {
                    i++;
                }
            }

            foreach (RRActor AIActor in currentLivingAIActors)
            {
                if (!AIActor.HealthTracker.isAlive)
                {
                    currentLivingAIActors.Remove(AIActor);
                    AliveAIActorCount--;
                }

            }


            // At most one bot is summoned per frame, so a larger shortfall fills over several
            // frames.
            if (AliveAIActorCount < howManyToHaveAliveAtATime)
            {
                int roadNodeIndexToSummonFrom = GetRoadNodeIndexForInFrontOfPlayersSummonNode(RoadNodesBetweenPlayerAndInFrontSummonNode);
                // -999 means no viable node was found; the summon is retried on the next frame.
                if (roadNodeIndexToSummonFrom != -999)
                {
                    // The bot is created at (1, 1, 1) and only moved onto the road after it is
                    // initialised.
                    GameObject AIObject = Instantiate(AIEnemyPrefabs.Random(), Vector3.one, Quaternion.identity);

                    //Initialize the AI Bot
                    RRActor AIActor = AIObject.GetComponent<RRActor>();
                    // Input is switched to scripted before the participant init calls run.
                    AIActor.ActorController.SetInputSource(BradaNo.Tools.Input.InputSource.Writeable);

                    //Call the required init methods to get the bot to a state where it's ready to complete a mission
                    AIActor.RRInitializeParticipant(null);
                    AIActor.RRInitializeParticipantForScene();
                    AIActor.RRActuateParticipant();

                    //Now initialize the AI bot's position on the world race track
                    Vector3 AIActorStartingPosition = Vector3.one;
                    RoadNode[] actualRoadNodes = OnlineMultiplayerController.Instance.roadData.nodes;
                    AIActorStartingPosition = actualRoadNodes[roadNodeIndexToSummonFrom].position;
                    // The bike faces along the node's direction with the node's normal as up, so
                    // it matches the road's slope and banking.
                    Quaternion AIActorStartingRotation = Quaternion.LookRotation(actualRoadNodes[roadNodeIndexToSummonFrom].direction, actualRoadNodes[roadNodeIndexToSummonFrom].normal);
                    Transform AIActorTransform = AIActor.VehicleTransform;
                    AIActorTransform.position = AIActorStartingPosition;
                    AIActorTransform.rotation = AIActorStartingRotation;

                    // These road-node searches run after placement; run before it, they would use
                    // the instantiation point.
                    AIActor.UnchangingElements.myOnlineAIBikeController.DetermineRoadNodesInFrontAndBehindActor(OnlineAiBikeController.SearchRadius.All);
                    AIActor.UnchangingElements.myOnlineAIBikeController.DetermineRoadNodesInFrontAndBehindActorAltPath(OnlineAiBikeController.SearchRadius.All);

                    // Gives the bot one of its actor's starting weapons at random, then selects
                    // it.
                    AIActor.UnchangingElements.myWeaponSelectScript.AttemptToAcquireNewWeapon(AIActor.UnchangingElements.actor.startingWeapons.Random(), false);
                    AIActor.UnchangingElements.myWeaponSelectScript.AutoSelectNewWeapon();
                    AliveAIActorCount++;
                    currentLivingAIActors.Add(AIActor);
                    // Parenting keeps the summoned bots under the spawner in the hierarchy.
                    AIObject.transform.parent = this.gameObject.transform;
                }
            }
        }

        else if (OnlineMultiplayerController.Instance.currentMode == OnlineMultiplayerController.CurrentMode.START_OF_RACE || OnlineMultiplayerController.Instance.aboutToChangeScene)
        {
            // This runs on every frame in these modes; once the list holds no living bots, it does
            // nothing beyond the controller clear.
            ClearAIBikes();
        }
    }

    public void ClearAIBikes()
    {
        // Called on the class, not on these bots, so it is not limited to the riders this spawner
        // created.
        OnlineAiBikeController.ClearAllInstancesOfOnlineAiBikeController();

        for (int i = 0; i < currentLivingAIActors.Count;)
        {
            // Only living bots are torn down and destroyed; dead entries stay in the list, and i
            // steps past them.
            if (currentLivingAIActors[i].HealthTracker.isAlive)
            {
                currentLivingAIActors[i].RRTeardownParticipant();

                Destroy(currentLivingAIActors[i].gameObject);
                currentLivingAIActors.Remove(currentLivingAIActors[i]);
                AliveAIActorCount--;
            }
            else
            {
                i++;
            }
        }
    }

}
