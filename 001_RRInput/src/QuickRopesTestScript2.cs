/*
 * Drives a test rope for a vehicle actor. Each press of the actor's jump-jet control toggles a
 * rope on or off. The fake rope is chosen by default. It picks the nearest attach point, draws a
 * two-point line and pulls the bike toward that point with an acceleration that grows with
 * distance. The dynamic mode records a rest length at creation. It then pulls the bike back only
 * when it strays past that length. Update handles the input toggles, and FixedUpdate applies the
 * forces while the matching flag is set.
 */
using UnityEngine;

public partial class QuickRopesTestScript2 : MonoBehaviour
{
    public GameObject ropeHangPoint;
    public Transform[] fakeRopeAttachPoints;
    public GameObject ropeStartPoint;
    public GameObject ropeEndPoint;
    private LineRenderer fakeRopeLineRenderer;

    public Material fakeRopeMaterial;

    public bool useFakeRope = true;
    public bool fakeRopeActive;
    public bool fakeRopeSetup;
    public float MaxFakeRopePullForce = 10f;
    public float ropeTautForceMultiplier = 25f;
    public float ropePullForceMultiplier = 35f;
    public float FakeRopeLengthForMaxPullForce = 40f;
    public float RetractVelocity = 12f;

    public GameObject swingingCube;
    public RRActor actorToAttach;

    private float ropeLengthOnCreate;
    private bool ropeCreated;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F))
        {
            NewDynamicRopeOnCube();
        }
        if (Input.GetKey(KeyCode.G))
        {
            
        }
        if (Input.GetKey(KeyCode.H))
        {

        }

        // Pressed toggles state, so attaching and detaching alternate on successive presses;
        // useFakeRope decides which of the two rope kinds is toggled.
        if (actorToAttach.ActorController.JumpJets.Pressed)
        {
            if (useFakeRope)
            {
                if (fakeRopeActive == false)
                {
                    NewFakeRopeOnActor();
                }
                else
                {
                    DetachFakeRopeFromActor();
                }
            }
            else
            {
                if (ropeCreated == false)
                {
                    NewDynamicRopeOnActor();
                }
                else
                {
                    ropeCreated = false;

                    DetachRopeFromActor();
                }
            }
        }

        if (fakeRopeActive == true)
        {
            UpdateFakeRopeLineRenderer();
        }
    }

    /// <summary>
    /// The line is redrawn before the force is applied, so it shows the position from the start of
    /// this physics step.
    /// </summary>
    private void FixedUpdate()
    {
        if (fakeRopeActive == true)
        {
            UpdateFakeRopeLineRenderer();
            PullActorTowardFakeRope();
        }

        if (ropeCreated == true)
        {
            PullRopeTaut();
        }
    }

    private void PullActorTowardRope()
    {
        var distanceVector = actorToAttach.VehicleTransform.position - currentFakeRopeAttachPoint;

        actorToAttach.Bike.Rigidbody.AddForce(-distanceVector.normalized * ropePullForceMultiplier, ForceMode.Acceleration);
    }

    private void PullActorTowardFakeRope()
    {
        var distanceVector = actorToAttach.VehicleTransform.position - currentFakeRopeAttachPoint;
        var distance = distanceVector.magnitude;

        // The pull scales linearly up to FakeRopeLengthForMaxPullForce and then caps at
        // MaxFakeRopePullForce. For example, with defaults 40 and 10, a distance of 20 gives 0.5 ×
        // 10 = 5, and a distance of 60 is clamped to 10. ForceMode.Acceleration makes the result
        // independent of the bike's mass.
        actorToAttach.Bike.Rigidbody.AddForce(-distanceVector.normalized * Mathf.Min(distance / FakeRopeLengthForMaxPullForce, 1) * MaxFakeRopePullForce, ForceMode.Acceleration);
    }

    private void RetractRope()
    {

    }

    private void PullRopeTaut()
    {
        var distanceVector = actorToAttach.VehicleTransform.position - ropeStartPoint.transform.position;
        var distance = distanceVector.magnitude;

        // Acts like a one-sided spring: inside the recorded length no force is applied. With
        // length 8 and distance 10, the excess 2 × 25 gives an acceleration of 50 back toward the
        // start point.
        if (distance > ropeLengthOnCreate)
        {
            var distanceToPullActorBack = distance - ropeLengthOnCreate;

            actorToAttach.Bike.Rigidbody.AddForce(-distanceVector.normalized * distanceToPullActorBack * ropeTautForceMultiplier, ForceMode.Acceleration);
        }
    }

    private void UpdateFakeRopeLineRenderer()
    {
        fakeRopeLineRenderer.SetPosition(0, actorToAttach.VehicleTransform.position);
        fakeRopeLineRenderer.SetPosition(1, currentFakeRopeAttachPoint);
    }

    #region Rope Creation

    private void NewDynamicRopeOnActor()
    {
        // The end point sits 0.3 units above the vehicle, and the rest length is measured to this
        // raised point rather than to the vehicle itself.
        ropeEndPoint.transform.position = actorToAttach.VehicleTransform.position + new Vector3(0, 0.3f, 0);

        ropeLengthOnCreate = (ropeStartPoint.transform.position - ropeEndPoint.transform.position).magnitude;

        ropeCreated = true;
    }

    private void NewFakeRopeOnActor()
    {
        fakeRopeActive = true;
        currentFakeRopeAttachPoint = GetClosestAttachPointForFakeRope();

        // The LineRenderer is added only on the first attach. Later attaches re-enable it instead
        // of adding another component.
        if (fakeRopeSetup == false)
        {
            fakeRopeSetup = true;
            fakeRopeLineRenderer = gameObject.AddComponent<LineRenderer>();
            fakeRopeLineRenderer.SetWidth(0.04f, 0.04f);
            fakeRopeLineRenderer.material = fakeRopeMaterial;
            fakeRopeLineRenderer.SetVertexCount(2);
            fakeRopeLineRenderer.SetPosition(0, actorToAttach.VehicleTransform.position);
            fakeRopeLineRenderer.SetPosition(1, currentFakeRopeAttachPoint);
        }
        else
        {
            fakeRopeLineRenderer.enabled = true;
        }
    }

    private Vector3 GetClosestAttachPointForFakeRope()
    {
        // Distances are compared squared, so only points within roughly 1000 units (squared
        // distance under 999999) can win. If none qualifies or the array is empty, the zero vector
        // is returned.
        var shortestMagnitude = 999999f;
        var closestPoint = new Vector3();

        for (int i = 0; i < fakeRopeAttachPoints.Length; i++)
        {
            var distanceVector = fakeRopeAttachPoints[i].position - actorToAttach.VehicleTransform.position;
            if (distanceVector.sqrMagnitude < shortestMagnitude)
            {
                var distanceOfAttachPoint = fakeRopeAttachPoints[i].position - actorToAttach.VehicleTransform.position;
                shortestMagnitude = distanceOfAttachPoint.sqrMagnitude;
                closestPoint = fakeRopeAttachPoints[i].position;
            }
        }

        return closestPoint;
    }

    private void DetachFakeRopeFromActor()
    {
        fakeRopeActive = false;
        // The renderer is disabled but kept, so the next attach can re-enable it.
        fakeRopeLineRenderer.enabled = false;
    }

    private void DetachRopeFromActor()
    {

    }

    private void NewJointOnActor()
    {
        // Each call adds a new joint to the hang point. Locking all three linear axes holds the
        // bike at a fixed offset from it, while rotation stays free.
        var joint = ropeHangPoint.AddComponent<ConfigurableJoint>();

        joint.connectedBody = actorToAttach.Bike.Rigidbody;
        joint.xMotion = ConfigurableJointMotion.Locked;
        joint.yMotion = ConfigurableJointMotion.Locked;
        joint.zMotion = ConfigurableJointMotion.Locked;
    }

    #endregion

    #region TEST STUFF

    private void NewDynamicRopeOnCube()
    {
        // Only moves the end point above the cube; no rest length is recorded and ropeCreated is
        // not set.
        ropeEndPoint.transform.position = swingingCube.transform.position + new Vector3(0, 0.3f, 0);
    }

    #endregion
}
