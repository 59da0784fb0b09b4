/*
 * Drives an AI advanced car each frame. It locates the car against the road nodes and backs out
 * when stuck. Otherwise it sweeps capsule casts ahead to steer around obstacles, or follows a
 * target lane while swerving toward bikes of another allegiance that its side detectors report.
 * Steering goes to AssociatedCar.steer. Throttle comes from an AIDrivingSpeedCalculator, given a
 * top speed that is lowered before predicted turns and by any amount accumulated through
 * ReduceMaxSpeed. SetRRAdvancedCarScript must run before Update, which dereferences the setup
 * script and the calculator it builds.
 */
using BradaNo.Tools;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

public class RRAdvancedCarAIController : RRCarAIController
{
    #region Private Variables
    private const float minimumAllowedCarSpeed = 35f;
    /// <summary>
    /// Sideways steering added to the path steering during an attack, negative for left and
    /// positive for right; Update resets it to zero before any routine runs.
    /// </summary>
    protected float turnAmountDriveEnemyOffRoad = 0f;
    protected bool areWeDrivingAnEnemyOffTheRoad = false;
    /// <summary>
    /// When set, Update skips AvoidObstacles entirely, so steering comes only from the path and the
    /// attack logic.
    /// </summary>
    private bool doesNotAvoidTraffic = false;
    
    private RRAdvancedCar myAdvCarSetupScript;
    
    /// <summary>
    /// GetClosestAdvancedCar skips controllers whose car is a log truck.
    /// </summary>
    private bool isThisVehicleALogTruck = false;
    /// <summary>
    /// This is the distance from the edge of the road before the motorist starts moving towards the outside. 
    /// The formula is maxOffset=roadRadius*motoristOffsetFraction.
    /// 2/3 has been found to work well. This could probably be made easily-sceneCustomizable by putting it as a public variable.
    /// </summary>
    public float maxDriveableRoadRadius;

    private float carLength = 0f, carWidth = 0f;

    private AIDrivingSpeedCalculator aiDrivingSpeedCalculator;
    /// <summary>
    /// Lane the car steers toward, drawn by Random.Range or GetClosestLaneIndex; with 0,
    /// DetermineTargetPosition also pushes the looked-up position out by the car's current offset
    /// from the road center.
    /// </summary>
    private int targetLaneIndex = 0;
    /// <summary>
    /// Cooldown that counts up only while CheckForAttack runs outside an attack; a new attack may
    /// begin once it exceeds the setup script's timeBetweenAttacks.
    /// </summary>
    private float timeSinceLastAttack = 0.0f;
    /// <summary>
    /// Seconds spent actively pushing an enemy in the current attack window, bounded by
    /// lengthOfAttack.
    /// </summary>
    private float timeOfAttack = 0f;
    private float timeSinceLastLaneSwitch = 0.0f;
    /// <summary>
    /// Zero means no interval has been drawn yet, so CheckForLaneSwitch picks one from the
    /// overseer's AI data on first use.
    /// </summary>
    private float timeBetweenLaneSwitches = 0f;

    /// <summary>
    /// Lateral velocity that AvoidObstacles uses to choose a side: the obstructing car's sideways
    /// speed negated in this car's frame, or this car's own sideways speed when the hit is not a
    /// car.
    /// </summary>
    private float differenceOfHorizontalDirectionOfCarAndBiker = 0f;
    private float distToCollider = 0f;
    /// <summary>
    /// Running total of ReduceMaxSpeed amounts; while positive, Update subtracts it from the
    /// turn-limited top speed.
    /// </summary>
    private float SpeedReductionAmount = 0f;
    /// <summary>
    /// Stops AvoidObstacles from choosing a gap on the side where the car is already within 1.2
    /// units of maxDriveableRoadRadius.
    /// </summary>
    private bool stayOnTheRoadAlways = true;
    #endregion
    public bool areWeHyperAggressive = false;

    /// <summary>
    /// RunEnemiesOffTheRoad scans the listOfBikesInTriggerZone of both detectors; the left one is
    /// checked first and wins when both hold enemies.
    /// </summary>
    public AdjacentRRBikeDetector rightSideDetectionScript;
    public AdjacentRRBikeDetector leftSideDetectionScript;
    [Tooltip("This bool shows if we engage our enemies")]
    public bool doesNotAttack = false;
    /// <summary>
    /// This variable should be set in the ActorAISetupScript on this actor.
    /// </summary>
    [Tooltip("This variable is set in the ActorAISetupScript on this actor.")]
    public RRParticipant.Allegiance myAllegiance = RRParticipant.Allegiance.AITeamOne;


    public float ControlUpdateFrequencyInSeconds = 0.1f;
    /// <summary>
    /// Allows the switching the allegiance of this Adv Car
    /// </summary>
    /// <param name="advancedCar"></param>
    public void SetRRAdvancedCarScript(RRAdvancedCar advancedCar)
    {
        // Copies per-car settings from the setup component; Update, CheckForAttack and
        // CheckForLaneSwitch all read myAdvCarSetupScript, so this must run before the first
        // frame.
        myAllegiance = advancedCar.allegiance;
        areWeHyperAggressive = false;
        doesNotAttack = advancedCar.doesNotAttack;
        doesNotAvoidTraffic = advancedCar.doesNotAvoidTraffic;
        applyRubberbanding = advancedCar.applyRubberbanding;
        myAdvCarSetupScript = advancedCar;
        isThisVehicleALogTruck = advancedCar.isALogTruck;

        // A new calculator is built on every call, so any state held by the previous one is
        // dropped when the setup script changes.
        aiDrivingSpeedCalculator = new AIDrivingSpeedCalculator(myAdvCarSetupScript, MissionParticipantSpeedAdjustmentModifier);
    }

    private RRAdvancedCar DEBUGassociatedAdvancedCar;

    /// <summary>
    /// True when the car is right of the road center; recomputed in UpdateCarOnRoadLocation and
    /// used by the avoidance, target and lane rules.
    /// </summary>
    public bool toRightOfRoad;
    /// <summary>
    /// Holds the forward probe and the side probes, indexed 0 to 8, that DetectObstacleCollisions
    /// fills.
    /// </summary>
    private ForwardRayCastResults forwardRayCastResults;

    public bool DEBUG_ShowCollisions = false;
    public LayerMask ObstacleLayer;

    public float MissionParticipantSpeedAdjustmentModifier = 0.9f;

    public bool applyRubberbanding = true;
    /// <summary>
    /// Sweep length of every capsule cast in DetectObstacleCollisions.
    /// </summary>
    public float traceDistance = 90f;
    private float turnAmountDueToObstacles = 0f;

    protected override void AttemptRRInitializeCarAI(RRCar car)
    {
        base.AttemptRRInitializeCarAI(car);

        amIDrivingInMyLane = false;
        turnAmountDriveTowardsABiker = 0f;

        forwardRayCastResults = new ForwardRayCastResults();

        // set this to true so the controller knows this is an Advanced Car
        car.isAnAdvancedCar = true;

        DEBUGassociatedAdvancedCar = car.GetComponent<RRAdvancedCar>();

        // Collider.bounds is a world-space box, so width and length are measured along world X and
        // Z at the moment of initialisation, not along the car's own axes.
        carWidth = AssociatedCar.carOnBikeCollider.bounds.size.x;

        carLength = AssociatedCar.carOnBikeCollider.bounds.size.z;
    }
    protected override void AttemptRRInitializeAICarForScene()
    {
        this.SetupCarPathing();
        // Two thirds of the road radius; RecalculateRoadRadius keeps the same ratio when the
        // radius changes.
        maxDriveableRoadRadius = 0.6666667f * roadRadius;
        // A car that starts inside the paved width snaps to its nearest lane; any other car gets a
        // random lane from the traffic range. Random.Range excludes the upper bound, so by default
        // it draws lanes 1 to NumberOfLanes.
        if (actualDistanceFromRoadCenter <= roadData.baseRoadWidth)
        {
            targetLaneIndex = GetClosestLaneIndex();
        }
        else
        {
            int maxRange;
            int minRange;
            if (this.roadData.trafficLaneRangeOverride.max > 0) { maxRange = roadData.trafficLaneRangeOverride.max; }
            else { maxRange = roadData.NumberOfLanes + 1; }
            if (this.roadData.trafficLaneRangeOverride.min > 0) { minRange = roadData.trafficLaneRangeOverride.min; }
            else { minRange = 1; }
            targetLaneIndex = UnityEngine.Random.Range(minRange, maxRange);
        }
    }

    public void RecalculateRoadRadius(float newRadius)
    {
        roadRadius = newRadius;
        maxDriveableRoadRadius = 0.6666667f * roadRadius;
    }

    private void Update()
    {
        // A suspended car clears the on-path flag and leaves steer and throttle as they were.
        if (AssociatedCar.suspendUpdates)
        {
            areWeDrivingOnPath = false;
            return;
        }

        //Determine road nodes that we will be traveling to.
        DetermineRoadNodesInFrontAndBehindCar(false);

        // The per-frame steering parts are cleared before any routine runs, so a routine skipped
        // this frame adds nothing.
        areWeDrivingOnPath = false;
        turnAmountDueToObstacles = 0f;
        turnAmountDriveOnPath = 0f;
        turnAmountDriveEnemyOffRoad = 0f;
        areWeDrivingAnEnemyOffTheRoad = false;

        actualDistanceFromRoadCenter = Pathfinding.Mathfx.getDistanceFromRoadCenter(
                    AssociatedCar.roadPosition.PrevNodePosition,
                    AssociatedCar.roadPosition.NextNodePosition,
                    currentPosition,
                    ref directionToRoadCenter
                );

        // Signed speed along the car's own forward axis, negative when rolling backwards.
        forwardSpeed = AssociatedCar.Transform.InverseTransformDirection(AssociatedCar.Rigidbody.velocity).z;

        // A negative value from the calculator means the car is judged stuck and should reverse.
        float gasPedalOrReverseGasPedalIfStuck = aiDrivingSpeedCalculator.GetReverseGasPedalIfStuck();

        AssociatedCar.throttle = gasPedalOrReverseGasPedalIfStuck;

        if (gasPedalOrReverseGasPedalIfStuck < 0f)
        {
            // When the car's next node is more than 20 nodes behind the first player's previous
            // node, the car is respawned and its stuck state cleared instead of reversing. For
            // example, a player at node 150 gives 130, which is greater than 120, so a car heading
            // to node 120 respawns.
            if (RRGameMode.Current.Players[0].actor.RoadPosition.PrevNodeIndex - 20 > AssociatedCar.roadPosition.NextNodeIndex)
            {
                AssociatedCar.PutCarBackOnTrack(false);
                aiDrivingSpeedCalculator.ResetStuck();
            }
            else
            {
                AssociatedCar.throttle = gasPedalOrReverseGasPedalIfStuck;
            }
            // While the car is stuck, no steering, avoidance, speed limit or lane logic runs this
            // frame.
            return;
        }

        AssociatedCar.throttle = 1;
        AssociatedCar.applyNormalBrakeThisFixedUpdate = false;
        AssociatedCar.handbrake = false;

        float absoluteValueOfAmountToTurnDueToObstacles = 0;

        if (!doesNotAvoidTraffic)
        {
            AvoidObstacles();
            absoluteValueOfAmountToTurnDueToObstacles = Mathf.Abs(turnAmountDueToObstacles);
        }

        // Obstacle steering above 0.05 in magnitude overrides all other steering, and
        // CheckForAttack is not called, so the attack timers pause during avoidance.
        if (absoluteValueOfAmountToTurnDueToObstacles > 0.05f)
        {
            // if we've detected obstacles, use the steering from that without using any other inputs
            AssociatedCar.steer = turnAmountDueToObstacles;
        }
        else
        {
            CheckForAttack();

            // Drive on a decent path.
            DriveOnPath();

            if (areWeDrivingAnEnemyOffTheRoad == true)
            {
                // During an attack the swerve is added on top of the path steering, so the car
                // keeps tracking its lane target while leaning toward the bike.
                AssociatedCar.steer = turnAmountDriveOnPath + turnAmountDriveEnemyOffRoad;
            }
            else
            {
                AssociatedCar.steer = turnAmountDriveOnPath;
                areWeDrivingOnPath = true;
            }
        }

        // Returns -1 when no turn slowdown applies.
        float maxSpeed = this.GetMaxSpeedWhenTurning();

        // Against the -1 "no limit" value, a reduction uses 100 as its base. A reduction of 40
        // gives 60 on a straight and 50 under a turn limit of 90, and the result never drops below
        // 1.
        if (SpeedReductionAmount > 0f)
        {
            if (maxSpeed > 0f)
            {
                maxSpeed = maxSpeed - SpeedReductionAmount;
            }
            else
            {
                maxSpeed = 100 - SpeedReductionAmount;
            }

            if (maxSpeed < 1f)
            {
                maxSpeed = 1f;
            }
        }

        AssociatedCar.throttle = aiDrivingSpeedCalculator.CalculateGasPedal(applyRubberbanding, forwardSpeed, maxSpeed);

        CheckForLaneSwitch();
    }

    public override void DetermineRoadNodesInFrontAndBehindCar(bool searchAllNodes)
    {
        base.DetermineRoadNodesInFrontAndBehindCar(searchAllNodes);

        // World up is expressed in the car's frame, its forward part is dropped and it is
        // converted back. This gives an up vector perpendicular to the car's forward axis, which
        // is used as the capsule axis and for the left vector in DetectObstacleCollisions.
        Vector3 localRoadNormal = AssociatedCar.Transform.InverseTransformDirection(Vector3.up);
        roadNormal = AssociatedCar.Transform.TransformDirection(localRoadNormal.x, localRoadNormal.y, 0).normalized;

        // The look direction runs from the previous node to the node three past the next one; near
        // the end of the node array it falls back to the direction to the next node.
        if ((AssociatedCar.roadPosition.NextNodeIndex + 3) < roadData.nodes.Length)
        {
            directionTo4thRoadNodeAhead = (roadData.nodes[(AssociatedCar.roadPosition.NextNodeIndex + 3)].position - AssociatedCar.roadPosition.PrevNodePosition).normalized;
        }
        else
        {
            directionTo4thRoadNodeAhead = directionToNextRoadNode;
        }
        UpdateCarOnRoadLocation();
    }

    private void UpdateCarOnRoadLocation()
    {
        actualDistanceFromRoadCenter = Pathfinding.Mathfx.getDistanceFromRoadCenter(
                AssociatedCar.roadPosition.PrevNodePosition,
                AssociatedCar.roadPosition.NextNodePosition,
                currentPosition,
                ref directionToRoadCenter
            );
        // The direction toward the center is compared with the road's left vector, taking the
        // vertical part from the center direction; if the center lies to the left, the car is on
        // the right side.
        toRightOfRoad = Vector3.Dot(new Vector3(leftVectorRelativeToNextRoadNode.x, directionToRoadCenter.y, leftVectorRelativeToNextRoadNode.z), directionToRoadCenter) > 0 ? true : false;
    }

    private void AvoidObstacles()
    {
        DetectObstacleCollisions();

        // DetectObstacleCollisions leaves hit set when the cast only struck this car's own body,
        // so this check stops the car from avoiding itself.
        if (forwardRayCastResults.forwardHitInfo.hitInfo.rigidbody == AssociatedCar.Rigidbody)
        {
            return;
        }

        differenceOfHorizontalDirectionOfCarAndBiker = 0f;

        if (forwardRayCastResults.forwardHitInfo.hit == true)
        {
            // we need to know if they are in our lane.
            // we also need to know if they are heading towards us.
            // if the above two hold we need to turn away from them.
            RRCar firstCollidedCar = forwardRayCastResults.forwardHitInfo.hitInfo.transform.GetComponent<RRCar>();
            bool collisionIsAnotherCar = false;
            carVelocity = AssociatedCar.Rigidbody.velocity;
            if (firstCollidedCar != null)
            {
                RRCarAIController secondCarAIController = firstCollidedCar.AIController;

                // A car that keeps to its own lane counts as an obstacle only when this car is
                // within 5.825 units of that lane; otherwise avoidance is skipped and path
                // steering takes over.
                if (secondCarAIController.amIDrivingInMyLane)
                {
                    if (!CheckIfWeAreCloseToTheLaneOfObstructingVehicle(secondCarAIController))
                    {
                        return;
                    }
                }
                // A car drifting left shows a negative local x, which becomes positive here; this
                // favours the right gap and so steers away from it.
                differenceOfHorizontalDirectionOfCarAndBiker = -transform.InverseTransformDirection(secondCarAIController.AssociatedCar.Rigidbody.velocity).x;
                collisionIsAnotherCar = true;
            }
            else
            {
                // For non-car obstacles the car's own sideways velocity is used, so it tends to
                // keep going the way it is already sliding.
                differenceOfHorizontalDirectionOfCarAndBiker = transform.InverseTransformDirection(carVelocity).x;
            }

            distToCollider = 0f;

            distToCollider = forwardRayCastResults.forwardHitInfo.hitInfo.distance;

            // On both sides probe index 8 lies two car widths out and index 0 lies eighteen out,
            // and the search moves outward. offsetCounter rises by one per step from 0.2, giving
            // base turns of about 0.11 × offsetCounter: 0.022 at the nearest gap and 0.242 at 2.2.
            int listCounter = 8;
            float offsetCounter = .2f;
            bool turnAmountHasBeenDetermined = false;
            bool isAForcedClear = false;
            for (; turnAmountHasBeenDetermined == false && listCounter != -1; listCounter--, offsetCounter += 1)
            {
                //We are looking for a gap in the obstacles so that we can pick whether to turn left or right.
                //With that being said after we find a gap we keep looking to determine what side would be best to avoid those obstacles.
                if (forwardRayCastResults.leftHitInfoArray[listCounter].hit == false)
                {
                    if (!(stayOnTheRoadAlways && !toRightOfRoad && maxDriveableRoadRadius < actualDistanceFromRoadCenter + 1.2f))
                    {
                        if (differenceOfHorizontalDirectionOfCarAndBiker < 7.25f)
                        {
                            turnAmountDueToObstacles = -0.33f * offsetCounter * 0.33333334f;
                            turnAmountHasBeenDetermined = true;
                        }
                        else if (listCounter > 0)
                        {
                            if ((forwardRayCastResults.rightHitInfoArray[listCounter - 1].hit && forwardRayCastResults.rightHitInfoArray[listCounter].hit)
                                || ((stayOnTheRoadAlways) && (toRightOfRoad) && (maxDriveableRoadRadius < actualDistanceFromRoadCenter + 1.2f)))
                            {
                                turnAmountDueToObstacles = -.9f;
                                isAForcedClear = true;
                                turnAmountHasBeenDetermined = true;
                                break;
                            }
                            else if ((!stayOnTheRoadAlways) && (toRightOfRoad) && (maxDriveableRoadRadius < actualDistanceFromRoadCenter + 1.2f))
                            {
                                turnAmountDueToObstacles = .9f;
                                turnAmountHasBeenDetermined = true;
                                break;
                            }
                        }
                    }
                }
                // For a right gap: if a left turn was already picked in this step, a positive
                // lateral value switches it to the matching right turn. Otherwise the gap is taken
                // for any value above -7.25, mirroring the left side, unless the car is near the
                // right edge.
                if (!forwardRayCastResults.rightHitInfoArray[listCounter].hit)
                {
                    if (turnAmountHasBeenDetermined == true)
                    {
                        if (differenceOfHorizontalDirectionOfCarAndBiker > 0)
                        {
                            if ((stayOnTheRoadAlways) && (toRightOfRoad) && (maxDriveableRoadRadius < actualDistanceFromRoadCenter + 1.2f))
                                continue;
                            turnAmountHasBeenDetermined = true;
                            turnAmountDueToObstacles = 0.33f * offsetCounter * 0.33333334f;
                        }
                        // Each continue steps the counters before the loop condition sees the
                        // decision, so offsetCounter ends one past the chosen step; break leaves
                        // it unchanged.
                        continue;
                    }
                    else
                    {
                        if ((stayOnTheRoadAlways) && (toRightOfRoad) && (maxDriveableRoadRadius < actualDistanceFromRoadCenter + 1.2f))
                            continue;
                        if (differenceOfHorizontalDirectionOfCarAndBiker > -7.25f)
                        {
                            turnAmountHasBeenDetermined = true;
                            turnAmountDueToObstacles = 0.33f * offsetCounter * 0.33333334f;
                            continue;
                        }
                        else if (listCounter > 0)
                        {
                            if ((forwardRayCastResults.leftHitInfoArray[listCounter - 1].hit && forwardRayCastResults.leftHitInfoArray[listCounter].hit)
                                || ((stayOnTheRoadAlways) && (!toRightOfRoad) && (maxDriveableRoadRadius < actualDistanceFromRoadCenter + 1.2f)))
                            {
                                turnAmountDueToObstacles = .9f;
                                isAForcedClear = true;
                                turnAmountHasBeenDetermined = true;
                                break;
                            }
                            else if ((!stayOnTheRoadAlways) && (!toRightOfRoad) && (maxDriveableRoadRadius < actualDistanceFromRoadCenter + 1.2f))
                            {
                                turnAmountDueToObstacles = -.9f;
                                turnAmountHasBeenDetermined = true;
                                continue;
                            }
                        }
                        continue;
                    }
                }
            }

            // offsetCounter above 2 therefore means the chosen gap was beyond the nearest probe
            // pair, or beyond the second pair after a break; this allows a wider clamp.
            bool useNewVelocityRule = false;
            if (turnAmountHasBeenDetermined)
            {
                if (offsetCounter > 2f)
                {
                    useNewVelocityRule = true;
                }
                bool isInTheSameLane = false;

                if (collisionIsAnotherCar)
                {
                    Transform carTransform = firstCollidedCar.Transform;
                    Vector3 forwardOfFirstCar = carTransform.forward;
                    Vector3 positionOfFirstCar = carTransform.position;
                    Vector3 directionToPosition = currentPosition - positionOfFirstCar;
                    // The obstructing car counts as same lane when this car lies within 70 degrees
                    // of its forward direction, that is, ahead of it; a car directly in front
                    // gives 0 degrees.
                    if (Vector3.Angle(forwardOfFirstCar, directionToPosition) < 70f)
                    {
                        isInTheSameLane = true;
                    }
                }

                float maxTurnModifier = 1f;

                // A throttle above 1.05 widens every clamp below by 30 percent.
                if (AssociatedCar.throttle > 1.05f)
                {
                    maxTurnModifier = 1.3f;
                }

                if (isInTheSameLane)
                {
                    // Both speeds are added as a closing speed, and the base turn is doubled and
                    // divided by the time to impact, so closer or faster threats steer harder. For
                    // example, base 0.242 at 30 units with speeds 20 and 10 gives 1 s and 0.484,
                    // which fits inside the 0.6 clamp.
                    timeToCollide = distToCollider / (forwardSpeed + firstCollidedCar.Rigidbody.velocity.magnitude);
                    turnAmountDueToObstacles = (turnAmountDueToObstacles * 2) / (timeToCollide);
                    if (isAForcedClear || useNewVelocityRule)
                    {
                        turnAmountDueToObstacles = Mathf.Clamp(turnAmountDueToObstacles, -0.6f * maxTurnModifier, 0.6f * maxTurnModifier);
                    }
                    else
                    {
                        turnAmountDueToObstacles = Mathf.Clamp(turnAmountDueToObstacles, -0.4f * maxTurnModifier, 0.4f * maxTurnModifier);
                    }
                }
                else
                {
                    // Here only this car's speed sets the time to impact, and the turn is clamped
                    // to 0.25, or to 0.4 when the gap was farther out.
                    timeToCollide = distToCollider / (forwardSpeed);
                    turnAmountDueToObstacles = (turnAmountDueToObstacles) / (timeToCollide);
                    if (useNewVelocityRule)
                    {
                        turnAmountDueToObstacles = Mathf.Clamp(turnAmountDueToObstacles, -0.4f * maxTurnModifier, 0.4f * maxTurnModifier);
                    }
                    else
                    {
                        turnAmountDueToObstacles = Mathf.Clamp(turnAmountDueToObstacles, -0.25f * maxTurnModifier, 0.25f * maxTurnModifier);
                    }
                }
            }
        }
    }
    private void CheckForAttack()
    {
        // A cooldown counts up to timeBetweenAttacks, then up to lengthOfAttack seconds of pushing
        // follow; losing the target mid-attack or using up the length restarts the cooldown from
        // zero.
        if (doesNotAttack) return;
        if (timeSinceLastAttack > myAdvCarSetupScript.timeBetweenAttacks)
        {
            if (timeOfAttack < myAdvCarSetupScript.lengthOfAttack)
            {
                // run bikers on the left or right off the road if they're in our lane.
                RunEnemiesOffTheRoad();
                if (areWeDrivingAnEnemyOffTheRoad)
                {
                    timeOfAttack += Time.deltaTime;
                }
                else
                {
                    // The timers reset only if an attack had begun, so waiting for a target after
                    // the cooldown does not restart it.
                    if (timeOfAttack > 0)
                    {
                        timeOfAttack = 0;
                        timeSinceLastAttack = 0;
                    }
                }
            }
            else
            {
                timeOfAttack = 0;
                timeSinceLastAttack = 0f;
            }
        }
        else
        {
            timeSinceLastAttack += Time.deltaTime;
        }
    }
    protected void RunEnemiesOffTheRoad()
    {
        // An enemy is any bike whose allegiance differs from ours and is not DoNotAttackThisTeam;
        // null entries are skipped, and only the first enemy found matters.
        float steeringAmountToDeviateFromRoad = RROverseer.Instance.AIData.AdvancedCarAttackSteeringAmount;
        // if we need to run someone off the road to avoid them, steer away from them.
        for (int i = 0; i < this.leftSideDetectionScript.listOfBikesInTriggerZone.Count; i++)
        {
            RRBike enemyBike = leftSideDetectionScript.listOfBikesInTriggerZone[i];
            if (enemyBike == null) continue;
            RRParticipant.Allegiance theirAllegiance = enemyBike.AssociatedActor.allegiance;
            if (theirAllegiance != myAllegiance && theirAllegiance != RRParticipant.Allegiance.DoNotAttackThisTeam)
            {
                Vector3 carDirection = AssociatedCar.roadPosition.RoadDirection.normalized;
                Vector3 localCarDirection = transform.InverseTransformDirection(carDirection);

                // The swerve applies only while the road direction, seen from the car, points less
                // than the steering amount to the car's right, which limits how far the car yaws
                // off the road. The attack flag is set either way.
                if (localCarDirection.x < steeringAmountToDeviateFromRoad)
                {
                    turnAmountDriveEnemyOffRoad = -steeringAmountToDeviateFromRoad;
                }
                areWeDrivingAnEnemyOffTheRoad = true;
                break;
            }
        }
        // if we don't need to run them off the road to the left, check right side.
        if (!areWeDrivingAnEnemyOffTheRoad)
        {
            for (int i = 0; i < rightSideDetectionScript.listOfBikesInTriggerZone.Count; i++)
            {
                RRBike enemyBike = rightSideDetectionScript.listOfBikesInTriggerZone[i];
                if (enemyBike == null) continue;
                RRParticipant.Allegiance theirAllegiance = enemyBike.AssociatedActor.allegiance;
                if (theirAllegiance != myAllegiance && theirAllegiance != RRParticipant.Allegiance.DoNotAttackThisTeam)
                {
                    Vector3 carDirection = AssociatedCar.roadPosition.RoadDirection.normalized;
                    Vector3 localCarDirection = transform.InverseTransformDirection(carDirection);

                    // Mirror of the left check, steering right toward a bike on the right.
                    if (localCarDirection.x > -steeringAmountToDeviateFromRoad)
                    {
                        turnAmountDriveEnemyOffRoad = steeringAmountToDeviateFromRoad;
                    }
                    areWeDrivingAnEnemyOffTheRoad = true;
                    break;
                }
            }
        }

        // Attack audio starts only when not already playing; with no clips, the source plays
        // whatever clip it already holds.
        if (areWeDrivingAnEnemyOffTheRoad)
        {
            if (this.myAdvCarSetupScript.attackAudio == null)
            {
                PDLogger.LogWarning(this, "No attack audio source found for car.");
            }
            else if (!myAdvCarSetupScript.attackAudio.isPlaying)
            {
                if (myAdvCarSetupScript.attackAudioClips.Count == 0)
                {
                    PDLogger.LogWarning(this, "No attack audio clips found for car.");
                }
                else
                {
                    myAdvCarSetupScript.attackAudio.clip = myAdvCarSetupScript.attackAudioClips.Random();
                }
                myAdvCarSetupScript.attackAudio.Play();
            }
        }
    }

    //Calls some functions to find a good node along the look ahead list to drive to, then sets turnAmountDriveOnPath to steer the
    //car to the target location.
    protected override bool DriveOnPath()
    {
        // Steering comes from the lane target at the current look-ahead index, and the method
        // always returns true.
        CalculateCurrentLookAheadIndexUsingRoadMarkers();

        Vector3 localTargetPosition = DetermineTargetPosition(currentLookAheadIndex);

        turnAmountDriveOnPath = DetermineSteerAmount(localTargetPosition);

        DEBUG_pathfindingTargetPosition = localTargetPosition;

        return true;
    }

    /// <summary>
    /// Calculates the desired position that this Advanced Car wants to follow
    /// </summary>
    /// <param name="lookAheadIndex"></param>
    /// <returns></returns>
    private Vector3 DetermineTargetPosition(int lookAheadIndex)
    {
        RoadNode[] nodes = roadData.nodes;

        // Indices past the node array are clamped to the last node; the node count comes from
        // roadData, while the position is looked up on the scene's main road.
        lookAheadIndex = lookAheadIndex >= nodes.Length ? nodes.Length - 1 : lookAheadIndex;

        Vector3 targetPosition;

        RoadData mainRoadData = RRSceneManager.Instance.mainRoad;

        if (nodes.Length > lookAheadIndex)
        {
            targetPosition = mainRoadData.GetWorldPosition(lookAheadIndex, targetLaneIndex);
        }
        else
        {
            targetPosition = mainRoadData.GetWorldPosition(mainRoadData.nodes.Last().index, targetLaneIndex);
        }
        // With lane 0 the looked-up position is moved along the direction away from the road
        // center by the car's current offset, capped at maxDriveableRoadRadius.
        if (targetLaneIndex == 0)
        {
            float maxDrivableDistance = Mathf.Clamp(actualDistanceFromRoadCenter, 0, this.maxDriveableRoadRadius);
            if (toRightOfRoad)
                targetPosition += -directionToRoadCenter * maxDrivableDistance;
            else targetPosition -= directionToRoadCenter * maxDrivableDistance;
        }
        return targetPosition;
    }

    private void CheckForLaneSwitch()
    {
        // Cars set to stay in their lane never switch.
        if (myAdvCarSetupScript.stayInLane) return;
        if (timeBetweenLaneSwitches == 0f)
        {
            timeBetweenLaneSwitches = UnityEngine.Random.Range(RROverseer.Instance.AIData.MinimumTimeBetweenLaneSwitches, RROverseer.Instance.AIData.MaximumTimeBetweenLaneSwitches);
        }

        timeSinceLastLaneSwitch += Time.deltaTime;

        // Once the timer passes the interval, a new lane and a new random interval are drawn.
        if (timeSinceLastLaneSwitch > timeBetweenLaneSwitches)
        {
            FindNewLane();
            timeSinceLastLaneSwitch = 0f;
            timeBetweenLaneSwitches = UnityEngine.Random.Range(RROverseer.Instance.AIData.MinimumTimeBetweenLaneSwitches, RROverseer.Instance.AIData.MaximumTimeBetweenLaneSwitches);
        }
    }
    public void FindNewLane()
    {
        RoadData mainRoadData = RRSceneManager.Instance.mainRoad;
        int maxRange;
        int minRange;
        if (mainRoadData.trafficLaneRangeOverride.max > 0) { maxRange = mainRoadData.trafficLaneRangeOverride.max; }
        else { maxRange = mainRoadData.NumberOfLanes + 1; }
        if (mainRoadData.trafficLaneRangeOverride.min > 0) { minRange = mainRoadData.trafficLaneRangeOverride.min; }
        else { minRange = 1; }
        // Collects the target lanes of every other living advanced car in the mission, so the draw
        // below can avoid them.
        List<int> takenLaneIndexes = new List<int>();
        foreach (RRParticipant curParticipant in RRGameMode.Current.CurrentMission.AllParticipants)
        {
            RRAdvancedCar curAdvCar = curParticipant as RRAdvancedCar;
            if (curAdvCar != null
                && curParticipant.HealthTracker.isAlive
                && curAdvCar != myAdvCarSetupScript)
            {
                RRAdvancedCarAIController otherCarController = curAdvCar.thisCar.AIController as RRAdvancedCarAIController;
                if (otherCarController != null)
                {
                    takenLaneIndexes.Add(otherCarController.TargetLaneIndex);
                }
            }
        }

        targetLaneIndex = UnityEngine.Random.Range(minRange, maxRange);

        // On a clash the index steps upward, wrapping to minRange at maxRange, for up to the range
        // size in tries. With range 1 to 3 and lanes 2 and 3 taken, a draw of 2 moves to 3 and
        // then wraps to 1. If every lane is taken, the last index tried is kept.
        if (takenLaneIndexes.Contains(targetLaneIndex))
        {
            int attempts = maxRange - minRange + 1;
            for (int i = 0; i < attempts && takenLaneIndexes.Contains(targetLaneIndex); i++)
            {
                targetLaneIndex++;
                if (targetLaneIndex >= maxRange)
                {
                    targetLaneIndex = minRange;
                }
            }
        }
    }
    private int GetClosestLaneIndex()
    {
        RoadData mainRoadData = RRSceneManager.Instance.mainRoad;
        int closestIndex = 1;
        float laneSpacing = 0f;
        // Lane spacing is the gap between the two outermost right offsets, or twice the single
        // offset when there is only one.
        if (mainRoadData.rightLaneOffsets.Length > 1)
        {
            laneSpacing = mainRoadData.rightLaneOffsets[mainRoadData.rightLaneOffsets.Length - 1] - mainRoadData.rightLaneOffsets[mainRoadData.rightLaneOffsets.Length - 2];
        }
        else
        {
            laneSpacing = mainRoadData.rightLaneOffsets[0] * 2;
        }
        // Lanes are numbered from 1 at the outermost left lane, so right lane i becomes left count
        // + i + 1 and left lane i becomes left count - i. Scanning inward from the outermost lane,
        // the first lane whose offset minus spacing is below the car's distance wins. With offsets
        // 2 and 6 on each side and spacing 4, a car 5 units right gets 2 + 1 + 1 = 4.
        if (toRightOfRoad)
        {
            for (int i = mainRoadData.rightLaneOffsets.Length - 1; i >= 0; i--)
            {
                if (actualDistanceFromRoadCenter > mainRoadData.rightLaneOffsets[i] - laneSpacing)
                {
                    closestIndex = mainRoadData.leftLaneOffsets.Length + i;
                    return closestIndex + 1;
                }
            }
        }
        else
        {
            for (int i = mainRoadData.leftLaneOffsets.Length - 1; i >= 0; i--)
            {
                if (actualDistanceFromRoadCenter > mainRoadData.leftLaneOffsets[i] - laneSpacing)
                {
                    closestIndex = mainRoadData.leftLaneOffsets.Length - (i + 1);
                    return closestIndex + 1;
                }
            }
        }
        // Reached only when no lane matched; the default of 1 is clamped to the traffic range,
        // whose upper bound here is NumberOfLanes, inclusive under Mathf.Clamp.
        int maxRange;
        int minRange;
        if (mainRoadData.trafficLaneRangeOverride.max > 0) { maxRange = mainRoadData.trafficLaneRangeOverride.max; }
        else { maxRange = mainRoadData.NumberOfLanes; }
        if (mainRoadData.trafficLaneRangeOverride.min > 0) { minRange = mainRoadData.trafficLaneRangeOverride.min; }
        else { minRange = 1; }

        closestIndex = Mathf.Clamp(closestIndex, minRange, maxRange);
        return closestIndex;
    }

    /// <summary>
    /// Computes the steering amount based on the targetPosition.
    /// </summary>
    /// <param name="targetPosition"></param>
    /// <returns></returns>
    private float DetermineSteerAmount(Vector3 targetPosition)
    {
        float returnValue = 0;
        // The x part of the normalized direction to the target in car space is the raw steer, from
        // -1 for hard left to 1 for hard right.
        Vector3 relTargetDirection = (AssociatedCar.Transform.InverseTransformDirection(targetPosition - currentPosition)).normalized;

        // GetMaxSpeedWhenTurning also calls this method, so after Update this field holds its
        // farther look-ahead target.
        targetPositionForDriveOnPath = targetPosition;
        returnValue = relTargetDirection.x;
        // Below speed 10 steering is capped at ±0.1. Between 10 and 30, any steer beyond 0.1 is
        // scaled by speed/30, so 0.6 at speed 15 becomes 0.3.
        if (forwardSpeed < 30f)
        {
            if (forwardSpeed < 10f)
            {
                returnValue = Mathf.Clamp(returnValue, -0.1f, 0.1f);
            }
            else
            {
                if (Math.Abs(returnValue) > 0.1f)
                {
                    returnValue = forwardSpeed * 0.033333f * returnValue;
                }
            }
        }
        returnValue *= myAdvCarSetupScript.additionalSteeringMultiplier;
        return returnValue;
    }
    private void GetClosestPlayerSqrDistanceAndIndex(out float sqrDistance, out int index)
    {
        // With no players the outputs stay float.MaxValue and -1.
        sqrDistance = float.MaxValue;
        index = -1;
        ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
        for (int i = 0; i < players.Count; i++)
        {
            Transform playerTransform = players[i].actor.VehicleTransform;
            float squaredDistanceToPlayer = (playerTransform.position - currentPosition).sqrMagnitude;
            if (squaredDistanceToPlayer < sqrDistance)
            {
                sqrDistance = squaredDistanceToPlayer;
                index = i;
            }
        }
    }
    private RRAdvancedCarAIController GetClosestAdvancedCar()
    {
        RRAdvancedCarAIController returnValue = null;
        float smallestDistanceFound = float.MaxValue;
        for (int i = 0; i < RRAdvancedCar.AllActive.Count; i++)
        {
            RRAdvancedCar advancedCar = RRAdvancedCar.AllActive[i];

            RRAdvancedCarAIController advancedCarAIController = advancedCar.thisCar.AIController as RRAdvancedCarAIController;
            // Skips controllers that are missing, this one, inactive, or on log trucks; the method
            // returns null if none remain.
            if (advancedCarAIController == null || advancedCarAIController == this || !advancedCarAIController.isActiveAndEnabled || advancedCarAIController.isThisVehicleALogTruck) { continue; }

            float squaredDistanceOfTheseCars = (AssociatedCar.Transform.position - advancedCarAIController.AssociatedCar.Transform.position).sqrMagnitude;
            if (smallestDistanceFound > squaredDistanceOfTheseCars)
            {
                smallestDistanceFound = squaredDistanceOfTheseCars;
                returnValue = advancedCarAIController;
            }
        }
        return returnValue;
    }
    public int TargetLaneIndex
    {
        get { return targetLaneIndex; }
    }

    public bool IsSpeedReduced { get; set; }

    public void ReduceMaxSpeed(float amountToReduce)
    {
        // Reductions add up, and a negative amount undoes one, as the front trigger does when it
        // passes back -40; IsSpeedReduced follows whether the total is nonzero.
        SpeedReductionAmount += amountToReduce;
        if (SpeedReductionAmount != 0)
            IsSpeedReduced = true;
        else
            IsSpeedReduced = false;
    }

    private bool CheckIfWeAreCloseToTheLaneOfObstructingVehicle(RRCarAIController carAIScript)
    {
        float distOfCarsCenterOffFromRoadCenter;
        // Measures the gap between this car's distance from center and the other car's lane
        // distance: subtracted when both are on the same side, added when they are on opposite
        // sides. Within ±5.825 counts as close. For example, this car 4 right with the other lane
        // 6 right gives -2 (close), while the other lane 6 left gives 10 (not close).
        float otherCarsDistFromRoadCenter = Mathf.Abs(carAIScript.laneDistanceFromRoadCenter);
        if (toRightOfRoad)
        {
            if (carAIScript.shouldDriveOnRightSideOfRoad)
            {
                distOfCarsCenterOffFromRoadCenter = actualDistanceFromRoadCenter - otherCarsDistFromRoadCenter;
            }
            else
            {
                distOfCarsCenterOffFromRoadCenter = actualDistanceFromRoadCenter + otherCarsDistFromRoadCenter;
            }
        }
        else
        {
            if (!carAIScript.shouldDriveOnRightSideOfRoad)
            {
                distOfCarsCenterOffFromRoadCenter = actualDistanceFromRoadCenter - otherCarsDistFromRoadCenter;
            }
            else
            {
                distOfCarsCenterOffFromRoadCenter = actualDistanceFromRoadCenter + otherCarsDistFromRoadCenter;
            }
        }
        if (distOfCarsCenterOffFromRoadCenter < 5.825f
            && distOfCarsCenterOffFromRoadCenter > -5.825f)
            return true;
        return false;
    }

    private float timeToCollide = 0f;

    private void DetectObstacleCollisions()
    {
        timeToCollide = 0;
        // Old results are cleared first because the method can return after the forward cast,
        // leaving the side probes unset.
        forwardRayCastResults.NullifyHitInfos();
        // Crossing forward with the road normal gives the car's left in Unity's left-handed frame.
        leftVectorRelativeToBikeHeading = Vector3.Cross(forwardDirection, roadNormal).normalized;

        Vector3 forwardOffsetAmount = AssociatedCar.Transform.forward * carLength;

        // Each capsule spans from the car's nose up to 100 units along the road normal and is
        // swept toward the fourth node ahead.
        Vector3 startPosition = currentPosition + (roadNormal * 100) + forwardOffsetAmount;
        Vector3 endPosition = currentPosition + forwardOffsetAmount;

        // The forward capsule's radius is half the car width, while the side probes use the full
        // width.
        forwardRayCastResults.forwardHitInfo.hit = Physics.CapsuleCast(endPosition, startPosition, carWidth * .5f, directionTo4thRoadNodeAhead, out forwardRayCastResults.forwardHitInfo.hitInfo, traceDistance, ObstacleLayer);
        if (!forwardRayCastResults.forwardHitInfo.hit)
        {
            return;
        }
        // Side probes are cast only after a forward hit on something other than this car.
        if (forwardRayCastResults.forwardHitInfo.hitInfo.rigidbody == AssociatedCar.Rigidbody)
        {
            return;
        }

        // Left probe 0 sits 18 car widths to the left.
        Vector3 starting5WidthPosition = currentPosition + forwardOffsetAmount + (leftVectorRelativeToBikeHeading * carWidth * 18);
        startPosition = starting5WidthPosition + (roadNormal * 100);


        forwardRayCastResults.leftHitInfoArray[0].hit = Physics.CapsuleCast(starting5WidthPosition, startPosition, carWidth, directionTo4thRoadNodeAhead, out forwardRayCastResults.leftHitInfoArray[0].hitInfo, traceDistance, ObstacleLayer);
       
        int offsetRayCast = 1;
        int listCounter = 8;
        // Left probes 1 to 8 sit 16 down to 2 widths left, two widths apart, so higher indexes are
        // nearer the car.
        Vector3 offsetFromLeftVectorDifference = leftVectorRelativeToBikeHeading * carWidth * 2;
        for (; offsetRayCast != (8 + 1); offsetRayCast++)
        {
            starting5WidthPosition = currentPosition + forwardOffsetAmount + (offsetFromLeftVectorDifference * listCounter);
            startPosition = starting5WidthPosition + (roadNormal * 100);
            if (DEBUG_ShowCollisions)
            {
                Debug.DrawRay(starting5WidthPosition, directionTo4thRoadNodeAhead * traceDistance, Color.cyan, 0.05f);

            }
            forwardRayCastResults.leftHitInfoArray[offsetRayCast].hit = Physics.CapsuleCast(starting5WidthPosition, startPosition, carWidth, directionTo4thRoadNodeAhead, out forwardRayCastResults.leftHitInfoArray[offsetRayCast].hitInfo, traceDistance, ObstacleLayer);

            listCounter--;
        }

        offsetRayCast = 0;
        // Right probes 0 to 8 sit 18 down to 2 widths right, matching the left layout index for
        // index.
        listCounter = 9;

        for (; offsetRayCast != 9; offsetRayCast++)
        {
            starting5WidthPosition = currentPosition + forwardOffsetAmount + (-offsetFromLeftVectorDifference * listCounter);
            startPosition = starting5WidthPosition + (roadNormal * 100);
            if (DEBUG_ShowCollisions)
            {
                Debug.DrawRay(starting5WidthPosition, directionTo4thRoadNodeAhead * traceDistance, Color.yellow, 0.05f);
            }
            forwardRayCastResults.rightHitInfoArray[offsetRayCast].hit = Physics.CapsuleCast(starting5WidthPosition, startPosition, carWidth, directionTo4thRoadNodeAhead, out forwardRayCastResults.rightHitInfoArray[offsetRayCast].hitInfo, traceDistance, ObstacleLayer);
            listCounter--;
        }
    }

    private float GetMaxSpeedWhenTurning()
    {
        int lookaheadIndexDifference = myAdvCarSetupScript.numberOfRoadNodesToLookAheadForSlowingOnTurns;
        // Below speed 50 the look-ahead is fixed at 10 nodes; it counts backwards when the course
        // is driven in reverse.
        if (forwardSpeed < 50f)
        {
            lookaheadIndexDifference = 10;
        }
        int targetLookAheadIndex = currentLookAheadIndex + (driveCourseBackwards ? -(lookaheadIndexDifference) : lookaheadIndexDifference);

        Vector3 localTargetPosition = DetermineTargetPosition(targetLookAheadIndex);

        // Magnitude of the steer the car would need toward that farther target, capped at 0.5.
        float predictedSteeringAmount = Mathf.Clamp(Mathf.Abs(DetermineSteerAmount(localTargetPosition)), 0f, 0.5f);

        float maxSpeedWhenTurning = -1f;
        // From the braking threshold upward, the speed limit drops in proportion to steer over
        // threshold. For example, threshold 0.2, steer 0.4, maxSpeedOnTurns 80 and
        // speedReductionPerSteeringAmount 20 give 80 - 2 × 20 = 40; below the threshold, -1 means
        // no limit.
        if (predictedSteeringAmount >= myAdvCarSetupScript.maxPredictedSteeringBeforeBraking)
        {
            maxSpeedWhenTurning = myAdvCarSetupScript.maxSpeedOnTurns - ((predictedSteeringAmount / myAdvCarSetupScript.maxPredictedSteeringBeforeBraking) * myAdvCarSetupScript.speedReductionPerSteeringAmount);
        }

        myAdvCarSetupScript.debugPredictedSteering = predictedSteeringAmount;
        myAdvCarSetupScript.debugSlowdownLookAheadIndex = targetLookAheadIndex;

        return maxSpeedWhenTurning;
    }
}
