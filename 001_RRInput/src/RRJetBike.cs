using UnityEngine;

/// <summary>
/// A bike that flies (Santa's): while its rider holds the jump jets button the bike's jets hold it up against gravity,
/// climb up to a top climbing speed and push it forward; let go, it falls back to the road. Unlike the jump jets it
/// burns no fuel. The bike runs its step from its own FixedUpdate.
/// </summary>
public class RRJetBike : MonoBehaviour
{
    /// <summary>Upward acceleration on top of cancelling gravity while the jets are on.</summary>
    private const float ClimbAcceleration = 6f;
    /// <summary>The jets stop climbing at this upward speed (they keep holding the bike up).</summary>
    private const float MaxClimbSpeed = 12f;
    /// <summary>Forward acceleration while the jets are on.</summary>
    private const float ForwardThrust = 4f;

    private RRActor associatedActor;
    private bool jetsOn;

    public void RRInitialize(RRActor actor)
    {
        associatedActor = actor;
        jetsOn = false;
    }

    /// <summary>
    /// One physics step of the jets: on while the rider, on his bike and able to drive, holds the jump jets button.
    /// </summary>
    public void JetBikeFixedUpdate()
    {
        if (associatedActor == null)
        {
            return;
        }
        RRBike bike = associatedActor.Bike;
        bool controlledHere = !OnlineMultiplayerController.onlineModeOn || associatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_BY_THIS_COMPUTER;
        bool wantJets = controlledHere && associatedActor.CanDrive && !bike.IsKnockedOffBike && associatedActor.ActorController.JumpJets.IsDown;

        if (wantJets != jetsOn)
        {
            jetsOn = wantJets;
            // The bike's extra vertical drag would fight the jets.
            bike.SuspendVerticalDragForceBecauseOfJumpJets = jetsOn;
        }
        if (!jetsOn)
        {
            return;
        }

        Rigidbody bikeRigidbody = bike.Rigidbody;
        float lift = -Physics.gravity.y;
        if (bikeRigidbody.velocity.y < MaxClimbSpeed)
        {
            lift += ClimbAcceleration;
        }
        bikeRigidbody.AddForce(Vector3.up * lift + bikeRigidbody.transform.forward * ForwardThrust, ForceMode.Acceleration);
    }
}
