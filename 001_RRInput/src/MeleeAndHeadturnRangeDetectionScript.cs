using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A trigger around an AI rider that finds the enemies in melee range. The nearest becomes the target the rider
/// turns to; when the rider holds a melee weapon it swings at that side of its bike now and then (sooner after a
/// player hit it).
/// </summary>
public class MeleeAndHeadturnRangeDetectionScript : MonoBehaviour {

    [Tooltip("Seconds between swings at normal difficulty (the actor's AI attack speed overrides it).")]
    [SerializeField] private float timeBetweenAttacks = 1.2f;
    [Tooltip("Seconds until the next swing after a player hit this rider.")]
    [SerializeField] private float retaliationDelay = 0.3f;

    [System.NonSerialized] public RRActor associatedActor;
    [System.NonSerialized] public RRActorController inputController;
    [System.NonSerialized] public Transform currentTargetToAttack_transform;

    private readonly List<RRActor> enemiesInRange = new List<RRActor>();
    private float momentOfNextAttack;

    /// <summary>
    /// A player hit this rider: it strikes back soon.
    /// </summary>
    public void EnemyWasAttackedByPlayer() {
        momentOfNextAttack = Mathf.Min(momentOfNextAttack, Time.time + retaliationDelay);
    }

    private void OnTriggerEnter(Collider other) {
        RRActor actor = ActorOf(other);
        if (actor != null && IsEnemy(actor) && !enemiesInRange.Contains(actor)) {
            enemiesInRange.Add(actor);
        }
    }

    private void OnTriggerExit(Collider other) {
        RRActor actor = ActorOf(other);
        if (actor != null) {
            enemiesInRange.Remove(actor);
        }
    }

    private static RRActor ActorOf(Collider other) {
        RRActorUnchangingElements elements = other.GetComponentInParent<RRActorUnchangingElements>();
        return elements == null ? null : elements.actor;
    }

    private bool IsEnemy(RRActor other) {
        if (associatedActor == null || other == associatedActor || other.allegiance == RRParticipant.Allegiance.DoNotAttackThisTeam
            || associatedActor.allegiance == RRParticipant.Allegiance.DoNotAttackThisTeam) {
            return false;
        }
        if (associatedActor.IsAllyOfPlayer) {
            return !other.IsAllyOfPlayer;
        }
        return other.allegiance != associatedActor.allegiance;
    }

    private void Update() {
        if (associatedActor == null || !associatedActor.IsParticipantRRActuated) {
            currentTargetToAttack_transform = null;
            return;
        }

        RRActor target = null;
        float nearestSqrDistance = float.MaxValue;
        for (int i = enemiesInRange.Count - 1; i >= 0; i--) {
            RRActor enemy = enemiesInRange[i];
            if (enemy == null || !enemy.IsParticipantRRActuated || !enemy.HealthTracker.isAlive || enemy.Bike.IsKnockedOffBike) {
                enemiesInRange.RemoveAt(i);
                continue;
            }
            float sqrDistance = (enemy.Bike.bikePosition - associatedActor.Bike.bikePosition).sqrMagnitude;
            if (sqrDistance < nearestSqrDistance) {
                nearestSqrDistance = sqrDistance;
                target = enemy;
            }
        }
        currentTargetToAttack_transform = target == null ? null : target.Bike.bikeTransform;

        if (target != null && Time.time >= momentOfNextAttack) {
            AttemptAttack(target);
        }
    }

    private void AttemptAttack(RRActor target) {
        if (inputController == null || associatedActor.IsPlayerControlled || inputController.AIInputWriter == null
            || associatedActor.currentCapabilityState != RRActor.CapabilityState.NORMAL || associatedActor.Bike.IsKnockedOffBike
            || !associatedActor.AIBikeController.IsMeleeWeaponSelected) {
            return;
        }
        Vector3 toTarget = target.Bike.bikePosition - associatedActor.Bike.bikePosition;
        if (Vector3.Dot(toTarget, associatedActor.Bike.bikeTransformRight) < 0f) {
            inputController.AIInputWriter.AttackLeft.PressAndRelease();
        }
        else {
            inputController.AIInputWriter.AttackRight.PressAndRelease();
        }
        float interval = timeBetweenAttacks;
        if (associatedActor.actorAISettings != null && associatedActor.actorAISettings.AttackSpeedOverride > 0f) {
            interval = associatedActor.actorAISettings.AttackSpeedOverride;
        }
        momentOfNextAttack = Time.time + interval * Random.Range(0.8f, 1.2f);
    }
}
