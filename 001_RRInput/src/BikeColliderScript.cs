using UnityEngine;
using XInputDotNetPure;

public class BikeColliderScript : CosmeticRigidbodyColliderScript 
{
    [Tooltip( "We need this in order to claim credit for killing another actor that dies shortly after we bump into it.")]
    public RRActor associatedActor;     //Claim this actor's blood, bragging rights, etc. as us.
    [Tooltip( "The main bike script on this bike.")]
    [SerializeField] private RRBike myBikeScript;

    /// <summary>When colliding, this creates a velocity at which our camera-shake becomes MAXIMUM.  For player-controlled bikes.</summary>
    [SerializeField] [Tooltip("How fast our bike needs to collide (with another bike or vehicle) to trigger the maximum camera shake. Obviously, this only applies to player-controlled bikes.")]
    private float CollisionVelocityForMaxCamShake = 60;
    /// <summary>The largest distance the camera shakes due to collisions.</summary>
    private float MaxCameraShakeDistance = 0.15f;  //In meters
    private const float MaxGamepadRumbleOnCollide = 0.75f;  //[0,1]
    private const float CollisionVelocityForMaxGamepadRumble = 100;
    
    //Jostle-in-seat data:
    private const float MinCollisionSpeedForJostleForwardAnimation = 20;
    [SerializeField] [Tooltip("How long, after we bump into another bike, will we get credit if that bike dies.")]
    private float KillCreditDurationOnBump = 2;

    //Car bumper data
    private const float MinCollisionSpeedForCarFrontBumperCrash = 45;
    private const float MinCarForwardSpeedForCarFrontBumperCrash = 15;

    private float momentOfLastJostleForward = -float.MaxValue;
    private const float MinTimeBetweenJostleForward = 0.5f;

    protected override void OnCollisionEnter(Collision collision) 
    {
        base.OnCollisionEnter(collision);
        
        //Release a high force-brake for the AI if we are bumping into something slowly
        if (myBikeScript.highBrakeTorqueBecauseMovingSlowly )
        {   myBikeScript.SetZeroBrakeTorqueBecauseBikeNotMovingSlowly();    }
        
        //set by PlayerOnly below
        bool surfaceMightBeTooSteep = false;
        
        //Create the collison effects for our player and cam
        if (associatedActor.IsPlayer){
            surfaceMightBeTooSteep = PlayerOnlyCollisionResponse(collision);
        }
        
        //save work by calculating it once
        var relativeVelocitySqrMag = collision.relativeVelocity.sqrMagnitude;
        
        //If we go fast enough and have no power-shield, check for a crash into a car's front bumper
        const float MinCollisionSpeedForCarFrontBumperCrashSquared = MinCollisionSpeedForCarFrontBumperCrash * MinCollisionSpeedForCarFrontBumperCrash;
        if (relativeVelocitySqrMag >= MinCollisionSpeedForCarFrontBumperCrashSquared && !associatedActor.actorStats.powerShieldOnBike)
        {
            CrashOnCarFrontBumperCheck(collision);
        }
        
        //If we're going somewhat fast, we should jostle around a little in our seat
        const float MinCollisionSpeedForJostleForwardAnimationSquared = MinCollisionSpeedForJostleForwardAnimation * MinCollisionSpeedForJostleForwardAnimation;
        if (relativeVelocitySqrMag >= MinCollisionSpeedForJostleForwardAnimationSquared && collision.contacts.Length > 0)
        {
            //Check if the surface is too steep, we've hit a crashable bumper, or a car has hit us
            if (    surfaceMightBeTooSteep
                ||  collision.collider.GetComponent<TAGCrashableObstacle>() != null
                ||  collision.contacts[0].otherCollider.GetComponent<CarOnBikeColliderScript>() != null
                )
            {
                //Release any grab we're involved in
                if (associatedActor.currentCapabilityState == RRActor.CapabilityState.GRABBED_BY_OTHER_RIDER)
                {   associatedActor.TellActorToReleaseUsFromGrab();  } 
                else if (associatedActor.UnchangingElements.myMeleeCombatScript.CurrentGrabMoveState == MeleeCombatScript.GrabMoveState.OTHER_RIDER_GRABBED )
                {   associatedActor.UnchangingElements.myMeleeCombatScript.ReleaseRiderWereGrabbing();   }
                
                //See if we need to jiggle
                if (Time.time > momentOfLastJostleForward + MinTimeBetweenJostleForward)
                {
                    momentOfLastJostleForward = Time.time;
                    //Play the animation
                    associatedActor.RiderAnim.JostleForwardInSeat();
                }
            }
        }
    }//end OnCollisionEnter()
    
    /// <summary>
    /// Check if the road is sufficiently sloped, a Bumper, or a Car that we're colliding with and apply appropriate crash effects.
    /// </summary>
    /// <param name="collision"></param>
    private bool PlayerOnlyCollisionResponse(Collision collision)
    {
        if (!associatedActor.AssociatedPlayer.IsRRInitializedForScene) //Not initialized ...
        { return false;}
        
        if ( (collision.contacts.Length < 1 ) //No contacts to work with
           || (OnlineMultiplayerController.onlineModeOn && associatedActor.multiplayerActorControl != RRActor.MultiplayerActorControl.CONTROLLED_BY_THIS_COMPUTER) //In multiplayer, but not assigned to us
            )
        {  return false; }
        
        //The surface might be too steep for us to know whether or not we should jostle them around - so we need something to jostle them ANYWAY!
        bool surfaceMightBeTooSteep = false;
        if (collision.gameObject.GetComponent<TAGSubstanceTerrain>()) // for terrain material
        {
            if( collision.contacts[0].normal.y < 0.1f)
            {
                surfaceMightBeTooSteep = true;
            }
        }
        
        if (surfaceMightBeTooSteep           
         //If we hit a Bumper or Car, trigger the collision effects
         || (collision.contacts[0].otherCollider.GetComponent<TAGSubstanceMetalVehicle>() )
         ||(collision.contacts[0].otherCollider.GetComponent<TAGSubstanceMetalMotorcycle>() )
         ||(collision.contacts[0].otherCollider.GetComponent<TAGCrashableObstacle>() )
        )
        {
            float velocityMagnitude = collision.relativeVelocity.magnitude;
                
            //Prevent shaking our camera too much due to front/rear double-collisions which (hackily) jostle the rider -- 
            //this animation-oriented-collision-triggered effect has a timer on it, so we'll do the same for the pair below:
            if (Time.time > momentOfLastJostleForward + MinTimeBetweenJostleForward)
            {
                //do shake
                var camShake = associatedActor.AssociatedPlayer.rrCamera.CameraShake;
                if (camShake != null)
                {
                    float currentCameraShakeDistance = MaxCameraShakeDistance*Mathf.Clamp01(velocityMagnitude / CollisionVelocityForMaxCamShake); 
                    camShake.DoShakeSimple(4, Vector3.one, currentCameraShakeDistance, 67.3f, 0.4f);    
                }
            }
            
            //gamepad rumble, additive
            associatedActor.ActorController.SetRumble(0.15f, Mathf.Clamp01(velocityMagnitude / CollisionVelocityForMaxGamepadRumble) * MaxGamepadRumbleOnCollide);
            
            var theirUnchangingElements = collision.transform.GetComponent<RRActorUnchangingElements>();
            if(theirUnchangingElements != null){
                //Claim credit for a kill in case this was going to hurt them
                theirUnchangingElements.actor.HealthTracker.ClaimCreditForKill(associatedActor, KillCreditDurationOnBump, MeleeCombatScript.KillType.Bump);
            }
        }
        return surfaceMightBeTooSteep;
    }//end PlayerOnlyCollisionResponse()
    
    private void CrashOnCarFrontBumperCheck(Collision collision)
    {
        //check for special collisions off of a car -- see if we're crashing into this car at the right angle (crash front bumper)
        if (collision.contacts.Length > 0 && collision.rigidbody)
        {
            RRCar otherCar = collision.rigidbody.GetComponent<RRCar>();
            if (otherCar == null) //did not hit a car (ex - hit a rider)
            {   return; } 
            
            //See if they were going fastish
            if (otherCar.ForwardSpeed >= MinCarForwardSpeedForCarFrontBumperCrash)
            {   //check where our contact is on the car, whether we hit their front bumper
                float howDirectlyInFrontOfTheirBracerWeAre = Vector3.Dot(collision.contacts[0].normal, otherCar.transform.forward);
                //if we're almost directly in front of it (by dotting the contact normal with the car's forward direction).
                if (howDirectlyInFrontOfTheirBracerWeAre > 0.95f)
                {
                    //We should crash onto the ground
                    associatedActor.Bike.FallOffBikeFromCollisionWithCar();
                }
            }
        }
    }
}
