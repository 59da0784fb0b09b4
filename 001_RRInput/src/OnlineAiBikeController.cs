/*
 * The AI of a computer-driven bike in an online game, the online counterpart of AIBikeController. It follows the
 * scene's road a few nodes ahead, swerves around what its collision avoidance reports in front, and can be linked
 * ("magneted") to another bike to ride beside it. All online AI bikes are listed so bikes can find each other.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using RRInput;
using UnityEngine;

public class OnlineAiBikeController : MonoBehaviour
{
    public enum SearchRadius
    {
        All, Extended
    }

    private static readonly List<OnlineAiBikeController> allInstances = new List<OnlineAiBikeController>();
    private static readonly ReadOnlyCollection<OnlineAiBikeController> allInstancesReadOnly = allInstances.AsReadOnly();

    public static ReadOnlyCollection<OnlineAiBikeController> AllInstances
    {
        get { return allInstancesReadOnly; }
    }

    /// <summary>Forgets every online AI bike (the scene or the connection ends).</summary>
    public static void ClearAllInstancesOfOnlineAiBikeController()
    {
        allInstances.Clear();
    }

    private const int NodesSearchedEachSideExtended = 8;
    private const int LookAheadNodes = 2;
    private const float MaxSteeringAngle = 45f;

    public bool NeverMagnet;
    [System.NonSerialized] public bool isMagnetingATarget;
    [System.NonSerialized] public Transform targetBikeTransformWeAreMagneting;
    [System.NonSerialized] public RRParticipant targetParticipantWeAreMagneting;
    [System.NonSerialized] public bool WeAreTheTargetOfAMagnet;
    [System.NonSerialized] public bool DEBUG_IsMagneting;
    [System.NonSerialized] public List<OnlineAiBikeController> AIbikesMagnetingMe = new List<OnlineAiBikeController>();

    public readonly AIBikeController.ForwardRayCastResults forwardRayCastResults = new AIBikeController.ForwardRayCastResults();

    public RRActor Actor { get; private set; }
    public RRBike bikeScript { get; private set; }
    public bool IsRRInitialized { get; private set; }

    public float currentForwardSpeed
    {
        get { return bikeScript == null ? 0f : bikeScript.ForwardSpeed; }
    }

    public void RRInitialize(RRActor actor)
    {
        Actor = actor;
        bikeScript = actor.Bike;
        if (!allInstances.Contains(this))
        {
            allInstances.Add(this);
        }
        IsRRInitialized = true;
    }

    private void OnDestroy()
    {
        BreakAllMagnetLinks();
        allInstances.Remove(this);
    }

    private void FixedUpdate()
    {
        if (!IsRRInitialized || !OnlineMultiplayerController.onlineModeOn || !Actor.IsOnlineAI)
        {
            return;
        }
        UpdateBikeControls(false);
    }

    RoadNode[] Nodes
    {
        get
        {
            RoadData road = OnlineMultiplayerController.Instance.roadData;
            return road == null ? null : road.nodes;
        }
    }

    /// <summary>Finds the road nodes in front of and behind the bike and updates the actor's road position.</summary>
    public void DetermineRoadNodesInFrontAndBehindActor(SearchRadius radius)
    {
        RoadNode[] nodes = Nodes;
        if (Actor == null || nodes == null || nodes.Length < 2)
        {
            return;
        }
        int behind = FindNodeBehind(nodes, bikeScript.bikePosition, Actor.RoadPosition.PrevNodeIndex, radius == SearchRadius.All ? -1 : NodesSearchedEachSideExtended);
        Actor.RoadPosition.UpdatePosition(bikeScript.bikePosition, bikeScript.bikeTransformForward, behind, false, null);
    }

    /// <summary>Online roads have no alternate paths: the route the bike takes is the main road.</summary>
    public void DetermineRoadNodesInFrontAndBehindActorAltPath(SearchRadius radius)
    {
        DetermineRoadNodesInFrontAndBehindActor(radius);
    }

    static int FindNodeBehind(RoadNode[] nodes, Vector3 position, int fromIndex, int window)
    {
        int start = 0, end = nodes.Length - 1;
        if (window >= 0 && fromIndex >= 0)
        {
            start = Mathf.Max(0, fromIndex - window);
            end = Mathf.Min(nodes.Length - 1, fromIndex + window);
        }
        int nearest = start;
        float nearestDistance = float.MaxValue;
        for (int i = start; i <= end; i++)
        {
            float distance = (nodes[i].position - position).sqrMagnitude;
            if (distance < nearestDistance)
            {
                nearestDistance = distance;
                nearest = i;
            }
        }
        if (nearest > 0 && Vector3.Dot(position - nodes[nearest].position, nodes[nearest].direction) < 0f)
        {
            nearest--;
        }
        return Mathf.Clamp(nearest, 0, nodes.Length - 2);
    }

    /// <summary>Steers toward the road ahead (or beside the bike it magnets), around what is in front, and gives gas.</summary>
    public void UpdateBikeControls(bool obstacleInFrontChanged)
    {
        RoadNode[] nodes = Nodes;
        if (Actor == null || nodes == null || nodes.Length < 2 || Actor.ActorController == null)
        {
            return;
        }
        GameplayWritableProvider writer = Actor.ActorController.AIInputWriter;
        Vector3 target;
        if (isMagnetingATarget && targetBikeTransformWeAreMagneting != null)
        {
            target = targetBikeTransformWeAreMagneting.position + targetBikeTransformWeAreMagneting.forward * 4f;
        }
        else
        {
            target = nodes[Mathf.Min(Actor.RoadPosition.NextNodeIndex + LookAheadNodes, nodes.Length - 1)].position;
        }
        Vector3 toTarget = target - bikeScript.bikePosition;
        Vector3 forward = bikeScript.bikeTransformForward;
        toTarget.y = 0f;
        forward.y = 0f;
        float angle = toTarget.sqrMagnitude > 0.0001f && forward.sqrMagnitude > 0.0001f ? Vector3.Angle(forward, toTarget) * Mathf.Sign(Vector3.Cross(forward, toTarget).y) : 0f;
        if (forwardRayCastResults.DirectInFrontHit)
        {
            Transform obstacle = forwardRayCastResults.CarThatIsInFrontOfUs != null ? forwardRayCastResults.CarThatIsInFrontOfUs.transform
                : forwardRayCastResults.NonCarColliderThatIsInFrontOfUs != null ? forwardRayCastResults.NonCarColliderThatIsInFrontOfUs.transform : null;
            if (obstacle != null)
            {
                bool obstacleOnTheRight = Vector3.Dot(obstacle.position - bikeScript.bikePosition, Vector3.Cross(Vector3.up, forward)) > 0f;
                angle += obstacleOnTheRight ? -MaxSteeringAngle * 0.5f : MaxSteeringAngle * 0.5f;
            }
        }
        bool canDrive = Actor.HealthTracker.isAlive && !bikeScript.IsKnockedOffBike;
        writer.Steering.Value = canDrive ? Mathf.Clamp(angle / MaxSteeringAngle, -1f, 1f) : 0f;
        writer.Gas.Value = canDrive ? 1f : 0f;
        writer.Brake.Value = forwardRayCastResults.DirectInFrontHit && forwardRayCastResults.CarThatIsInFrontOfUs != null && obstacleInFrontChanged ? 0.5f : 0f;
    }

    /// <summary>Unlinks this bike from the bike it magnets and from every bike magneting it.</summary>
    public void BreakAllMagnetLinks()
    {
        for (int i = AIbikesMagnetingMe.Count - 1; i >= 0; i--)
        {
            if (AIbikesMagnetingMe[i] != null)
            {
                AIbikesMagnetingMe[i].StopMagneting();
            }
        }
        AIbikesMagnetingMe.Clear();
        WeAreTheTargetOfAMagnet = false;
        RRActor target = targetParticipantWeAreMagneting as RRActor;
        if (isMagnetingATarget && target != null && target.UnchangingElements.myOnlineAIBikeController != null)
        {
            OnlineAiBikeController targetAI = target.UnchangingElements.myOnlineAIBikeController;
            targetAI.AIbikesMagnetingMe.Remove(this);
            targetAI.WeAreTheTargetOfAMagnet = targetAI.AIbikesMagnetingMe.Count > 0;
        }
        StopMagneting();
    }

    void StopMagneting()
    {
        isMagnetingATarget = false;
        targetBikeTransformWeAreMagneting = null;
        targetParticipantWeAreMagneting = null;
        DEBUG_IsMagneting = false;
    }
}
