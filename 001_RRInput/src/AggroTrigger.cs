/*
 * Raises static events when a collider carrying RRActorUnchangingElements enters this trigger. If
 * its actor shares the owning actor's allegiance, the friendly event fires; DoNotAttackThisTeam
 * actors are ignored; any other actor fires the enemy event. Both events pass the owning actor,
 * not the one that entered.
 */
using System;
using UnityEngine;

public class AggroTrigger : MonoBehaviour {
  public static event Action<RRActor> EnemyActorNearby_Event;
  public static event Action<RRActor> FriendlyActorNearby_Event;

  public RRActor AssociatedActor {
    get; private set;
  }

  void Start() {
    // Start reads the owner from the parent, so this trigger must sit under an object carrying
    // RRActorUnchangingElements.
    AssociatedActor = transform.parent.GetComponent<RRActorUnchangingElements>().actor;
  }

  void OnTriggerEnter(Collider other) {
    var otherTransform = other.transform;

    var aggroedActor = otherTransform.GetComponent<RRActorUnchangingElements>();
    if(aggroedActor != null) {
      var aggroedActorAllegiance = aggroedActor.actor.allegiance;
      if(aggroedActorAllegiance == AssociatedActor.allegiance) {
        if(FriendlyActorNearby_Event != null) {
          FriendlyActorNearby_Event(AssociatedActor);
        }
        return;
      }

      if(aggroedActorAllegiance == RRParticipant.Allegiance.DoNotAttackThisTeam) {
        return;
      }

      if(EnemyActorNearby_Event != null) {
        EnemyActorNearby_Event(AssociatedActor);
      }
    }
  }
}
