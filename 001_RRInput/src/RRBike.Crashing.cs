using UnityEngine;
using System.Collections;
using System;

public partial class RRBike : MonoBehaviour
{
    private void LeanOnBikeCosmeticOnly()
    {
        if (!DEBUG_cosmeticLeaning)
            return; //cosmetic leaning explicitly turned off - do not do any leaning

        if (OnlineMultiplayerController.onlineModeOn && AssociatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_OVER_NETWORK)
        { //we aren't controlling this bike/the cosmetic leaning from our side
            OnlineMultiplayerClientCosmeticLean();
            return; //we have nothing left to do here. The server is controlling cosmetic bike leaning
        }

        if (noCosmeticLeaningBecauseEngagedInGrab ||
            AssociatedActor.currentCapabilityState == RRActor.CapabilityState.STUNNED_CANT_ATTACK_NOR_DEFLECT_NOR_DRIVE) //currently grabbing an attacker - no extra lean input should effect the bike
        {
            if (AssociatedActor.IsPlayer)
                currentLeanValueFromSteerInput = Mathf.Lerp(currentLeanValueFromSteerInput, 0, Time.deltaTime * CostmeticLeaningLerp_playerOnly); //cosmetically lerp the bike upright
            else
                currentLeanValueFromSteerInput = Mathf.Lerp(currentLeanValueFromSteerInput, 0, Time.deltaTime * CostmeticLeaningLerp_aiOnly); //cosmetically lerp the bike upright
        }
        else
        { //not grabbing someone
            currentLeanValueFromSteerInput = CosmeticLeanComponentFromSteerInput();

            if (bDoAdditionalLeanFromDoingAKick)
            { //we are doing an explicit kick - we need to have a lean track that too (see RRBikeBoxKick)
                currentLeanValueFromExecutingKick = ComputeCurrentKickLean();
            }
        }

        if (doKickedCosmeticLean)
        { //we were recently kicked - perform cosmetic leaning
            float durationSinceBeingKicked = (Time.time - momentWhenKickedLast)/0.5f; //how long it has been since we were kicked (normalized over how long the effect should last)
            if (durationSinceBeingKicked < 0.5f)
                currentLeanValueFromBeingKicked = Mathf.Lerp(currentLeanValueFromBeingKicked, durationSinceBeingKicked * KickedCosmeticLeanMultiplier, Time.deltaTime * KickedCosmeticLeanLerp); //we just got kicked, so add bonus lean
            else
            {
                if (Mathf.Abs(currentLeanValueFromBeingKicked) < 0.001f)
                    doKickedCosmeticLean = false;

                currentLeanValueFromBeingKicked = Mathf.Lerp(currentLeanValueFromBeingKicked, 0, Time.deltaTime * KickedCosmeticLeanLerp / 2f); //decel current lean from being kicked (slowly)
            }
        }
        else
        {
            currentLeanValueFromBeingKicked = 0;
        }

        float cosmeticLeaningValueIncludingKicked = CosmeticLeaningMultiplier * (-currentLeanValueFromSteerInput + currentLeanValueFromExecutingKick + currentLeanValueFromBeingKicked); //combine normal lean and additional lean into 1 variable and multiply by global multiplier
        motorcycleMeshTransform.localRotation = Quaternion.Euler(0, 0, cosmeticLeaningValueIncludingKicked); //apply cosmetic lean and kicked lean values

        //the value sent to the rider script should be a 0->1 normalized value, so divide out the handbrake bump and the global lean multiplier
        float heightOfHandbrakeOnFullConsiderationForDivisor = 1.0f + LeanIncreaseFromHandbrakeMultiplier; //take the handbrake comp into account (20% greater is the most it should/could ever get to)
        CurrentCosmeticBikeLeanForRiderAnim = cosmeticLeaningValueIncludingKicked / (heightOfHandbrakeOnFullConsiderationForDivisor * CosmeticLeaningMultiplier);

        //sync the lean over the network
        if (OnlineMultiplayerController.onlineModeOn && !AssociatedActor.IsOnlineAI)
        {
            Player_SyncRotation LocalPlayerRot = AssociatedActor.myMultiplayerActorControllerScript.myPlayer_SyncRotationScript;

            LocalPlayerRot.NetworksyncPlayerRotationZ = cosmeticLeaningValueIncludingKicked;
        }
    }

    private void OnlineMultiplayerClientCosmeticLean()
    {
        float currentClientLeanAmountForward = AssociatedActor.myMultiplayerActorControllerScript.myPlayer_SyncRotationScript.syncPlayerRotationZ;
        float leanLerpAmount = Time.deltaTime + (Mathf.Abs(currentClientLeanAmountForward - online_currentClientLeanAmount) / 1000f);
        online_currentClientLeanAmount = Mathf.Lerp(online_currentClientLeanAmount, currentClientLeanAmountForward, leanLerpAmount);

        motorcycleMeshTransform.localRotation = Quaternion.Euler(0, 0, online_currentClientLeanAmount);

        float heightOfHandbrakeOnFullConsiderationForDivisor = 1.0f + LeanIncreaseFromHandbrakeMultiplier; //take the handbrake comp into account (20% greater is the most it should/could ever get to)
        CurrentCosmeticBikeLeanForRiderAnim = online_currentClientLeanAmount / (heightOfHandbrakeOnFullConsiderationForDivisor * CosmeticLeaningMultiplier);
    }
    
    private float CosmeticLeanComponentFromSteerInput()
    {
        float leanComponentFromHandbrake = 0f;

        float maxPossibleLeanGivenSpeed = float.MaxValue;
        if (AssociatedActor.IsPlayer)
        { //player mode- we can cap the player lean based off of recklessness/ suicidal actions
            if (DEBUG_RestrictLeanOnStopped && highBrakeTorqueBecauseMovingSlowly)
            {
                maxPossibleLeanGivenSpeed = Mathf.Sign(ActorController.Steering.Value) * MaxInputCosmeticLeanIfStopped;
            }
            else
            {
                Vector3 leftFacingVector = bikeTransformUp + bikeTransformRight * Mathf.Sign(currentLeanValueFromSteerInput);
                if(DEBUG_ReducePlayerLeanOnObjectCollision && Physics.Raycast(Rigidbody.position - bikeTransform.up * 0.2f, leftFacingVector, 1.0f, playerCosmeticLeanCollisionMask))
                { //we are about to collide with something - we should lean less. This check is intentionally very simple
                    maxPossibleLeanGivenSpeed = Mathf.Sign(ActorController.Steering.Value) * MaxInputCosmeticLeanIfRaytraceCollision;
                }
                else if (AssociatedActor.UnchangingElements.myMeleeCombatScript.currentlyPerformingMeleeWeaponAttack)
                { //we are performing a melee weapon attack - set a (smaller) maximum on our input lean cap
                    maxPossibleLeanGivenSpeed = Mathf.Sign(ActorController.Steering.Value) * MaxInputCosmeticLeanIfSwingingMelee;
                }
            }
        }
        else
        { //ai mode - max lean limit determined by whether or not we are locking onto someone (which should overwrite our speed calcs)
            if(AssociatedActor.UnchangingElements.myMeleeCombatScript.meleeRangeDetectionScript.currentTargetToAttack_transform != null)
            { //we are currently locked onto someone - limit max lean
                maxPossibleLeanGivenSpeed = Mathf.Sign(ActorController.Steering.Value) * 0.2f;
            }
        }
            

        if (ActorController.Brake.Value > 0f && !isInReverseGear)
        {//handbrake pull lean increase (only do handbrake control if brake torque being applied, and we aren't going in reverse) - want rider to lean more during brakepull for 'coolness'
            leanComponentFromHandbrake = LeanIncreaseFromHandbrakeMultiplier * ActorController.Brake.Value * ActorController.Steering.Value;
        }


        if (!bDoAdditionalLeanFromDoingAKick && !IsBeingKicked || bDoAdditionalLeanFromDoingAKick && bCurrentKickLegExtensionComplete)
        { //we are not doing an additional kick lean component OR the kick lean is complete
            float maxLeanPossibleGivenSpeedOrMelee;

            if (Mathf.Abs(maxPossibleLeanGivenSpeed) < Mathf.Abs(ActorController.Steering.Value + leanComponentFromHandbrake))
            { //the current lean is more extreme than the speed-based maximum - use the max
                maxLeanPossibleGivenSpeedOrMelee = maxPossibleLeanGivenSpeed;
            }
            else //current lean is at or more tame than allowed max
            {
                maxLeanPossibleGivenSpeedOrMelee = ActorController.Steering.Value + leanComponentFromHandbrake;
            }


            //trailer build - see below
            if(AssociatedActor.IsPlayerControlled && RROverseer.Instance.isTrailerBuild)
            {
                if(Mathf.Abs(maxLeanPossibleGivenSpeedOrMelee - currentLeanValueFromSteerInput) > MaxLeanInputPerFrame_TrailerBuild * Time.deltaTime) //the cosmetic lean from our input is changing drastically - slow that down (added for trailer build)
                {
                    if (maxLeanPossibleGivenSpeedOrMelee < currentLeanValueFromSteerInput)
                    { //our input lean is less than our current lean - take our input lean down slowly
                        maxLeanPossibleGivenSpeedOrMelee = currentLeanValueFromSteerInput - MaxLeanInputPerFrame_TrailerBuild * Time.deltaTime;
                    }
                    else
                    { //our input lean is increasing - slow that up slightly
                        maxLeanPossibleGivenSpeedOrMelee = currentLeanValueFromSteerInput + MaxLeanInputPerFrame_TrailerBuild * Time.deltaTime;
                    }
                }
            }

            if (AssociatedActor.IsPlayerControlled)
                return Mathf.Lerp(currentLeanValueFromSteerInput, maxLeanPossibleGivenSpeedOrMelee, Time.deltaTime * CostmeticLeaningLerp_playerOnly); //we're a player controlled character - lean the bike with the speed lerp
            else
                return Mathf.Lerp(currentLeanValueFromSteerInput, maxLeanPossibleGivenSpeedOrMelee, Time.deltaTime * CostmeticLeaningLerp_aiOnly); //we're an ai or online ai character - lean the bike with the speed lerp
        }
        else
        { //we are doing a control-locked lean (currently kicking or grappling kick, for example) - return the value that we were passed in, we are not modifying control-locked leans (as that would cause it to mess up how it should occur)
            return currentLeanValueFromSteerInput;
        }
    }

    public void StartNewKickAttackBikeLean(MeleeCombatScript.AttackSide kickAttackSide)
    {
        bDoAdditionalLeanFromDoingAKick = true;
        bCurrentKickLegExtensionComplete = false;
        bCurrentKickWindupLeanComplete = false;

        if (kickAttackSide == MeleeCombatScript.AttackSide.LEFT)
        {
            RRUtility.MakePositive(ref kickLegExtendLeanDistance);
            RRUtility.MakeNegative(ref kickWindupLeanDistance);
        }
        else
        {
            RRUtility.MakeNegative(ref kickLegExtendLeanDistance);
            RRUtility.MakePositive(ref kickWindupLeanDistance);
        }
    }

    private float ComputeCurrentKickLean()
    {
        if(bCurrentKickLegExtensionComplete)
        {
            if(RRUtility.ValuesCloseTogether(currentLeanValueFromExecutingKick, 0, 0.02f))
            {
                bCurrentKickLegExtensionComplete = false;
                bCurrentKickWindupLeanComplete = false;
                bDoAdditionalLeanFromDoingAKick = false;
                return 0; //kick lean complete
            }
            else
            {
                return Mathf.Lerp(currentLeanValueFromExecutingKick, 0, Time.deltaTime * kickLegExtendLeanLerp / 2.0f); //have extended leg - lean bike back
            }
        }
        else if(bCurrentKickWindupLeanComplete)
        {
            if(RRUtility.ValuesCloseTogether(currentLeanValueFromExecutingKick, kickLegExtendLeanDistance, 0.05f))
            {
                bCurrentKickLegExtensionComplete = true;
            }

            return Mathf.Lerp(currentLeanValueFromExecutingKick, kickLegExtendLeanDistance, Time.deltaTime * kickLegExtendLeanLerp); //have finished kick windup - lean rider forward
        }
        else
        {
            if (RRUtility.ValuesCloseTogether(currentLeanValueFromExecutingKick, kickWindupLeanDistance, 0.025f))
            {
                bCurrentKickWindupLeanComplete = true;
            }

            //LEAN WINDUP (kick window)
            if(OnlineMultiplayerController.onlineModeOn) //Use this exclusively for online
                return Mathf.Lerp(currentLeanValueFromExecutingKick, kickWindupLeanDistance, Time.deltaTime * online_kickWindupLeanLerp); //windup to extend leg - lean bike to set-up kick
            else
                return Mathf.Lerp(currentLeanValueFromExecutingKick, kickWindupLeanDistance, Time.deltaTime * kickWindupLeanLerp); //windup to extend leg - lean bike to set-up kick


        }
    }

    private void BeginBeingKickedLean(MeleeCombatScript.AttackSide sideOfEnemyThatKickedUs)
    {
        doKickedCosmeticLean = true;

        if (sideOfEnemyThatKickedUs == MeleeCombatScript.AttackSide.LEFT)
        {
            RRUtility.MakePositive(ref KickedCosmeticLeanMultiplier);
        }
        else
        {
            RRUtility.MakeNegative(ref KickedCosmeticLeanMultiplier);
        }
    }

    public void SetMotorVolumeLowForStory(bool isStoryPlaying)
    {
		if(isStoryPlaying)
        {
			contextBasedMotorVolumeMultiplier = StorySequenceMotorVolumeMultiplier;
        }
		else
        {
			contextBasedMotorVolumeMultiplier = 1f; //normal volume
		}
    }
    
    private void UpdateEngineSounds()
    {
        lastCurrentMotorAudioPowerPercent = currentMotorAudioPowerPercent;	// Store the current motor audio power to use later
        currentMotorAudioPowerPercent = Mathf.Abs((wheelColliderFront.rpm + wheelColliderRear.rpm) / 1.5f / rpmForMaxMotorAudioPower); // Combines the rpm of the front and rear wheel colliders for current motor audio pitch

        if (currentMotorAudioPowerPercent > 1f)//Should cap the max audio power as of now
        {
            currentMotorAudioPowerPercent = 1f;
        }

        //Here we are using a min of 0.7f audio power, and scaling with how hard the gas is being pressed.
        currentMotorAudioPowerPercent = currentMotorAudioPowerPercent * (0.7f + 0.3f * ActorController.Gas.Value) / 2f; // This is the lerp percent in 0 (not moving) to 1 (full throttle)

        if (Mathf.Abs(currentMotorAudioPowerPercent - lastCurrentMotorAudioPowerPercent) > 0.005f)
        {//The audio power can only change by a certain amount. If it goes above that amount, set it at a slower value rather than having it pop right up to it or pop down.
            if (lastCurrentMotorAudioPowerPercent > currentMotorAudioPowerPercent)

                currentMotorAudioPowerPercent = lastCurrentMotorAudioPowerPercent - 0.005f;
            else
                currentMotorAudioPowerPercent = lastCurrentMotorAudioPowerPercent + 0.005f;
        }

        if (audioMotor != null)//If audiomotor exists
        {
            audioMotor.pitch = minMotorAudioPitch + (currentMotorAudioPowerPercent * (maxMotorAudioPitch - minMotorAudioPitch));// Sets the pitch for the rev audio.
            audioMotor.volume = (minMotorAudioVolume + (currentMotorAudioPowerPercent * (maxMotorAudioVolume - minMotorAudioVolume))) * contextBasedMotorVolumeMultiplier;
        }
    }

    private void UpdateBrakingSounds()
    {
        if (ActorController.Brake.Value > 0f && !isInReverseGear && (frontWheelState != WheelStates.IN_AIR || rearWheelState != WheelStates.IN_AIR))
        { //start playing braking sound
            audioBrake.volume = ActorController.Brake.Value * initBrakeAudioVolume * Mathf.Clamp01(wheelColliderRear.rpm / MaxWheelColliderRPM);
            if (!audioBrake.isPlaying)
                audioBrake.Play();
        }
        else
        {
            audioBrake.Stop();
        }
    }

    public IEnumerator ShutoffDrivingOnTerrainAudio()
    {
        yield return new WaitForSeconds(0.2f);

        if (frontWheelState != WheelStates.ON_BUMPY_TERRAIN_SURFACE && rearWheelState != WheelStates.ON_BUMPY_TERRAIN_SURFACE)
        {
            audioDrivingOnTerrain.Stop();
        }
    }

    public event Action<RRBike> BikeCrashed;
    public float MomentWhenKnockedOffBike { get; private set; }

    private void CheckInFrontForImpendingCrash()
    {
        Vector3 raycastOrigin;
        Vector3 currentForwardVelocity;

        if(AssociatedActor.currentCapabilityState == RRActor.CapabilityState.GRABBED_BY_OTHER_RIDER)
        { //we are currently grabbed - when grabbed, better to take ForwardSpeed and drive velocity of the rider who is currently grabbing us instead of ours
            ForwardSpeed = AssociatedActor.ForwardSpeedOfActorWhoIsGrabbingUs;
            currentForwardVelocity = AssociatedActor.VelocityOfActorWhoIsGrabbingUs;

            if(sideOfGrabberWhenGrabbed == MeleeCombatScript.AttackSide.LEFT)
            { //actor grabbing us is on our left side - move collider ray trace to the left (local)
                raycastOrigin = bikeTransform.TransformPoint(-CollisionRayTraceOffSetWhenGrabbed);
            }
            else
            { //actor grabbing us is on our right side - move collider ray trace to the right (local) 
                raycastOrigin = bikeTransform.TransformPoint(CollisionRayTraceOffSetWhenGrabbed);
            }
        }
        else
        { //we are not currently grabbed by another rider, we are using our main collider raytrace origin and using our variables
            raycastOrigin = Rigidbody.position;
            currentForwardVelocity = Rigidbody.velocity;
        }


        float magnitudeOfRaycast = ForwardSpeed * Time.fixedDeltaTime + 1f;
        if(AssociatedActor.actorStats.powerShieldOnBike)
        { //the driver of this bike is currently utilizing a power shield - which will cause it to do recoil damage on impact
            magnitudeOfRaycast *= 5; //no matter the speed, the raytrace MUST be longer if there is a power shield on the bike - so we can recoil more things
        }

        if (Physics.Raycast(raycastOrigin, bikeTransformForward, out crashRayCastHitData, magnitudeOfRaycast, crashInFrontRayTraceMask))
        { //we're "crashing" into something, raycast wise, but we may or may not actually hit it

        	mostRecentColliderInFrontOfRaycast = crashRayCastHitData.collider;

            //Boost bike power shield - if we are about to crash and have the power shield on the bike, performs a damaging crash force on the enemy
            if(AssociatedActor.actorStats.powerShieldOnBike)
            {//bike is equipped with the power shield - recoil enemy cars on impact instead of crashing our bike
                CarOnBikeColliderScript colliderWeCrashedInto = crashRayCastHitData.collider.GetComponent<CarOnBikeColliderScript>();
                if(colliderWeCrashedInto != null)
                { //the thing we hit is actually an enemy car - execute power shield code on this
                    RRUtility.ChooseRandomAudioSource(audioCrashed).RRPlay(true);

                    AssociatedActor.powerShieldBikeCrashCarEffect.Play(); //play all of the effects for hitting a car with a powershield

                    if(AssociatedActor.IsPlayer)
                    {
                        CameraShakeScriptNoCoroutines cameraShakeToUse = AssociatedActor.AssociatedPlayer.rrCamera.CameraShake;
                        if(cameraShakeToUse != null)
                        {
                            cameraShakeToUse.DoShakeSimple(4, Vector3.one, 0.2f, 67.3f, 0.4f);
                        }
                        AssociatedActor.ActorController.SetRumble(0.3f, 1f);
                    }
                    else
                    {
                        colliderWeCrashedInto.associatedRigidbody.GetComponent<RRCar>().carHealthScript.DamageDealtAttempt(1e9f, this.gameObject, null);
                    }

                    colliderWeCrashedInto.associatedRigidbody.AddForce(Vector3.up * BikePowershieldForce * 0.33f, ForceMode.VelocityChange); //flip the car
                    colliderWeCrashedInto.associatedRigidbody.AddForce(bikeTransform.forward * BikePowershieldForce * 1.5f, ForceMode.VelocityChange); //recoil the car
                    colliderWeCrashedInto.associatedRigidbody.AddTorque(bikeTransform.right * BikePowershieldTorque, ForceMode.VelocityChange); //add a little bit of a twist torque
                    colliderWeCrashedInto.associatedRigidbody.AddTorque(bikeTransform.forward * BikePowershieldTorque * UnityEngine.Random.Range(-1.5f, 1.5f), ForceMode.VelocityChange); //and a bit of a roll torque
                }
            }
            else
            {//normal bike raytrace - see if we should crash
                Vector3 collisionObjectDirection = new Vector3(crashRayCastHitData.normal.x, 0, crashRayCastHitData.normal.z).normalized; //flattened normal of the thing we are crashing into
                Vector3 directionForward = new Vector3(bikeTransformForward.x, 0, bikeTransformForward.z).normalized; //the flattened forward direction of our bike
                float directionDotProduct = Vector3.Dot(collisionObjectDirection, directionForward);

                if(directionDotProduct < MaxRaytraceCrashDotProductForCrash) //forward direction of our bike is at least partially towards the target's collider direction
                {   
                    bool weCrashedIntoACar = false; //whether we crashed into a car, so the death message can be correct
                    CarOnBikeColliderScript colliderWeCrashedInto = crashRayCastHitData.collider.GetComponent<CarOnBikeColliderScript>();
                    Vector3 effectiveCarRelativeVelocity = currentForwardVelocity; //take our velocity, but...
                    if (colliderWeCrashedInto != null && colliderWeCrashedInto.associatedRigidbody != null)
                    { //something that matters was in front of us (a car)

                        weCrashedIntoACar = true;

                        //compute the relative velocity between our bike and the speed direction of the car we are about to crash into. (If the car is moving in our direction, our relativeSpeed will be slower)
                        if(OnlineMultiplayerController.onlineModeOn)
                        {
                            effectiveCarRelativeVelocity = currentForwardVelocity - colliderWeCrashedInto.associatedRigidbody.transform.forward * OnlineRRTrafficManager.Instance.speedOfMultiplayerCars;
                        }
                        else
                        effectiveCarRelativeVelocity = currentForwardVelocity - colliderWeCrashedInto.associatedRigidbody.velocity;
                    }

                    effectiveCarRelativeVelocity.y = 0; //we absolutely don't want any influence from up-down (breaks the fairness of the check in certain situations like driving up ramps into barriers)

                    if (weCrashedIntoACar || crashRayCastHitData.collider.GetComponent<TAGCrashableObstacle>() != null)
                    { //we crashed into a car or a crashable obstacle - decide based on our relative velocity
                        
                        float currentRelativeVelocity = effectiveCarRelativeVelocity.magnitude;

                        if (AssociatedActor.IsOnlineAI)
                        {
                            if (AssociatedActor.currentCapabilityState == RRActor.CapabilityState.GRABBED_BY_OTHER_RIDER && currentRelativeVelocity > MinRelativeVelocityForGrabbedAICrash || //being grabbed and underwent a sizeable crash
                               (AssociatedActor.HealthTracker.playerWhoWillGetCreditForKill != null && currentRelativeVelocity > MinRelativeVelocityForKillClaimedAICrash) || //another player will get credit for the kill - try and crash
                               (currentRelativeVelocity > MinRelativeVelocityForNonKillClaimedCrash)) //regular crash attempt
                            {
                                RayTraceCrashIntoObstacle(currentRelativeVelocity, weCrashedIntoACar);
                            }
                        }


                        else if (!AssociatedActor.IsPlayer)
                        { //single player AI
                            if ((AssociatedActor.currentCapabilityState == RRActor.CapabilityState.GRABBED_BY_OTHER_RIDER && currentRelativeVelocity > MinRelativeVelocityForGrabbedAICrash) || //we're being grabbed, it's a sizeable crash
                                (AssociatedActor.HealthTracker.playerWhoWillGetCreditForKill != null && currentRelativeVelocity > MinRelativeVelocityForKillClaimedAICrash)) //someone will get credit for the kill and we have some momentum
                             { //don't let the AI crash unless one of the above special conditions is met
                                RayTraceCrashIntoObstacle(currentRelativeVelocity, weCrashedIntoACar);
                            }
                        }
                        else
                        {
                            if (AssociatedActor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.SPEEDRACER)
                            { //this check is only if the player is playing as Speed Racer
                                if (currentRelativeVelocity > 120f)
                                {
                                    RayTraceCrashIntoObstacle(currentRelativeVelocity, weCrashedIntoACar);
                                }
                            }
                            else if (currentRelativeVelocity > MinRelativeVelocityForNonKillClaimedCrash)
                            { //regular player check
                                RayTraceCrashIntoObstacle(currentRelativeVelocity, weCrashedIntoACar);
                            }
                        }
                    }

                    debugNumberOfCarCrashes++;
                }
            }
        }
        else
        {
            mostRecentColliderInFrontOfRaycast = null;
        }
    }

    private void CheckToSideForLateralImpendingCrash()
    {
        //get our x (lateral) speed
        float lateralSpeed = localVelocity.x;

        //perform a set number of raycasts forward/dead center/back to test if we are about to crash due to riding along a wall and steering into it
        float distanceFromCenterToForwardPointOnBike = 1.35f * 0.5f; //the distance from the bike origin to the front of our bike's body
            
        float epsilonForRaycastLogic = MinCrashInFrontRaytraceDistance; //minimum reach of the lateral raycast

        //moving to the left - use a small minimum for the leftward cast instead
        if(lateralSpeed < 0)
        {
            epsilonForRaycastLogic = 0.8f;
        }
        float lateralDirectionRaytraceMagnitude = Mathf.Max(epsilonForRaycastLogic, Mathf.Abs(lateralSpeed * Time.fixedDeltaTime)); //we take either this minimum epsilon or a calculation based off of our lateral speed, whichever is larger

        Vector3[] raytraceOrigins = new Vector3[3];
        raytraceOrigins[0] = Rigidbody.position + bikeTransformForward * distanceFromCenterToForwardPointOnBike; //raytrace 1 - forward of the bike
        raytraceOrigins[1] = Rigidbody.position; //raytrace 2 - dead center of the bike
        raytraceOrigins[2] = Rigidbody.position - bikeTransformForward * distanceFromCenterToForwardPointOnBike; //raytrace 3 - back end of the bike

        
        for (int raytraceLoop = 0; raytraceLoop < raytraceOrigins.Length; raytraceLoop++)
        {
            Vector3 currentSource = raytraceOrigins[raytraceLoop];



            if (Physics.Raycast(currentSource, bikeTransformRight * Mathf.Sign(lateralSpeed), out crashRayCastHitData, lateralDirectionRaytraceMagnitude, crashInFrontRayTraceMask))
            { //we're hitting something - is it close enough relative to our velocity so that we should crash
                Vector3 collisionObjectDirection = new Vector3(crashRayCastHitData.normal.x, 0, crashRayCastHitData.normal.z).normalized; //flattened normal of the thing we are crashing into
                Vector3 velocityInFlatVector = Rigidbody.velocity;
                velocityInFlatVector.y = 0;
                float directionDotProduct = Mathf.Abs(Vector3.Dot(velocityInFlatVector, collisionObjectDirection)); //our speed towards the thing we hit

                CarOnBikeColliderScript colliderWeCrashedInto = crashRayCastHitData.collider.GetComponent<CarOnBikeColliderScript>();

                if (AssociatedActor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.SPEEDRACER)
                {//SPEEDRACER
                    if (directionDotProduct > 66f)
                    {
                        RayTraceCrashIntoObstacle(directionDotProduct, colliderWeCrashedInto != null);
						return; //we're about to crash into something - don't do any other raytraces this round (no need)
                    }
                }
                else if (directionDotProduct > 16.5f)
                { //always try and crash the player if we are going fast enough
                    RayTraceCrashIntoObstacle(directionDotProduct, colliderWeCrashedInto != null);
					return; //we're about to crash into something - don't do any other raytraces this round (no need)
                }

                if (colliderWeCrashedInto != null && colliderWeCrashedInto.associatedRigidbody != null)
                {
                    if (AssociatedActor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.SPEEDRACER)
                    {//SPEEDRACER
                        if (directionDotProduct > 40f)
                        { //speed racer can also be rammed by a car at a lower speed
                            RayTraceCrashIntoObstacle(directionDotProduct, true);
							return; //we're about to crash into something - don't do any other raytraces this round (no need)
                        }
                    }
                    else if (directionDotProduct > 10f)
                    { //cars crash us at a lower speed than other obstacles
                        RayTraceCrashIntoObstacle(directionDotProduct, true);
						return; //we're about to crash into something - don't do any other raytraces this round (no need)
                    }
                }
            }
        }
    }
    
	public void RayTraceCrashIntoObstacle(float crashSpeed, bool crashedIntoCar)
    {
        if (!IsKnockedOffBike && !IsPlayerControlledActorAndMissionOver())
        { //we are not already knocked off the bike

            if(OnlineMultiplayerController.onlineModeOn)
            {
                if(AssociatedActor.multiplayerActorControl != RRActor.MultiplayerActorControl.CONTROLLED_OVER_NETWORK)
                { //only apply damage from the side that controls this actor to avoid dupes
                    ((AssociatedActor.HealthTracker as ActorHealthTracker)).howWasIKilled = MeleeCombatScript.KillType.None;
                    ((AssociatedActor.HealthTracker as ActorHealthTracker)).RemoveBikeCrashedHP();
                }
            }
            else
                ((AssociatedActor.HealthTracker as ActorHealthTracker)).RemoveBikeCrashedHP();

            if (AssociatedActor.IsPlayer)
            {
                if (crashedIntoCar)
                {
                    RRStats.Instance.NumberOfTrafficCrashesInCurrentMission++;
                }
                else
                {
                    RRStats.Instance.NumberOfEnvironmentCrashesInCurrentMission++;
                }
            }

            ShakeCameraOfActorWhoIsGrabbingUsIfInAGrab();

            StartCoroutine(FallOfBikeFromHeadOnCrashIntoObstacleOrCar(crashSpeed, crashedIntoCar));

            AssociatedActor.UnchangingElements.myMeleeCombatScript.CrashActorThatWereGrabbingOnCrash(crashSpeed);

            AssociatedActor.UnchangingElements.myGeneralCombatScript.CancelCurrentCombatAction(); //e.g. attacks, jumps
            if (AssociatedActor.IsPlayer)
            {
                if (OnlineMultiplayerController.onlineModeOn &&
                    (AssociatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_OVER_NETWORK || AssociatedActor.IsOnlineAI))
                { //not our own player - nothing more to do here
                    return;
                }
                else if (OnlineMultiplayerController.onlineModeOn)
                    AssociatedActor.myMultiplayerActorControllerScript.CallCmdTellServerICrashed(crashSpeed);

                if (AssociatedActor.AssociatedPlayer.rrCamera.CameraShake != null)
                    AssociatedActor.AssociatedPlayer.rrCamera.CameraShake.DoShakeSimple(4, Vector3.one, 0.1f, 67.3f, 0.4f); //subtle screenshake
            }
        }
    }

    public void MultiplayerStartCrashBikeIntoObstaclesSequence(float crashSpeed)
    {
        StartCoroutine(FallOfBikeFromHeadOnCrashIntoObstacleOrCar(crashSpeed));

    }

    private void ShakeCameraOfActorWhoIsGrabbingUsIfInAGrab()
    {
        if(AssociatedActor.currentCapabilityState == RRActor.CapabilityState.GRABBED_BY_OTHER_RIDER)
        { //check to make sure the actor we are currently grabbed by is not an AI
            RRActor actorWhoWeAreGrabbedBy = AssociatedActor.actorWhoCurrentlyHasUsInAGrabMove;

            if(actorWhoWeAreGrabbedBy != null && actorWhoWeAreGrabbedBy.IsPlayer)
            { //we are being grabbed by a player - add screenshake for the player grabbing us as we're about to go down
                CameraShakeScriptNoCoroutines cameraShakeInstanceToApplyTo = actorWhoWeAreGrabbedBy.AssociatedPlayer.rrCamera.CameraShake;
                if (cameraShakeInstanceToApplyTo != null)
                    cameraShakeInstanceToApplyTo.DoShakeSimple(4, Vector3.one, 0.1f, 67.3f, 0.4f); //small screen shake for the player that is grabbing us

            }
        }
    }

    private IEnumerator FallOfBikeFromHeadOnCrashIntoObstacleOrCar(float crashSpeed, bool crashedIntoCar = false)
    {
        //online - wait for the client crash simulation delay before crashing
        if (OnlineMultiplayerController.onlineModeOn)
        {
            yield return new WaitForSeconds(MultiplayerManager.ClientCrashSimulationDelay + MultiplayerManager.ClientCrashSimulationSetupWait);
        }


        Rigidbody.velocity = Vector3.zero;
        Rigidbody.angularVelocity = Vector3.zero;

        if (!IsKnockedOffBike && !IsPlayerControlledActorAndMissionOver())
        {
            //special case - if this is off-screen and crashed by the player, wait a bit before playing the crash audio
            if(OffScreenAndCrashedByPlayer())
            { //the player caused the off screen crash - play the crash sound after the object is gone a bit
                yield return new WaitForSeconds(TimeToWaitBeforePlayingCrashAudio);

                RRUtility.ChooseRandomAudioSource(audioCrashed).RRPlay(true); //play one of our possible crash sounds
            }

        }
        else
        { //we've already been crashed by something else
            yield break;
        }



        //STEP 1: Sync Up Rigidbody before we do any physics related logic where we use our velocity for things (reload problems)
        if (!OnlineMultiplayerController.onlineModeOn)
        {
            //sync rigidbody fully, then lock the X rot component to 0
            Vector3 rotationForReset = new Vector3(0, bikeTransform.rotation.eulerAngles.y, 0);
            Rigidbody.transform.rotation = Quaternion.Euler(rotationForReset);
            Rigidbody.velocity = new Vector3(drivingVelocity.x, Rigidbody.velocity.y, drivingVelocity.z); //x and z velocity are very important for where the crash should go
            Rigidbody.freezeRotation = true;
            transform.position = positionJumpOffSet + drivingPosition; //hard sync to the position we were at the last frame


        }
        else if(OnlineMultiplayerController.onlineModeOn)
        {
            //the rigidbody is "behind" by quite a bit - simulate timesteps to catch up to its actual position
            Vector3 correctionVec = new Vector3(0, 0, MultiplayerManager.ClientCrashSimulationSetupWait);

            int crashDelayAsInt = (int)(MultiplayerManager.ClientCrashSimulationSetupWait/Time.fixedDeltaTime);

            for(int i = 0; i < crashDelayAsInt; i++)
            { //simulate the small delay
                correctionVec += Rigidbody.velocity * Time.fixedDeltaTime;
            }

            Vector3 newPos = bikeTransform.TransformPoint(correctionVec);
            Rigidbody.position = new Vector3(newPos.x, Rigidbody.position.y, newPos.z);
        }



        MomentWhenKnockedOffBike = Time.time;
        AssociatedActor.IsKnockedOffBike = true;
        KnockedOffBikeBecauseCrashed = true;
        moveVehicleIfAIIsStuckScript.enabled = false; //no longer trying to persuade the AI to go if they are crashed

        locationWhenKnockedOffBike = bikeTransform.position;

        if (AssociatedActor.IsPlayer)
        {
            wheelColliderFront.enabled = false; //disable wheel collider so we are not fighting the wheel collider motor against each other
            rayCastFront.enabled = false; //and disable the raycasts, we will be in the air for a while, so no point in bothering with it
            wheelColliderRear.enabled = false; //disable wheel collider so we are not fighting the wheel collider motor against each other
            rayCastRear.enabled = false; //and disable the raycasts, we will be in the air for a while, so no point in bothering with it
            yield return new WaitForSeconds(0.4f);

            CrashFlashPopup.SetActive(true);

            yield return new WaitForSeconds(KnockbackPlayerDownAndRestandPlayerDelay + KnockbackPlayerDownAndRestandPlayerWaitTime); //wait some more seconds, lying on the floor


            float respawnTotalDuration = MultiplayerManager.PlayerFallTransitionTime + RespawnTransitionPreLoad;
            float counter = 0;

            while (counter < respawnTotalDuration)
            { //dampen the momentum of the players body/bike
                Rigidbody.velocity = Vector3.Lerp(Rigidbody.velocity, Vector3.zero, CrashedRespawnSpeedLerp);
                Rigidbody.angularVelocity = Vector3.Lerp(Rigidbody.angularVelocity, Vector3.zero, CrashedRespawnAngularLerp);
                counter += Time.fixedDeltaTime;

                //try and prevent the players from flying up into infinity
                if (transform.position.y > MaxVerticalReachBeforeRecovery) //above a certain threshold, do the recovery lerp
                { //we only want to lerp down to a certain maximum distance before we end up respawning close to the ground

                    float distanceSoFar = Time.fixedDeltaTime * StandardPlayerLowerUpForce;

                    if (distanceSoFar < transform.position.y - MaxVerticalReachBeforeRecovery)
                        transform.position = transform.position - transform.up * StandardPlayerLowerUpForce * Time.fixedDeltaTime; //always apply the recovery
                    else
                        transform.position = new Vector3(transform.position.x, MaxVerticalReachBeforeRecovery, transform.position.z); //snap to the threshold

                }
                else if(!AssociatedActor.CurrentDeathState.deathEnded)
                { //don't dampen velocity after the player's health has zeroed out
                    Rigidbody.velocity = Vector3.Lerp(Rigidbody.velocity, Vector3.zero, CrashedRespawnSpeedLerp);
                    Rigidbody.angularVelocity = Vector3.Lerp(Rigidbody.angularVelocity, Vector3.zero, CrashedRespawnAngularLerp);
                }
                else
                { //players need to just go into a pancaked position with no velocity otherwise
                    Rigidbody.velocity = Vector3.zero;
                    Rigidbody.angularVelocity = Vector3.zero;
                }
                yield return new WaitForFixedUpdate();
            }

            TimeWhenRespawningBike = Time.time;

            if (OnlineMultiplayerController.onlineModeOn && !AssociatedActor.IsOnlineAI)
            { //online - fade out on our client
                AssociatedActor.AssociatedPlayer.rrCamera.FadeOutFadeInSoTransform(MultiplayerManager.PlayerFallTransitionTime * 2, () => FallOffBikeAndReSprintCallback());
            }
            else
            { //standard single player
                AssociatedActor.AssociatedPlayer.rrCamera.FadeOutFadeInSoTransform(MultiplayerManager.PlayerFallTransitionTime, () => FallOffBikeAndReSprintCallback()); //use MultiplayerManager's respawn transition time
            }
        }
        else
        {//AI code
            StartCoroutine(WaitAndAttemptRespawn());
        }
    }

    public void FallOffBikeFromCollisionWithCar()
    {
        if (!IsKnockedOffBike && !IsPlayerControlledActorAndMissionOver())
        {
            ((AssociatedActor.HealthTracker as ActorHealthTracker)).RemoveBikeCrashedHP();
            ShakeCameraOfActorWhoIsGrabbingUsIfInAGrab();
            UnifiedCrashMethod(false);
            locationWhenKnockedOffBike = bikeTransform.position;
            crashedBikePhysicsModel.AddForce(bikeTransformUp * 10f * (ForwardSpeed / 80f), ForceMode.VelocityChange); //pop the bike up, scaled by our speed
            crashedBikePhysicsModel.AddForceAtPosition(transform.right * 2f, tipBikeOverForceApplyPoint.position, ForceMode.VelocityChange); //tip the bike over
            AssociatedActor.UnchangingElements.myGeneralCombatScript.CancelCurrentCombatAction();
            RagdollController LocalRagdoll = AssociatedActor.GetRagdoll(true);
            LocalRagdoll.ToggleRagdoll(true, 0);
            LocalRagdoll.AnimateRagdollUntilSettled(RagdollController.SpinDirection.None);
            StartCoroutine(WaitAndAttemptRespawn());
        }
    }

    public IEnumerator FallOffBikeFromBeatDown()
    {
        CrashFlashPopup.SetActive(true);


        yield return new WaitForSeconds(0.4f); //wait some more seconds, lying on the floor

        KnockedOffBikeBecauseCrashed = true;
        MomentWhenKnockedOffBike = Time.time;
        AssociatedActor.IsKnockedOffBike = true;

        if (AssociatedActor.IsPlayer)
            AssociatedActor.AssociatedPlayer.rrCamera.FadeOutFadeInSoTransform(5, () => FallOffBikeAndReSprintCallback());
        else//AI code
        {
            StartCoroutine(WaitAndAttemptRespawn());
        }

        
    }

    public IEnumerator FallOffBikeFromThanos()
    {
        CrashFlashPopup.SetActive(true);


        yield return new WaitForSeconds(ThanosTransitionTime * 0.2f); //wait some more seconds, lying on the floor

        KnockedOffBikeBecauseCrashed = true;
        MomentWhenKnockedOffBike = Time.time;
        AssociatedActor.IsKnockedOffBike = true;

        if (AssociatedActor.IsPlayer)
            AssociatedActor.AssociatedPlayer.rrCamera.FadeOutFadeInSoTransform(ThanosTransitionTime, () => FallOffBikeAndReSprintCallback());
        else//AI code
        {
            StartCoroutine(WaitAndAttemptRespawn());
        }


    }

    public IEnumerator KillPlayerFromThanos()
    {
        CrashFlashPopup.SetActive(true);
        KnockedOffBikeBecauseCrashed = true;
        MomentWhenKnockedOffBike = Time.time;
        AssociatedActor.IsKnockedOffBike = true;

        if (AssociatedActor.IsPlayer)
        {
            yield return new WaitForSeconds(ThanosTransitionTime + ThanosTransitionWaitTime * 0.25f); //wait some more seconds, lying on the floor
            AssociatedActor.changeCapabilityState(RRActor.CapabilityState.STUNNED_CANT_ATTACK_NOR_DEFLECT_NOR_DRIVE, ThanosTransitionWaitTime * 0.75f); //Prevent Thanos from pushing the player around
            AssociatedActor.AssociatedPlayer.rrCamera.FadeOutFadeInSoTransform(ThanosTransitionWaitTime * 0.75f, () => AssociatedActor.HealthTracker.gos_I_WasKilledByArmored(null));

            if (AssociatedActor.IsPlayer)
                AssociatedActor.SetIsGasButtonPressed(false, false, false, true);
        }
        else//AI code
        {
            AssociatedActor.HealthTracker.gos_I_WasKilledByArmored(null);

        }

    }

    public IEnumerator FallOffBikeFromGettingDeflected(Vector3 positionOfOurAttacker, float killShotForce)
    {
        if (!IsKnockedOffBike && !IsPlayerControlledActorAndMissionOver())
        {
            UnifiedCrashMethod(false);
            RagdollController LocalRagdoll = AssociatedActor.GetRagdoll(true);
            LocalRagdoll.ToggleRagdoll(true, Time.fixedDeltaTime);
            yield return new WaitForFixedUpdate(); //give the ragdoll a chance to draw in the right place

            LocalRagdoll.AnimateRagdollUntilSettled(RagdollController.SpinDirection.None);



            LocalRagdoll.ApplyGettingShotForceToBody(positionOfOurAttacker, killShotForce);

            Vector3 directionFromExplosionCenter = (LocalRagdoll.ragdollRootBone.transform.position - positionOfOurAttacker).normalized;
            crashedBikePhysicsModel.AddForce(directionFromExplosionCenter * killShotForce, ForceMode.VelocityChange);
            crashedBikePhysicsModel.AddTorque(directionFromExplosionCenter * 7, ForceMode.VelocityChange);

            locationWhenKnockedOffBike = bikeTransform.position;
            StartCoroutine(WaitAndAttemptRespawn());
        }

    }

    public IEnumerator FallOffBikeFromGettingShot(Vector3 positionOfOurAttacker, float killShotForce)
    {
        if (!IsKnockedOffBike && !IsPlayerControlledActorAndMissionOver())
        {
            UnifiedCrashMethod(false);
            RagdollController LocalRagdoll = AssociatedActor.GetRagdoll(true);
            LocalRagdoll.ToggleRagdoll(true, Time.fixedDeltaTime);
            yield return new WaitForFixedUpdate(); //give the ragdoll a chance to draw in the right place

            LocalRagdoll.AnimateRagdollUntilSettled(RagdollController.SpinDirection.None);


            LocalRagdoll.ApplyGettingShotForceToBody(positionOfOurAttacker, killShotForce);
            StartCoroutine(ApplyBikeFallDownWhenActorShotForce());

            locationWhenKnockedOffBike = bikeTransform.position;
            StartCoroutine(WaitAndAttemptRespawn());
        }
    }

    public void FallOffBikeFromGettingGrapplingHooked()
    {
        if (!IsKnockedOffBike && !IsPlayerControlledActorAndMissionOver())
        {
            UnifiedCrashMethod(false);
            RagdollController LocalRagdoll = AssociatedActor.GetRagdoll(true);
            LocalRagdoll.ToggleRagdoll(true, 0);

            LocalRagdoll.AnimateUntilToldToStop(RagdollController.SpinDirection.None);


            locationWhenKnockedOffBike = bikeTransform.position;

            StartCoroutine(ApplyBikeFallDownWhenActorShotForce());
            StartCoroutine(WaitAndAttemptRespawn());
        }
    }

    public IEnumerator FallOffBikeFromDeathZone()
    {
        CrashFlashPopup.SetActive(true);


        crashedBikePhysicsModel.AddForceAtPosition(-bikeTransform.up * 1.2f, shotOffBikeForceApplyPoint.position, ForceMode.VelocityChange); //shove the body in the opposite direction (backwards) of travel
        yield return new WaitForSeconds(0.4f); //wait some more seconds, lying on the floor

        locationWhenKnockedOffBike = bikeTransform.position;
        KnockedOffBikeBecauseCrashed = true;
        MomentWhenKnockedOffBike = Time.time;
        AssociatedActor.IsKnockedOffBike = true;

        if (AssociatedActor.IsPlayer)
            AssociatedActor.AssociatedPlayer.rrCamera.FadeOutFadeInSoTransform(5, () => FallOffBikeAndReSprintCallback());
        else//AI code
        {
            StartCoroutine(WaitAndAttemptRespawn());
        }

    }

    public void FallOffBikeFromDeathZone_OnlineClient()
    {
        if (IsKnockedOffBike)
        {
            return;
        }

        if (OffScreenAndCrashedByPlayer())
        {
            RRUtility.ChooseRandomAudioSource(audioCrashed).RRPlay(true); //play one of our possible crash sounds
        }

        UnifiedCrashMethod(false);
        crashedBikePhysicsModel.AddForceAtPosition(-transform.up * 1.2f, shotOffBikeForceApplyPoint.position, ForceMode.VelocityChange); //shove the body in the opposite direction (backwards) of travel

        locationWhenKnockedOffBike = bikeTransform.position;
        RagdollController LocalRagdoll = AssociatedActor.GetRagdoll(true);
        LocalRagdoll.ToggleRagdoll(true, 0);
        LocalRagdoll.AnimateRagdollUntilSettled(RagdollController.SpinDirection.Forward);

    }

    public IEnumerator FallOffBikeFromExplosion(Vector3 explosionCenterPoint)
    {
        if (!IsKnockedOffBike && !IsPlayerControlledActorAndMissionOver())
        {
            UnifiedCrashMethod(false);
            crashedBikePhysicsModel.AddForce(Vector3.up * HitByExplosionUpwardForce, ForceMode.VelocityChange);
            Vector3 directionFromExplosionCenter = (crashedBikePhysicsModel.position - explosionCenterPoint).normalized;
            crashedBikePhysicsModel.AddForce(directionFromExplosionCenter * 24f * 0.5f, ForceMode.VelocityChange);
            crashedBikePhysicsModel.AddTorque(bikeTransformRight * UnityEngine.Random.Range(2f, HitByExplosionSpinTorque), ForceMode.VelocityChange);


            ActorController.SetRumble(0.2f, 1f); //rumble when hit by explosion

            locationWhenKnockedOffBike = bikeTransform.position;



            yield return new WaitForFixedUpdate();
            yield return new WaitForFixedUpdate();

            RagdollController LocalRagdoll = AssociatedActor.GetRagdoll(true);
            LocalRagdoll.ToggleRagdoll(true, Time.fixedDeltaTime);
            LocalRagdoll.AnimateRagdollUntilSettled(RagdollController.SpinDirection.Forward);

            if (AssociatedActor.HealthTracker.isAlive)
                StartCoroutine(WaitAndAttemptRespawn());
        }
    }

    public IEnumerator FallOffBikeFromHeadSlam()
    {
        //NOTE: This is used by boss 3 (head slam).

        //---Softcopy of headcrash---//
        if (!IsKnockedOffBike && !IsPlayerControlledActorAndMissionOver())
        {
            crashedBikePhysicsModel.drag = RagdollController.NaturalCrashBikeLinearDamp * 1.5f;
            crashedBikePhysicsModel.angularDrag = RagdollController.NaturalCrashBikeAngularDamp * 1.5f;

            UnifiedCrashMethod(false);
            crashedBikePhysicsModel.AddForce(Vector3.up * -40f, ForceMode.Impulse);
            crashedBikePhysicsModel.AddTorque(bikeTransformRight * UnityEngine.Random.Range(-100, 100), ForceMode.Acceleration);

            ActorController.SetRumble(0.2f, 1f); //rumble when slammed

            locationWhenKnockedOffBike = bikeTransform.position;



            yield return new WaitForFixedUpdate();
            yield return new WaitForFixedUpdate();

            RagdollController LocalRagdoll = AssociatedActor.GetRagdoll(true);
            LocalRagdoll.ToggleRagdoll(true, Time.fixedDeltaTime);
            LocalRagdoll.AnimateRagdollUntilSettled(RagdollController.SpinDirection.Forward);

            if (AssociatedActor.HealthTracker.isAlive)
                StartCoroutine(WaitAndAttemptRespawn());
        }


    }
}
