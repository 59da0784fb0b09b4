using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Responsible for implementing a kind of AOE and detecting whether a pipebomb blast would hurt this ai based on
/// whether there exist opponent bikers within range
/// </summary>
public class BikeAIPipebombDetector : MonoBehaviour
{
    [SerializeField]
    private AIBikeController thisBikeAI;

    private bool setAIFuseCombatScript = false;

    /// <summary>
    /// This ai's pipe combat script
    /// </summary>
    [NonSerialized]
    public AIPipeBombCombatController aiFuseCombatController;

    [NonSerialized]
    public RRActor actor;

    [NonSerialized]
    public List<RRBike> opponentBikesInRange = new List<RRBike>();

    private Collider cachedCollider;

    /// <summary>
    /// This script's collider component
    /// </summary>
    public Collider Collider
    {
        get 
        {
            //Cache the cachedCollider component reference if this cachedCollider has not been cached already
            if (cachedCollider == null)
            {
                cachedCollider = this.GetComponent<Collider>();
            }

            return cachedCollider;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        //Try to grab a RRActorUnchangingElements component
        RRActorUnchangingElements colliderNomadReference = other.transform.GetComponent<RRActorUnchangingElements>();

        //If there exists a RRActorUnchangingElements assume the collider is a RRParticipant
        if (colliderNomadReference != null)
        {
            //get a reference to the allegiance of the thing that just entered this trigger
            RRParticipant.Allegiance colliderAllegiance = colliderNomadReference.actor.allegiance;

            //If it is our ally we don't bother making the pipe blow up
            if (colliderAllegiance == actor.allegiance || colliderAllegiance == RRParticipant.Allegiance.DoNotAttackThisTeam)
            {
                return;
            }

            //If it is our enemy we add him to the opponentBikesInRange list
            opponentBikesInRange.Add(colliderNomadReference.myBikeScript);

            if (opponentBikesInRange.Count == 1)
            {
                StopAllCoroutines();
                StartCoroutine(ShouldWeDropAPipe());
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        //Try to grab a RRActorUnchangingElements component
        RRActorUnchangingElements colliderNomadReference = other.transform.GetComponent<RRActorUnchangingElements>();

        //If there exists a RRActorUnchangingElements assume the collider is a RRParticipant
        if (colliderNomadReference != null)
        {
            //get a reference to the allegiance of the thing that just exited this trigger
            RRParticipant.Allegiance colliderAllegiance = colliderNomadReference.actor.allegiance;

            //If it is our ally we don't bother making the pipe blow up
            if (colliderAllegiance == actor.allegiance || colliderAllegiance == RRParticipant.Allegiance.DoNotAttackThisTeam)
            {
                return;
            }

            //Enemies should be attackable and the thing that exited the trigger should be removed as an attackable entity
            opponentBikesInRange.Remove(colliderNomadReference.myBikeScript);

            //If there are no more attackable entities in the trigger the trigger should stop monitoring hypothetical pipe explosion
            if (opponentBikesInRange.Count == 0)
            {
                StopAllCoroutines();
            }
        }
    }

    /// <summary>
    /// Whether the ai should drop a pipe based on whether it will hit something
    /// </summary>
    private IEnumerator ShouldWeDropAPipe()
    {
        while (true)
        {
            //Ai is already dead. Disable everything
            if (!actor.HealthTracker.isAlive)
            {
                if (cachedCollider != null)
                {
                    cachedCollider.enabled = false;
                    this.gameObject.SetActive(false);
                }
                break;
            }

            //If we don't have a pipebomb out, don't do anything
            if (!thisBikeAI.IsDroppableExplosiveWeaponSelected)
            {
                yield return new WaitForSeconds(0.25f);
                continue;
            }

            //Grab the AIPipeBombCombatController of the pipebomb we bought if we haven't already grabbed it
            if (!setAIFuseCombatScript)
            {
                WeaponBase weaponSelected = actor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected;

                if (weaponSelected != null)
                {
                    if (weaponSelected as DroppableExplosiveWeapon || weaponSelected.GetType().IsSubclassOf(typeof(DroppableExplosiveWeapon)))
                    {
                        aiFuseCombatController = weaponSelected.GetComponent<AIPipeBombCombatController>();
                        setAIFuseCombatScript = true;
                    }
                }

                yield return new WaitForFixedUpdate();
                continue;
            }

            //Discern if the dropped pipe would hurt us
            WeaponBase weaponInUse = actor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected;

            if (weaponInUse != null)
            {
                if (weaponInUse as DroppableExplosiveWeapon || weaponInUse.GetType().IsSubclassOf(typeof(DroppableExplosiveWeapon)))
                {
                    //Find the closest enemy to the pipebomb
                    float closestSqrDistance = int.MaxValue;
                    RRBike closestSquareRRBike = null;
                    for (int i = 0; i < opponentBikesInRange.Count; i++)
                    {
                        RRBike bike = opponentBikesInRange[i];
                        float sqrDistanceFromDropSpot = (actor.Bike.bikePosition - bike.bikePosition).sqrMagnitude;

                        if (sqrDistanceFromDropSpot < closestSqrDistance)
                        {
                            closestSqrDistance = sqrDistanceFromDropSpot;
                            closestSquareRRBike = bike;
                        }
                    }

                    //If there is a closest potential victim, try to drop the pipe on them
                    if (closestSquareRRBike)
                    {
                        aiFuseCombatController.AttemptToDropPipe(closestSquareRRBike);
                        yield return new WaitForSeconds(2.75f);
                    }
                }
            }

            yield return new WaitForSeconds(0.25f);
        }
    }
}
