using UnityEngine;

/// <summary>
/// The physics step of an AI bike in an online game: drives like the offline AI and keeps the distance to the
/// player of this computer, which decides how much attention the AI gets.
/// </summary>
public class BikeScriptMultiplayerAI : BikeScriptAI {

    public RRActor LocalPlayerActor { get; private set; }
    public float DistanceToLocalPlayer { get; private set; }

    /// <summary>
    /// Finds the player of this computer and how far away it is; the AI physics runs once both bikes are up.
    /// </summary>
    public void GetLocalPlayerAndDistance() {
        LocalPlayerActor = OnlineMultiplayerController.Instance == null ? null : OnlineMultiplayerController.Instance.localActorOnThisComputer;
        if (LocalPlayerActor == null || LocalPlayerActor.Bike == null || bike == null) {
            DistanceToLocalPlayer = float.MaxValue;
            return;
        }
        DistanceToLocalPlayer = Vector3.Distance(LocalPlayerActor.Bike.bikePosition, bike.bikePosition);
        if (!runAIFixedUpdate) {
            runAIFixedUpdate = actor != null && actor.IsParticipantRRActuated && bike.Rigidbody != null;
        }
    }
}
