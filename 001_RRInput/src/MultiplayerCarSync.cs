/*
 * In online play, makes each client's copy of a traffic car follow the server's car. Start turns
 * the script off in offline mode and, on clients, resets the car and leaves it deactuated. Update
 * waits until the car's AI controller exists. It then reads this car's node from the traffic
 * manager's synced list at myIndexWithinCarPool. The off-track value parks the car and stops its
 * AI motion, any other value revives it, and a changed node calls SyncPositionOfClientCar. That
 * method sets a temporary speed addition toward a latency-predicted lane point, which
 * SetVelocityBackToNormalCarVelocity clears.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

public class MultiplayerCarSync : MonoBehaviour
{
    //Cached references
    RRCar car;
    RRCarAIController carAIScript;
    
    bool carAiScriptReferenceWasSetUpOnClient;  //this get set once we see the car ai script reference has been networked and is not null

    public int laneThisCarWillDriveOn;
    /// <summary>
    /// -1 means no pool slot yet; Update ignores the car until this holds a valid index into the
    /// synced node list.
    /// </summary>
    public int myIndexWithinCarPool = -1;
    /// <summary>
    /// Starts at 9999, so the first node read from the server counts as a change unless it is 9999
    /// itself.
    /// </summary>
    uint previousNodeFromServer = 9999;
    /// <summary>
    /// Length in seconds of the catch-up boost and also the divisor for it: with 1 s, a 3-unit gap
    /// gives 3 extra speed for one second.
    /// </summary>
    float howLongToMoveAtDifferentVelocityToCatchUpToServerCar = 1f;
    Coroutine resetVelocityCoroutine;

    void Start()
    {
        if (!OnlineMultiplayerController.onlineModeOn)
        {
            this.enabled = false;
            return;
        }

        car = gameObject.GetComponent<RRCar>();

        // Only clients prepare the car to follow server data; the server keeps driving it
        // normally.
        if (!OnlineMultiplayerController.Instance.thisComputerIsServer)
        {
            SetupNewCarOnClient();
        }
    }

    void Update()
    {
		if (!OnlineMultiplayerController.onlineModeOn)
			return;

		// Returns every frame until car.AIController is non-null; after that the reference is
		// cached and not fetched again.
		if (!carAiScriptReferenceWasSetUpOnClient)
		{
			carAIScript = car.AIController;
			if (carAIScript != null)
			{
				carAiScriptReferenceWasSetUpOnClient = true;
			}
			else
				return;
		}
		
        if (!OnlineMultiplayerController.Instance.thisComputerIsServer)
        {
            //make sure the synclist even has this car in the list of current nodes
            if (myIndexWithinCarPool >= OnlineRRTrafficManager.Instance.syncCarCurrentNodeList.Count)
                return;

            if (myIndexWithinCarPool < 0)
                return;

            uint currentNodeOnServerForThisCar = OnlineRRTrafficManager.Instance.syncCarCurrentNodeList[myIndexWithinCarPool];

            // This value marks a car the server has taken off the track.
            if (currentNodeOnServerForThisCar == OnlineRRTrafficManager.Instance.indexToSetCarsToWhenTheyAreOffTheTrack)
            {
                // Runs only on the transition from actuated to off, so the parking steps happen
                // once per disable.
                if (car.IsCarRRActuated)
                {
                    //The car was just newly disabled on the server. Disable it on the client.

                    //As a bandaid solution, just move the car really far away and have a sbusequent script ignore that car
                    car.RRDeactuateCar();

                    car.RepairVehicle();
                    //RR requires taht rigidbody is kinematic for RR colliseions to work properly
                    car.Rigidbody.isKinematic = true;
                    // Parks the car far below the track; random X and Z keep parked cars apart.
                    car.Rigidbody.position = new Vector3(Random.Range(0, 6000), -8000, Random.Range(0, 6000));
                    car.ToggleHeadLights(false);
					car.disableClosePassZone();
                    car.DisableCarOnBikeCollider();
                    car.DisableCarOnWorldColliders();
                }
                // Set every frame the car is off the track, so the AI never moves a parked car.
                carAIScript.moveOnlineCar = false;
            }
            else
            {
                if (!car.IsCarRRActuated)
                {
                    //The car was just newly enabled on the server. Enable it on the client.
					carAIScript.StopAllCoroutines();

						//actuate this car
					//reset this car to stored default conditions
					Rigidbody rb = car.Rigidbody;
					// Clears leftover motion before actuating and resetting, so the revived car
					// starts at rest.
					rb.velocity = Vector3.zero;
					rb.angularVelocity = Vector3.zero;
					car.RRActuateCar();
					car.ResetVehicleToStartingConditions(false);
						// The rigidbody is dynamic but gravity-free while the AI script drives it.
						rb.isKinematic = false;
						rb.useGravity = false;
						

					// The close-pass zone is enabled only for cars driving the course backwards.
					if (carAIScript.driveCourseBackwards)
					{
						car.enableClosePassZone();
					}
					else
					{
						car.disableClosePassZone();
					}

                    if (OnlineMultiplayerController.Instance.thisComputerIsServer && !OnlineMultiplayerController.Instance.serverComputerIsHost)
					{
						//we reset car positions to their default location and orientation after each single-player crash, home, or reset of the game.
						//happens in oncrashed method in BikeController
						car.ToggleHeadLights(false);
					}
					else
					{
                        // Headlights follow the scene camera's headlight setting.
                        car.ToggleHeadLights(OnlineMultiplayerController.Instance.cameraPrefabFromScene.Settings.CarHeadlightsOn);
					}
                }

                carAIScript.moveOnlineCar = true;
            }

            // Syncs only when the server reports a new node, and only for an actuated car.
            if (currentNodeOnServerForThisCar != previousNodeFromServer)
            {
                if (car.IsCarRRActuated)
                {
                    SyncPositionOfClientCar(currentNodeOnServerForThisCar);
                }
            }

            // Stored on every pass, so an unchanged node triggers no further sync.
            previousNodeFromServer = currentNodeOnServerForThisCar;
        }
    }

    /// <summary>
    /// Actuates the car just long enough to reset it, then deactuates it until Update sees a live
    /// node.
    /// </summary>
    void SetupNewCarOnClient()
    {
		if (car != null)
		{
			Debug.LogFormat("SetupNewCarOnClient setting up car {0} on a client",car.CarNumber);
		}

        //prepare the car to receive position information from the server
		Rigidbody rb = car.Rigidbody;
		rb.velocity = Vector3.zero;
		rb.angularVelocity = Vector3.zero;
		car.RRActuateCar();
		car.ResetVehicleToStartingConditions(false);
        rb.useGravity = false;
		car.RRDeactuateCar();
    }

    public void SyncPositionOfClientCar(uint newNode)
    {
        if (!carAiScriptReferenceWasSetUpOnClient)
            return;

        //increase car speed slighty to catch up
        float averageClientLatency = 0;
        // Latency stays 0 until the local player is set up, so the target is then just the lane
        // point at the node.
        if (OnlineMultiplayerController.Instance.localPlayerHasBeenSetUp)
            averageClientLatency = OnlineMultiplayerController.Instance.localActorOnThisComputer.myMultiplayerActorControllerScript.myPlayer_SyncPositionScript.syncLatencyOnThisComputer;

        RoadNode[] nodes = OnlineMultiplayerController.Instance.roadData.nodes;
        Vector3 newMarkerPosition = nodes[newNode].position;
        Vector3 directionOfLaneTravel;
        if (carAIScript.driveCourseBackwards)
        {
            // Backwards travel needs the previous node; node 0 has none, so no sync happens.
            if (newNode == 0)
                return;

            // Crossing the segment with up gives a flat side vector; the sign is flipped, so the
            // lane lies on the mirrored side of the forward case.
            directionOfLaneTravel = Vector3.Cross(nodes[newNode].position - nodes[newNode - 1].position, Vector3.up).normalized;
            newMarkerPosition += -directionOfLaneTravel * carAIScript.laneDistanceFromRoadCenter;

            {
                Vector3 currentDirection = nodes[newNode - 1].position - nodes[newNode].position;
                // currentDirection is not normalized, so the lead grows with segment length: 10
                // units × speed 2 × latency 0.1 puts the target 2 units ahead.
                Vector3 newFuturePosition = newMarkerPosition + (currentDirection * carAIScript.speedOfMultiplayerCar * averageClientLatency);

                Vector3 difference = newFuturePosition - car.Transform.position;
                float magnitude = difference.magnitude;
                if (magnitude > 0)
                {
                        //Instead of just moving the car to the next node in the array, give the car a boost in the desired direction and then reset back to normal speed after a couple of seconds
                        float angle = Vector3.Angle(car.Transform.forward, difference);
                        if (Mathf.Abs(angle) > 90)
                        {
                            // A target more than 90 degrees off the car's facing is behind it, so
                            // a negative addition slows the car instead.
                            magnitude = -magnitude; //multiply by -1 if this is the case b/c we are moving backwards
                        }
                        // With the 1 s duration, a 4-unit gap gives an addition of 4 for one
                        // second.
                        float additionalDistanceNeededToCatchupToServerCar = magnitude / howLongToMoveAtDifferentVelocityToCatchUpToServerCar;
                        carAIScript.carSpeedAdditionToSyncPosition = additionalDistanceNeededToCatchupToServerCar;
                        if (resetVelocityCoroutine != null)
                            StopCoroutine(resetVelocityCoroutine);
                        resetVelocityCoroutine = StartCoroutine(SetVelocityBackToNormalCarVelocity());
                }
            }
        }
        else
        {
            // Forward travel needs the next node; the last node has none, so no sync happens.
            if (newNode + 1 == nodes.Length)
                return;

            //first find the lane we are on
            directionOfLaneTravel = Vector3.Cross(nodes[newNode].position - nodes[newNode + 1].position, Vector3.up).normalized;
            newMarkerPosition += directionOfLaneTravel * carAIScript.laneDistanceFromRoadCenter;

            //then given our movement speed and our ping, figure out what node the path is on by the time the info is transported to our client
            Vector3 currentDirection = nodes[newNode + 1].position - nodes[newNode].position;
            Vector3 newFuturePosition = newMarkerPosition + (currentDirection * carAIScript.speedOfMultiplayerCar * averageClientLatency);

            {
                Vector3 newCarPositionDifference = newFuturePosition - car.Transform.position;
                float magnitude = newCarPositionDifference.magnitude;
                if (magnitude > 0)
                {

                    //Instead of just moving the car to the next node in the array, give the car a boost in the desired direction and then reset back to normal speed after a couple of seconds
                    float additionalDistanceNeededToCatchupToServerCar = magnitude / howLongToMoveAtDifferentVelocityToCatchUpToServerCar;
                    // No angle check here, so the forward case only ever speeds the car up.
                    carAIScript.carSpeedAdditionToSyncPosition = additionalDistanceNeededToCatchupToServerCar;
                    if (resetVelocityCoroutine != null)
                        StopCoroutine(resetVelocityCoroutine);
                    resetVelocityCoroutine = StartCoroutine(SetVelocityBackToNormalCarVelocity());
                }
            }
        }
    }

    IEnumerator SetVelocityBackToNormalCarVelocity()
    {
        // Waits the same duration that the gap was divided by, then drops the extra speed back to
        // 0.
        yield return new WaitForSeconds(howLongToMoveAtDifferentVelocityToCatchUpToServerCar);
        carAIScript.carSpeedAdditionToSyncPosition = 0;
    }
}
