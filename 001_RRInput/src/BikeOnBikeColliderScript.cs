using System.Collections.Generic;
using UnityEngine;
using BradaNo.Tools;

public class BikeOnBikeColliderScript : MonoBehaviour {

    [Tooltip("We'll enable a different colldier when we're player controlled than when we're AI controlled.")]
    [SerializeField] private Collider colliderIfPlayer;
    [Tooltip("We'll enable a different colldier when we're player controlled than when we're AI controlled.")]
    [SerializeField] private Collider colliderIfAI;

    private Collider chosenBikeOnBikeCollider;

    [Tooltip("We need to inform the bike script of which collider we're using")]
    [SerializeField] private RRBike myBikeScript;

    //when colliding with bikes, keep track of our mass so that we don't leave it changed if other things happen
    //ex - colliding with bikes and then boosting (while boosting mass is set tp 2x normal mass)
    //so we end up with 4x normal mass instead of 2, and the rider falls off all the time
    private float myStartingBikeMass;
    private Rigidbody cachedRigidbody; //cache this to avoid expensive GetComponent()
    public Rigidbody Rigidbody{get{
        if(cachedRigidbody == null){
            cachedRigidbody = GetComponent<Rigidbody>();
        }
        return cachedRigidbody;
    }}

    public void SetupBikeOnBikeCollider(RRActor actor){
        //make a backwards reference
        myBikeScript.bikeOnBikeCollider = this;
        
        if(actor.IsPlayer){
            chosenBikeOnBikeCollider = colliderIfPlayer;     //chose which onBike collider to use
            Destroy(colliderIfAI); //destroy unused children
        }else{
            chosenBikeOnBikeCollider = colliderIfAI; //chose which onBike collider to use
            Destroy(colliderIfPlayer); //destroy unused children
        }
        myBikeScript.SetCenterOfMassToCustomLocation();
        myStartingBikeMass = Rigidbody.mass;
    }

    //"Reverse" our reference to myBikeScript's bikeTransformsWeAreCurrentlyCollidingWith List<> which is
    //heavily used to determine this.  This method is run in a FixedUpdate() loop, and runs the
    //good-stuff which needs reverse-reference checking.  By putting this in a FixedUpdate() loop and manaully
    //invoking it, we can ensure that it runs sychronously and is guaranteed to run AFTER the OnCollisionEnter()
    //methods that get it all setup.
    public void checkWhoWeAreCollidingWithForCritKickOrKickStartup(){
        //Handle when this is an AI bike OTHER THAN THE BIKE WE ARE COLLIDING WITH who has been kicked:
        bool hitABikeThatFallsOffHarder = false; //track this for the first entry into a fallOff coroutine because it sets clears the entire list at once
        for (int i = 0; i < myBikeScript.bikeTransformsWeAreCurrentlyCollidingWith.Count; i++){
            Transform collisionTransform = myBikeScript.bikeTransformsWeAreCurrentlyCollidingWith[i];

            //springboard the code in bike collider use to process this:
            RRBike collisionBikeScript = collisionTransform.GetComponent<RRBike>();
            if(!collisionBikeScript.AssociatedActor.IsPlayer && !collisionBikeScript.IsBeingKicked){
                if(myBikeScript.isBeingCritKicked){

                    StartCoroutine(collisionBikeScript.FallOffBikeFromCriticalKick());
                    hitABikeThatFallsOffHarder = true;    //we'll use this to call our own FallOff...Kick

                } else if (myBikeScript.IsBeingKicked){
                    collisionBikeScript.WeWereKicked(myBikeScript.kickedDirectionForNextFixedUpdate, myBikeScript.sideOfEnemyThatKickedUs, true);
                }
            }
        }
        //we only want to do this once:
        if (hitABikeThatFallsOffHarder){
            //"springboard" our code into this new coroutine, rather than re-writing it:
            StartCoroutine(myBikeScript.FallOffBikeFromCriticalKick());
            //clear overlapped list now for  cleanliness
            myBikeScript.bikeTransformsWeAreCurrentlyCollidingWith.Clear();
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if(myBikeScript.AssociatedActor.IsPlayer){
            return;
        }

        if(collision.rigidbody != null) {
            RRBike collidedBikeScript = collision.rigidbody.GetComponent<RRBike>();
            if (collidedBikeScript != null) {
                if (myBikeScript.isBeingCritKicked){
                    if(!collidedBikeScript.AssociatedActor.IsPlayer && !collidedBikeScript.IsBeingKicked){
                        //"springboard" our code into this new coroutine, rather than re-writing it:
                        StartCoroutine(collidedBikeScript.FallOffBikeFromCriticalKick());
                        //...and then run our own code:
                        StartCoroutine(myBikeScript.FallOffBikeFromCriticalKick());    //do this after because we need this clear
                        myBikeScript.bikeTransformsWeAreCurrentlyCollidingWith.Clear();
                    }
                } else if (myBikeScript.IsBeingKicked){
                    if (!collidedBikeScript.AssociatedActor.IsPlayer && !collidedBikeScript.IsBeingKicked)
                    {
                        collidedBikeScript.WeWereKicked(myBikeScript.kickedDirectionForNextFixedUpdate, myBikeScript.sideOfEnemyThatKickedUs, true);
                    }
                }
                myBikeScript.bikeTransformsWeAreCurrentlyCollidingWith.Add(collidedBikeScript.bikeTransform);

                // Apply force to vehicle if other vehicle is an ally or enemy.
                if (collidedBikeScript.AssociatedActor.IsPlayer || collidedBikeScript.AssociatedActor.allegiance == RRParticipant.Allegiance.Assassin || collidedBikeScript.AssociatedActor.IsAllyOfPlayer) {
                    if (!myBikeScript.AIBikeController.Actor.actorAISettings.CannotBePushed) {
                        myBikeScript.ConstrainRigidbodyRotation();
                        myBikeScript.Rigidbody.mass = myStartingBikeMass * 0.5f;
                    } else {
                        myBikeScript.ConstrainRigidbodyRotation();
                        myBikeScript.Rigidbody.mass = myStartingBikeMass * 6.0f;
                    }
                }
                //Turn off the positional sync because we're messing around with physics here
                if (OnlineMultiplayerController.onlineModeOn && myBikeScript.AssociatedActor.myMultiplayerActorControllerScript.isLocalPlayer)
                {
                    collidedBikeScript.AssociatedActor.myMultiplayerActorControllerScript.myPlayer_SyncPositionScript.TurnOffSyncingPositionAfterCollision();
                }
            }
        }
    }

    private void OnCollisionExit(Collision collision) {
        if(myBikeScript.AssociatedActor.IsPlayer){
            return;
        }

        // Unfreeze rotation on the colliding vehicle.
        if(collision.rigidbody != null) {
            RRBike collidedBikeScript = collision.rigidbody.GetComponent<RRBike>();
            if (collidedBikeScript != null) {
                myBikeScript.bikeTransformsWeAreCurrentlyCollidingWith.Remove(collidedBikeScript.bikeTransform);
                if (myBikeScript.bikeTransformsWeAreCurrentlyCollidingWith.Count == 0) {
                    myBikeScript.UnconstrainRigidbodyRotation();
                    myBikeScript.Rigidbody.mass = myStartingBikeMass;
                }
            }
        }
    }

    public void ToggleBikeOnBikeColliderBecauseKnockedOffBikeOrRespawned(bool colliderToggle){

        myBikeScript.UnconstrainRigidbodyRotation();
        chosenBikeOnBikeCollider.enabled = colliderToggle;   //enable if true
        bikeOnBikeColliderDisabledBecauseKnockedOffBike = !colliderToggle; //this value is set explicitly and only in one place: on knocking off the bike and responding from it)
        myBikeScript.SetCenterOfMassToCustomLocation();
    }
    private bool bikeOnBikeColliderDisabledBecauseKnockedOffBike = false;   //track this because we turn it off and on in the course of normal operation when there are no vehicles nearby

    public void ToggleBikeOnBikeColliderBasedOnOtherActorsNearby(bool colliderToggle){
        //10/12/2018 - When this isn't single player, things can get confusing with which bikes you are meant to effect.  So simply don't let this script affect multiplayerr
        if(OnlineMultiplayerController.onlineModeOn){
            return;
        }
        if(colliderToggle){
            //This can't do anything if we've knocked off our bike.  If we've knocked off our bike, we don't want to be able to collide with other bikes
            if(!bikeOnBikeColliderDisabledBecauseKnockedOffBike){     
                chosenBikeOnBikeCollider.enabled = true; //enable if true
                myBikeScript.SetCenterOfMassToCustomLocation();
            }
        }else{
            myBikeScript.UnconstrainRigidbodyRotation();
            chosenBikeOnBikeCollider.enabled = false;
            myBikeScript.SetCenterOfMassToCustomLocation();
        }
    }//end ToggleBikeOnBikeColliderBasedOnOtherActorsNearby()

}
