using UnityEngine;

/// <summary>
/// The physics step of an AI-driven bike. The bike calls it every fixed step instead of the player's driving:
/// it turns and speeds the bike as the actor's (AI-written) steering, gas, brake and reverse ask, and changes lane
/// now and then when a player or ally rides close by.
/// </summary>
public class BikeScriptAI : MonoBehaviour {

    [Tooltip("Top forward speed of the AI bike at full gas.")]
    [SerializeField] protected float maxSpeed = 45f;
    [Tooltip("Top speed backwards at full reverse.")]
    [SerializeField] protected float maxReverseSpeed = 8f;
    [Tooltip("Speed gained per second at full gas.")]
    [SerializeField] protected float acceleration = 12f;
    [Tooltip("Speed lost per second at full brake.")]
    [SerializeField] protected float braking = 30f;
    [Tooltip("Degrees the bike turns per second at full steering.")]
    [SerializeField] protected float turnDegreesPerSecond = 60f;
    [Tooltip("Seconds between lane changes caused by a nearby player or ally.")]
    [SerializeField] protected float minTimeBetweenLaneChanges = 4f;
    [Tooltip("A player or ally closer than this makes the AI change lane.")]
    [SerializeField] protected float laneChangeDistance = 6f;

    [System.NonSerialized] public float timeSinceLaneChange;
    [System.NonSerialized] public bool runAIFixedUpdate;

    protected RRActor actor;
    protected RRBike bike;

    public RRActor NearestPlayerOrAlly { get; private set; }
    public float DistanceToNearestPlayerOrAlly { get; private set; }

    public void SetupReferences(RRActor actor, RRBike bike) {
        this.actor = actor;
        this.bike = bike;
        runAIFixedUpdate = false;
        timeSinceLaneChange = 0f;
    }

    /// <summary>
    /// Starts the AI physics once the actor, its bike and its AI are up.
    /// </summary>
    public void CheckIfBikeScriptAIIsReady() {
        runAIFixedUpdate = actor != null && bike != null && bike.Rigidbody != null && actor.IsParticipantRRActuated
            && actor.AIBikeController != null && actor.AIBikeController.IsBikeAIRRActuated;
    }

    /// <summary>
    /// Finds the nearest player or ally; when one rides too close, picks another lane.
    /// </summary>
    public void GetNearestPlayerOrAlly() {
        NearestPlayerOrAlly = null;
        DistanceToNearestPlayerOrAlly = float.MaxValue;
        if (actor == null || bike == null) {
            return;
        }
        var candidates = RRActor.AllActuatedPlayersAndAllies;
        for (int i = 0; i < candidates.Count; i++) {
            RRActor other = candidates[i];
            if (other == actor || other.Bike == null) {
                continue;
            }
            float distance = Vector3.Distance(other.Bike.bikePosition, bike.bikePosition);
            if (distance < DistanceToNearestPlayerOrAlly) {
                DistanceToNearestPlayerOrAlly = distance;
                NearestPlayerOrAlly = other;
            }
        }
        if (NearestPlayerOrAlly != null && DistanceToNearestPlayerOrAlly < laneChangeDistance && timeSinceLaneChange > minTimeBetweenLaneChanges
            && !actor.AIBikeController.isMagnetingATarget) {
            actor.AIBikeController.RandomizeLaneIndex();
            timeSinceLaneChange = 0f;
        }
    }

    /// <summary>
    /// Turns and speeds the bike from the actor's driving input.
    /// </summary>
    public void BikeBehaviorAISupplement() {
        if (!runAIFixedUpdate || actor == null || !actor.CanDrive) {
            return;
        }
        Rigidbody body = bike.Rigidbody;
        RRActorController input = actor.ActorController;
        float dt = Time.fixedDeltaTime;

        float speed = bike.ForwardSpeed;
        float gas = input.Gas.Value;
        float reverse = input.Reverse.Value;
        float brake = input.Brake.Value;

        float desiredSpeed = reverse > 0f ? -reverse * maxReverseSpeed : gas * maxSpeed;
        float rate = brake > 0f ? braking * brake : acceleration * Mathf.Max(Mathf.Max(gas, reverse), 0.25f);
        float newSpeed = speed + Mathf.Clamp(desiredSpeed - speed, -rate * dt, rate * dt);

        if (Mathf.Abs(newSpeed) > 1f) {
            float turn = input.Steering.Value * turnDegreesPerSecond * dt * Mathf.Sign(newSpeed);
            body.rotation = Quaternion.AngleAxis(turn, Vector3.up) * body.rotation;
        }
        Vector3 forward = body.rotation * Vector3.forward;
        body.velocity = forward * newSpeed + Vector3.up * body.velocity.y;
    }
}
