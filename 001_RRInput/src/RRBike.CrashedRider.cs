using UnityEngine;
using BradaNo.Tools;
using System.Collections;
using System.Collections.Generic;
using System;
using XInputDotNetPure;


public partial class RRBike : MonoBehaviour
{
	#region Public Member Vars

	public enum BikePhysicsMode
	{
		NORMAL,
		CRASHED,
		RIDER_FALL_OFF_FROM_MELEE,
		RIDER_FALL_OFF_FROM_SHOT,
	}

	public enum WheelStates
	{
		IN_AIR,
		ON_DONT_TILT_CONFORM_SURFACE,
		ON_SMOOTH_ROAD_SURFACE,
		ON_BUMPY_TERRAIN_SURFACE,
        DISABLED

	}
	#endregion
    

    #region Helper Functions

    IEnumerator SetRiderInBackseatOfCrashedBikeWithForce(RagdollController bikeRider, float killShotForce)
    {
        if (IsKnockedOffBike || IsPlayerControlledActorAndMissionOver())
            yield break;


        //Make the JJC's bike pop up into the air a little.
        UnifiedCrashMethod();

        //Turn on the rider's ragdoll, and set BikeRider to that.
        bikeRider = AssociatedActor.GetRagdoll(true);
        bikeRider.ToggleRagdoll(true, Time.fixedDeltaTime);

        yield return new WaitForFixedUpdate();

        bikeRider.AnimateRagdollUntilSettled(RagdollController.SpinDirection.None);
        bikeRider.ApplyGettingShotForceToBody(positionOfOurAttacker, killShotForce);

        Vector3 normal = (bikeRider.ragdollRootBone.transform.position - positionOfOurAttacker).normalized;

        crashedBikePhysicsModel.AddForce(normal * killShotForce, ForceMode.VelocityChange);
        crashedBikePhysicsModel.AddTorque(normal * 7, ForceMode.VelocityChange);


        //So we're when we call WaitAndTryToRespawn().
        locationWhenKnockedOffBike = bikeTransform.position;

        //Respawn us onto the main road in 4 seconds if we haven't tried to respawn by that point.
        StartCoroutine(WaitAndAttemptRespawn());
    }

    /// <summary>
    /// NOTE!!  Don't use this method to account for onscreen crashes. i.e. it spawns a guy when he crashes (that is not 
    /// beyond the offscreen threshold.)
    /// </summary>
    IEnumerator SetRiderInBackseatOfCrashedBikeWithoutForce(RagdollController bikeRider, float killShotForce)
    {
        if (IsKnockedOffBike || IsPlayerControlledActorAndMissionOver())
            yield break;

        //Make the JJC's bike pop up into the air a little.
        UnifiedCrashMethod();

        //Turn on the rider's ragdoll, and set BikeRider to that.
        bikeRider = AssociatedActor.GetRagdoll(true);
        bikeRider.ToggleRagdoll(true, Time.fixedDeltaTime);

        yield return new WaitForFixedUpdate();

        bikeRider.AnimateRagdollUntilSettled(RagdollController.SpinDirection.None);
        bikeRider.ApplyGettingShotForceToBody(positionOfOurAttacker, killShotForce);

        StartCoroutine(ApplyBikeFallDownWhenActorShotForce());

        //So we're when we call WaitAndTryToRespawn().
        locationWhenKnockedOffBike = bikeTransform.position;

        //Respawn us onto the main road in 4 seconds if we haven't tried to respawn by that point.
        StartCoroutine(WaitAndAttemptRespawn());
    }

    IEnumerator SetRiderInBackseatOfCrashedBikeWithoutForceBikeJumping(RagdollController bikeRider, float killShotForce)
    {
        if (IsKnockedOffBike || IsPlayerControlledActorAndMissionOver())
            yield break;


		//If this is a player, and we're in online mode, we must tell the server "I HIT A DEATH ZONE!", because we can't actually respawn on the server.
		if (OnlineMultiplayerController.onlineModeOn)
		{
			if (OffScreenAndCrashedByPlayer())
				RRUtility.ChooseRandomAudioSource(audioCrashed).RRPlay(true);

			AssociatedActor.myMultiplayerActorControllerScript.CallCmdTellServerIHitADeathZone();
		}

		//If we're single player, we need to use the "fade to black until respawn" method of completing the respawn.
		else if (AssociatedActor.IsPlayer && Manager<RRSceneManager>.Instance.fadeToBlackOnDeathZoneCrash)
		{
			AssociatedActor.AssociatedPlayer.rrHUD.ToggleFadeToBlackOnCrash(true);
		}

		//We're an AI who is crashing.
		else
		{
			if (OffScreenAndCrashedByPlayer())
				RRUtility.ChooseRandomAudioSource(audioCrashed).RRPlay(true);
		}

        //Make the JJC's bike pop up into the air a little.
        UnifiedCrashMethod();

		crashedBikePhysicsModel.AddForceAtPosition(-this.transform.up * 1.2f, shotOffBikeForceApplyPoint.position, ForceMode.VelocityChange);


        //So we're when we call WaitAndTryToRespawn().
        locationWhenKnockedOffBike = bikeTransform.position;

        yield return new WaitForFixedUpdate();

        //Turn on the rider's ragdoll, and set BikeRider to that.
        bikeRider = AssociatedActor.GetRagdoll(true);
        bikeRider.ToggleRagdoll(true, 0);

        bikeRider.AnimateRagdollUntilSettled(RagdollController.SpinDirection.None);

		StartCoroutine(WaitAndAttemptRespawn());
	}


    
    private IEnumerator MaintainVelocityAfterGrab()
    {
        float timer = 0;

        Vector3 savedActorVelocity = Rigidbody.velocity;

        while (timer < 0.2f && AssociatedActor.currentCapabilityState == RRActor.CapabilityState.NORMAL)
        {
            yield return new WaitForFixedUpdate();

            timer += Time.fixedDeltaTime;
            Rigidbody.velocity = savedActorVelocity;
        }


    }

    IEnumerator SetRiderInBackseatOfCrashedBikeWithExplosionForce(RagdollController bikeRider, float killShotForce, Vector3 explosionCenterPoint)
    {
        if (IsKnockedOffBike || IsPlayerControlledActorAndMissionOver())
            yield break;


        //Make the JJC's bike pop up into the air a little.
        UnifiedCrashMethod();


        crashedBikePhysicsModel.AddForce(Vector3.up * HitByExplosionUpwardForce, ForceMode.VelocityChange);

        Vector3 normal = (explosionCenterPoint - crashedBikePhysicsModel.position).normalized;

        crashedBikePhysicsModel.AddForce(normal * 24f * 0.5f, ForceMode.VelocityChange);
        crashedBikePhysicsModel.AddTorque(bikeTransformRight * UnityEngine.Random.Range(2, HitByExplosionSpinTorque), ForceMode.VelocityChange);

        //Add some juice when the bike flips out.
        ActorController.SetRumble(0.2f, 1f);

        //So we're when we call WaitAndTryToRespawn().
        locationWhenKnockedOffBike = bikeTransform.position;

        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();
        
        //Turn on the rider's ragdoll, and set BikeRider to that.
        bikeRider = AssociatedActor.GetRagdoll(true);
        bikeRider.ToggleRagdoll(true, Time.fixedDeltaTime);

        bikeRider.AnimateRagdollUntilSettled(RagdollController.SpinDirection.Forward);

        //Respawn us onto the main road in 4 seconds if we haven't tried to respawn by that point.
        if(AssociatedActor.HealthTracker.isAlive )
        StartCoroutine(WaitAndAttemptRespawn());    
    }

    //Kind of like SetRiderInBackseatOfCrashedBike, but we don't give this one a shot force.
    IEnumerator SetRiderInBackseatOfCrashedBikeAfterRiderFallOff(RagdollController bikeRider)
    {
        if (IsKnockedOffBike || IsPlayerControlledActorAndMissionOver())
            yield break;

        //Make the JJC's bike pop up into the air a little.
        UnifiedCrashMethod();

        locationWhenKnockedOffBike = bikeTransform.position;

        yield return new WaitForFixedUpdate();

        crashedBikePhysicsModel.AddForceAtPosition(this.transform.up * 3.9f, beatDownForceApplyPoint.position, ForceMode.VelocityChange);

        //Turn on the rider's ragdoll, and set BikeRider to that.
        bikeRider = AssociatedActor.GetRagdoll(true);
        bikeRider.ToggleRagdoll(true, 0);

        bikeRider.AnimateRagdollUntilSettled(RagdollController.SpinDirection.Forward);

        //Respawn us onto the main road in 4 seconds if we haven't tried to respawn by that point.
        StartCoroutine(WaitAndAttemptRespawn());
    }

    IEnumerator SetRiderInBackseatOfCrashedBikeAfterFightRiderFallOff(RagdollController bikeRider)
    {
        if (IsKnockedOffBike || IsPlayerControlledActorAndMissionOver())
            yield break;

        (AssociatedActor.HealthTracker as ActorHealthTracker).RemoveBikeCrashedHP();

        //Add shake if they are grabbing our bike.
        ShakeCameraOfActorWhoIsGrabbingUsIfInAGrab();


        //Make the JJC's bike pop up into the air a little.
        UnifiedCrashMethod();

        //So we're when we call WaitAndTryToRespawn().
        locationWhenKnockedOffBike = bikeTransform.position;

        crashedBikePhysicsModel.AddForceAtPosition(this.transform.up * 5f, beatDownForceApplyPoint.position, ForceMode.VelocityChange);
        crashedBikePhysicsModel.AddForceAtPosition(this.transform.forward * 1f, beatDownForceApplyPoint.position, ForceMode.VelocityChange);

        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();

        //Turn on the rider's ragdoll, and set BikeRider to that.
        bikeRider = AssociatedActor.GetRagdoll(true);
        bikeRider.ToggleRagdoll(true, 0);

        bikeRider.AnimateRagdollUntilSettled(RagdollController.SpinDirection.Forward);

        //Respawn us onto the main road in 4 seconds if we haven't tried to respawn by that point.
        StartCoroutine(WaitAndAttemptRespawn());
    }

    IEnumerator SetRiderInBackseatOfCrashedBikeAfterGrabRiderFallOff(RagdollController bikeRider)
    {
        if (IsKnockedOffBike || IsPlayerControlledActorAndMissionOver())
            yield break;

        (AssociatedActor.HealthTracker as ActorHealthTracker).RemoveBikeCrashedHP();

        //Add shake if they are grabbing our bike.
        ShakeCameraOfActorWhoIsGrabbingUsIfInAGrab();

        UnifiedCrashMethod();

        locationWhenKnockedOffBike = bikeTransform.position;

        crashedBikePhysicsModel.AddForceAtPosition(this.transform.up * 5f, beatDownForceApplyPoint.position, ForceMode.VelocityChange);
        crashedBikePhysicsModel.AddForceAtPosition(this.transform.forward * 1f, beatDownForceApplyPoint.position, ForceMode.VelocityChange);

        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();

        //Turn on the rider's ragdoll, and set BikeRider to that.
        bikeRider = AssociatedActor.GetRagdoll(true);
        bikeRider.ToggleRagdoll(true, 0);

        bikeRider.AnimateRagdollUntilSettled(RagdollController.SpinDirection.Forward);

        StartCoroutine(WaitAndAttemptRespawn());
    }


    #endregion




    private IEnumerator MaintainRelativePositionWhileGrabbed()
    {
        while (AssociatedActor.currentCapabilityState == RRActor.CapabilityState.GRABBED_BY_OTHER_RIDER)
        {
            bikeTransform.localPosition = goalLocalPositionWhenGrabbed;
            bikeTransform.localRotation = Quaternion.identity;

            yield return new WaitForFixedUpdate();

        }

    }

}
