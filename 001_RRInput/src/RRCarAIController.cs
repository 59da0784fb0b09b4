using System.Collections;
using UnityEngine;

/// <summary>
/// The AI that drives a car. Its prefab is put under the car (RRCar.AIController); it keeps the car's road position up
/// to date and follows a lane of the road. On its own it drives traffic: VehicleUpdate, which the traffic manager starts
/// when it spawns the car, keeps the car in its lane at its top speed and pulls it over in pull-over zones (the car
/// itself steers toward targetPositionForDriveOnPath). In online games the car has no engine: this AI moves it along its
/// lane at the online traffic speed. RRAdvancedCarAIController and RRAdvancedCarRunOverTargetAIController drive the
/// mission cars and override the pathing.
/// </summary>
public class RRCarAIController : MonoBehaviour
{
    #region Constants
    /// <summary>Nodes searched on each side of the last known nodes when the road position is updated.</summary>
    private const int NodesSearchedEachSide = 8;
    /// <summary>The target on the road is at least this far ahead, and further the faster the car goes.</summary>
    private const float MinimumLookAheadDistance = 12f;
    private const float LookAheadSecondsAtCurrentSpeed = 0.6f;
    /// <summary>How often a traffic car rethinks its driving.</summary>
    private const float VehicleUpdateInterval = 0.1f;
    /// <summary>How far from its lane's center a car still counts as driving in its lane.</summary>
    private const float InLaneTolerance = 1.5f;
    /// <summary>How far past the outermost lane a pulled-over car stops.</summary>
    private const float PullOverDistancePastOutermostLane = 2.5f;
    /// <summary>A car that's this much faster than it should be brakes.</summary>
    private const float SpeedOverMaxBeforeBraking = 5f;
    #endregion

    #region Public Variables
    [Tooltip("The top speed of this car. The traffic manager sets it by the direction the car drives.")]
    public float maxPossibleSpeed = 60f;

    /// <summary>The car drives toward the start of the road (opposing traffic).</summary>
    [System.NonSerialized] public bool driveCourseBackwards;
    /// <summary>Where the car's lane is: the distance from the road's center, positive to the right of the road.</summary>
    [System.NonSerialized] public float laneDistanceFromRoadCenter;
    /// <summary>How far the car is from the road's center (unsigned).</summary>
    [System.NonSerialized] public float actualDistanceFromRoadCenter;
    [System.NonSerialized] public bool shouldDriveOnRightSideOfRoad;
    /// <summary>The lane index the car was spawned in (0 when it has none yet).</summary>
    [System.NonSerialized] public int whichLaneAmISupposedToBeIn;
    /// <summary>The car is near the center of its lane; other cars needn't avoid it unless they are in that lane.</summary>
    [System.NonSerialized] public bool amIDrivingInMyLane;
    /// <summary>The car falls from the sky in a car rain; it isn't steered.</summary>
    [System.NonSerialized] public bool isThisACarRainVehicle;
    /// <summary>A traffic car entered a pull-over zone: it moves off its lane to the road's edge and stops.</summary>
    [System.NonSerialized] public bool shouldIPullOverIfIAmANonAdvancedCar;

    /// <summary>This update the car steers toward targetPositionForDriveOnPath.</summary>
    [System.NonSerialized] public bool areWeDrivingOnPath;
    [System.NonSerialized] public Vector3 targetPositionForDriveOnPath;
    /// <summary>The car's speed along its heading at the last update.</summary>
    [System.NonSerialized] public float forwardSpeed;

    // Online
    /// <summary>Online, the car is on the track and this AI moves it.</summary>
    [System.NonSerialized] public bool moveOnlineCar;
    [System.NonSerialized] public float speedOfMultiplayerCar;
    /// <summary>Extra speed (negative to slow down) for a client's car to catch up with the server's copy.</summary>
    [System.NonSerialized] public float carSpeedAdditionToSyncPosition;
    #endregion

    #region Protected Variables
    protected RoadData roadData;
    protected float roadRadius;

    protected Vector3 currentPosition;
    protected Vector3 forwardDirection;
    protected Vector3 carVelocity;
    protected Vector3 roadNormal = Vector3.up;
    protected Vector3 directionToRoadCenter;
    protected Vector3 directionToNextRoadNode;
    protected Vector3 directionTo4thRoadNodeAhead;
    protected Vector3 leftVectorRelativeToNextRoadNode;
    protected Vector3 leftVectorRelativeToBikeHeading;

    /// <summary>The node of the road the car heads for (an index on the road).</summary>
    protected int currentLookAheadIndex;
    protected float turnAmountDriveOnPath;
    protected float turnAmountDriveTowardsABiker;
    protected Vector3 DEBUG_pathfindingTargetPosition;
    #endregion

    private bool isCarAIRRInitialized;
    private bool isCarAIRRInitializedForScene;
    private bool isCarAIRRActuated;

    public RRCar AssociatedCar { get; private set; }

    #region Life cycle
    public void RRInitializeCarAI(RRCar car)
    {
        if (isCarAIRRInitialized)
            return;

        // The AI sleeps until the car is actuated.
        enabled = false;
        AttemptRRInitializeCarAI(car);
        isCarAIRRInitialized = true;
    }

    protected virtual void AttemptRRInitializeCarAI(RRCar car)
    {
        AssociatedCar = car;
    }

    public void RRTeardownCarAI()
    {
        if (!isCarAIRRInitialized)
            return;

        RRDeactuateCarAI();
        RRTeardownCarAIForScene();
        AssociatedCar = null;
        isCarAIRRInitialized = false;
    }

    public void RRInitializeCarAIForScene()
    {
        if (isCarAIRRInitializedForScene)
            return;

        AttemptRRInitializeAICarForScene();
        isCarAIRRInitializedForScene = true;
    }

    /// <summary>
    /// Setup that needs the road: by default the car follows the main road.
    /// </summary>
    protected virtual void AttemptRRInitializeAICarForScene()
    {
        SetupCarPathing();
    }

    /// <summary>
    /// The online counterpart of RRInitializeCarAIForScene: the car follows the online road at the online traffic speed.
    /// </summary>
    public void MultiplayerInitialize()
    {
        roadData = OnlineMultiplayerController.Instance.roadData;
        if (OnlineRRTrafficManager.Instance != null)
        {
            speedOfMultiplayerCar = OnlineRRTrafficManager.Instance.speedOfMultiplayerCars;
        }
        SetupCarPathing();
        isCarAIRRInitializedForScene = true;
    }

    public void RRTeardownCarAIForScene()
    {
        if (!isCarAIRRInitializedForScene)
            return;

        RRDeactuateCarAI();
        roadData = null;
        isCarAIRRInitializedForScene = false;
    }

    public void RRActuateCarAI()
    {
        if (isCarAIRRActuated)
            return;

        enabled = true;
        isCarAIRRActuated = true;
    }

    public void RRDeactuateCarAI()
    {
        if (!isCarAIRRActuated)
            return;

        StopAllCoroutines();
        areWeDrivingOnPath = false;
        moveOnlineCar = false;
        carSpeedAdditionToSyncPosition = 0f;
        shouldIPullOverIfIAmANonAdvancedCar = false;
        enabled = false;
        isCarAIRRActuated = false;
    }
    #endregion

    #region Road
    /// <summary>
    /// Takes the road the car is on (the main road unless one is set), finds where on it the car is and heads for the
    /// nodes in front of it.
    /// </summary>
    protected void SetupCarPathing()
    {
        if (roadData == null)
        {
            roadData = RRSceneManager.Instance.mainRoad;
        }
        roadRadius = roadData.baseRoadWidth;

        DetermineRoadNodesInFrontAndBehindCar(true);

        if (AssociatedCar.roadPosition != null)
        {
            actualDistanceFromRoadCenter = Pathfinding.Mathfx.getDistanceFromRoadCenter(
                AssociatedCar.roadPosition.PrevNodePosition,
                AssociatedCar.roadPosition.NextNodePosition,
                currentPosition,
                ref directionToRoadCenter);
            currentLookAheadIndex = AssociatedCar.roadPosition.NextNodeIndex;
        }
    }

    /// <summary>
    /// Finds the road nodes in front of and behind the car (near the last known ones, or along the whole road) and
    /// updates the car's road position and the directions along the road.
    /// </summary>
    public virtual void DetermineRoadNodesInFrontAndBehindCar(bool searchAllNodes)
    {
        if (AssociatedCar == null || AssociatedCar.roadPosition == null || roadData == null || roadData.nodes == null || roadData.nodes.Length < 2)
            return;

        RoadPosition roadPosition = AssociatedCar.roadPosition;
        RoadNode[] nodes = roadData.nodes;
        currentPosition = AssociatedCar.Transform.position;
        forwardDirection = AssociatedCar.Transform.forward;

        int startIndex = 0;
        int finishIndex = nodes.Length - 1;
        if (!searchAllNodes)
        {
            startIndex = Mathf.Clamp(Mathf.Min(roadPosition.PrevNodeIndex, roadPosition.NextNodeIndex) - NodesSearchedEachSide, 0, nodes.Length - 1);
            finishIndex = Mathf.Clamp(Mathf.Max(roadPosition.PrevNodeIndex, roadPosition.NextNodeIndex) + NodesSearchedEachSide, 0, nodes.Length - 1);
        }

        int closestIndex = RRUtility.FindClosestRoadNode(currentPosition, nodes, startIndex, finishIndex);
        roadPosition.UpdatePosition(currentPosition, forwardDirection, closestIndex);

        directionToNextRoadNode = (roadPosition.NextNodePosition - roadPosition.PrevNodePosition).normalized;
        leftVectorRelativeToNextRoadNode = Vector3.Cross(directionToNextRoadNode, Vector3.up).normalized;
    }

    /// <summary>
    /// Picks the node the car heads for: the first node, in the direction the car drives, at least the look-ahead
    /// distance (longer at speed) along the road from the node in front of the car. At the road's end the car stops.
    /// </summary>
    protected void CalculateCurrentLookAheadIndexUsingRoadMarkers()
    {
        RoadNode[] nodes = roadData.nodes;
        int step = driveCourseBackwards ? -1 : 1;
        int index = Mathf.Clamp(AssociatedCar.roadPosition.NextNodeIndex, 0, nodes.Length - 1);
        float startDistance = nodes[index].distanceFromStart;
        float lookAheadDistance = Mathf.Max(MinimumLookAheadDistance, forwardSpeed * LookAheadSecondsAtCurrentSpeed);

        while (index + step >= 0 && index + step < nodes.Length && Mathf.Abs(nodes[index].distanceFromStart - startDistance) < lookAheadDistance)
        {
            index += step;
        }

        currentLookAheadIndex = index;
        AssociatedCar.carAtEndOfPath = index + step < 0 || index + step >= nodes.Length;
    }

    /// <summary>
    /// Where the car's lane (or, pulling over, the road's edge on its side) is at a node.
    /// </summary>
    private Vector3 LanePositionAtNode(int nodeIndex)
    {
        RoadNode node = roadData.nodes[nodeIndex];
        Vector3 rightOfRoad = Vector3.Cross(node.normal, node.direction).normalized;
        float offset = laneDistanceFromRoadCenter;
        if (shouldIPullOverIfIAmANonAdvancedCar)
        {
            float[] laneOffsets = shouldDriveOnRightSideOfRoad ? roadData.rightLaneOffsets : roadData.leftLaneOffsets;
            float outermostLane = laneOffsets.Length == 0 ? roadData.baseRoadWidth : 0f;
            for (int i = 0; i < laneOffsets.Length; i++)
            {
                outermostLane = Mathf.Max(outermostLane, laneOffsets[i]);
            }
            offset = (shouldDriveOnRightSideOfRoad ? 1f : -1f) * (outermostLane + PullOverDistancePastOutermostLane);
        }
        return node.position + rightOfRoad * offset;
    }

    /// <summary>How far the car is to the right of the road's center (negative to the left).</summary>
    private float SignedDistanceFromRoadCenter()
    {
        RoadPosition roadPosition = AssociatedCar.roadPosition;
        Vector3 alongRoad = roadData.nodes[Mathf.Max(roadPosition.NextNodeIndex, roadPosition.PrevNodeIndex)].position - roadData.nodes[Mathf.Min(roadPosition.NextNodeIndex, roadPosition.PrevNodeIndex)].position;
        Vector3 rightOfRoad = Vector3.Cross(Vector3.up, alongRoad).normalized;
        return Vector3.Dot(currentPosition - roadPosition.PrevNodePosition, rightOfRoad);
    }

    /// <summary>
    /// Heads for the car's lane at the look-ahead node: sets the target the car steers to and how much to turn.
    /// False when there is no road to follow.
    /// </summary>
    protected virtual bool DriveOnPath()
    {
        if (roadData == null || roadData.nodes == null || roadData.nodes.Length < 2 || AssociatedCar.roadPosition == null)
            return false;

        CalculateCurrentLookAheadIndexUsingRoadMarkers();
        Vector3 targetPosition = LanePositionAtNode(currentLookAheadIndex);

        targetPositionForDriveOnPath = targetPosition;
        DEBUG_pathfindingTargetPosition = targetPosition;
        turnAmountDriveOnPath = Mathf.Clamp(AssociatedCar.Transform.InverseTransformDirection(targetPosition - currentPosition).normalized.x, -1f, 1f);
        return true;
    }
    #endregion

    #region Traffic
    /// <summary>
    /// A traffic car's driving, until the car is deactuated: every so often it follows its lane and holds its top speed
    /// (or pulls over and stops).
    /// </summary>
    public IEnumerator VehicleUpdate()
    {
        WaitForSeconds wait = new WaitForSeconds(VehicleUpdateInterval);
        while (isCarAIRRActuated && AssociatedCar != null)
        {
            if (!AssociatedCar.suspendUpdates && !isThisACarRainVehicle)
            {
                DriveTrafficCar();
            }
            yield return wait;
        }
    }

    private void DriveTrafficCar()
    {
        DetermineRoadNodesInFrontAndBehindCar(false);

        forwardSpeed = AssociatedCar.ForwardSpeed;
        carVelocity = AssociatedCar.Rigidbody.velocity;
        actualDistanceFromRoadCenter = Pathfinding.Mathfx.getDistanceFromRoadCenter(
            AssociatedCar.roadPosition.PrevNodePosition,
            AssociatedCar.roadPosition.NextNodePosition,
            currentPosition,
            ref directionToRoadCenter);
        amIDrivingInMyLane = Mathf.Abs(SignedDistanceFromRoadCenter() - laneDistanceFromRoadCenter) < InLaneTolerance;

        areWeDrivingOnPath = DriveOnPath();

        AssociatedCar.fullBrake = false;
        if (shouldIPullOverIfIAmANonAdvancedCar || AssociatedCar.carAtEndOfPath)
        {
            AssociatedCar.throttle = 0f;
            AssociatedCar.applyNormalBrakeThisFixedUpdate = forwardSpeed > 0f;
            return;
        }

        AssociatedCar.throttle = forwardSpeed < maxPossibleSpeed ? Mathf.Clamp01((maxPossibleSpeed - forwardSpeed) / SpeedOverMaxBeforeBraking) : 0f;
        AssociatedCar.applyNormalBrakeThisFixedUpdate = forwardSpeed > maxPossibleSpeed + SpeedOverMaxBeforeBraking;
    }
    #endregion

    #region Online
    private void FixedUpdate()
    {
        if (!moveOnlineCar || !OnlineMultiplayerController.onlineModeOn || AssociatedCar == null || AssociatedCar.suspendUpdates)
            return;

        MoveOnlineCar();
    }

    /// <summary>
    /// Online, cars have no engine: the car is moved along its lane at the online traffic speed, plus the catch-up speed
    /// a client's copy is given to meet the server's car.
    /// </summary>
    private void MoveOnlineCar()
    {
        DetermineRoadNodesInFrontAndBehindCar(false);
        forwardSpeed = speedOfMultiplayerCar + carSpeedAdditionToSyncPosition;
        if (!DriveOnPath())
            return;

        Vector3 toTarget = targetPositionForDriveOnPath - currentPosition;
        if (toTarget.sqrMagnitude < 0.0001f)
            return;

        Vector3 direction = toTarget.normalized;
        Rigidbody carRigidbody = AssociatedCar.Rigidbody;
        carRigidbody.rotation = Quaternion.LookRotation(direction, Vector3.up);
        if (carRigidbody.isKinematic)
        {
            carRigidbody.position = carRigidbody.position + direction * forwardSpeed * Time.fixedDeltaTime;
        }
        else
        {
            carRigidbody.velocity = direction * forwardSpeed;
        }
        AssociatedCar.MultiplayerMakeWheelsSpin();
    }
    #endregion
}
