using UnityEngine;
using System.Collections.Generic;
using System;
using Random = UnityEngine.Random;
using BradaNo.Tools;
using System.Linq;

public partial class RRBike : MonoBehaviour
{
	/// <summary>
	/// Copies the motor audio tuning from rrBikeAttributes into this bike's fields and starts the
	/// motor source at zero volume. A missing motor source is only logged. The brake source's
	/// volume at this moment is kept as initBrakeAudioVolume, so later code has a reference level.
	/// </summary>
	void SetupMainAudioSources()
	{
		audioMotor = rrBikeAttributes.BikeMotorSource;

		rpmForMaxMotorAudioPower = rrBikeAttributes.RpmForMaxMotorAudioPower;
		minMotorAudioPitch = rrBikeAttributes.MinMotorAudioPitch;
		maxMotorAudioPitch = rrBikeAttributes.MaxMotorAudioPitch;
		minMotorAudioVolume = rrBikeAttributes.MinMotorAudioVolume;
		maxMotorAudioVolume = rrBikeAttributes.MaxMotorAudioVolume;

		if (audioMotor != null)
		{
			audioMotor.volume = 0;
		}
		else
		{
			PDLogger.LogWarning(this, "Our motorcycle doesn't have a motorsource listed in its BikeAttributesScript!");
		}

		if(audioBrake != null)
		{
			initBrakeAudioVolume = audioBrake.volume;
		}
	}

    /// <summary>
    /// SetParent keeps the world position by default, which changes localPosition; putting the
    /// saved local offset back gives the source the same offset from the first player's bike that
    /// it had from its own bike.
    /// </summary>
    void Splitscreen_AttachPlayerAudioSourceToFirstPlayerBike(AudioSource audioSourceToAttach, Transform firstPlayerBikeTransform)
    {
        // remember the old values
        var cTransform = audioSourceToAttach.transform;
        Vector3 localPositionOldValue = cTransform.localPosition;

        // attach the other bike's audio source to the first bike's transform
        cTransform.SetParent(firstPlayerBikeTransform);

        // set the position back to what it was
        cTransform.localPosition = localPositionOldValue;
    }

    /// <summary>
    /// Passing null clears OffRoadParticleSystem and returns, leaving the previous modulator and
    /// terrain audio fields as they were. A missing MultiParticleSystemsModulator is logged and
    /// RRUtility.ErrorPause is called, but the method goes on. The terrain audio's starting volume
    /// becomes initDrivingOffRoadVolume, the ceiling that AdjustDrivingOnTerrainEffects scales by
    /// speed.
    /// </summary>
    public void SetOffRoadParticleSystem(ParticleSystem offRoadParticles)
    {
        OffRoadParticleSystem = offRoadParticles;

        if (OffRoadParticleSystem == null) { return; }

        OffRoadParticleModulator = OffRoadParticleSystem.GetComponent<MultiParticleSystemsModulator>(); ;
        if (OffRoadParticleModulator == null)
        {
            PDLogger.LogWarning(offRoadParticles, "Off road particle system does not have the proper MultiParticleSystemsModulator script.");
            RRUtility.ErrorPause();
        }

        // turn off the particle system after the initial transforms
        OffRoadParticleSystem.Stop(); ;

        // assign the audosource for these particles
        audioDrivingOnTerrain = OffRoadParticleSystem.GetComponent<AudioSource>();
        if (audioDrivingOnTerrain != null)
        {
            initDrivingOffRoadVolume = audioDrivingOnTerrain.volume;
            audioDrivingOnTerrain.Stop();
        }
    }


    // This is used in being able to tell when we are near the player, so our following code doesn't affect the frame rate when we are far away.
    public void GetNearestPlayer()
    {
        // Starting from float.MaxValue makes the first other player checked the nearest so far. If
        // this bike is the only player, nearestPlayerBikeScript stays null,
        // isWithin200UnitsOfPlayerOrAlly ends false and isInFrontOfPlayer keeps its old value.
        nearestPlayerOrAllySqrDistance = float.MaxValue;
        nearestPlayerBikeScript = null;
        var players = RRGameMode.Current.Players;
        for (int i = 0; i < players.Count; i++)
        {
            Transform otherBikeTransform = players[i].actor.VehicleTransform;

            //  If we are the current bike, just move to the next.
            if (otherBikeTransform == this.bikeTransform) { continue; }

            //  Determine the distance between the this bike and the one of the players.
            float sqrDistanceToOtherBike = (otherBikeTransform.position - this.bikePosition).sqrMagnitude;

            //  If the distance is less than nearestPlayerOrAllySqrDistance, then save that distance and that player's RRBike as the bikeScript of the player that is nearest.
            if (nearestPlayerOrAllySqrDistance > sqrDistanceToOtherBike)
            {
                nearestPlayerOrAllySqrDistance = sqrDistanceToOtherBike;
				nearestPlayerBikeScript = players[i].actor.Bike; //this should be co-ops
            }
        }

        isWithin200UnitsOfPlayerOrAlly = false;

        if (nearestPlayerBikeScript != null)
        {
            // The dot product projects the offset from this bike to the nearest player onto that
            // player's facing direction. Example: a player at (0,0,10) facing +z with this bike at
            // the origin gives 10, which is positive, so this bike is behind and isInFrontOfPlayer
            // becomes false. A result of exactly 0 leaves the flag unchanged.
            float differenceInFront = Vector3.Dot(nearestPlayerBikeScript.bikePosition - this.bikePosition, nearestPlayerBikeScript.bikeTransformForward);
            if (differenceInFront > 0) { isInFrontOfPlayer = false; }
            else if (differenceInFront < 0) { isInFrontOfPlayer = true; }
            //else it's neither in front or behind, which is possible but extremely unlikely. Unless this is the player bike we are talking about...

            //if 200 units or closer
            if (nearestPlayerOrAllySqrDistance < (200 * 200))
            {
                // Comparing squared values avoids a square root: a bike 150 units away gives
                // 22500, below 40000, so it counts, while one at exactly 200 units gives 40000 and
                // does not.
                isWithin200UnitsOfPlayerOrAlly = true;
            }
        }
    }

    /// <summary>
    /// Same search as GetNearestPlayer, but over the online controller's list of bike transforms.
    /// Null entries are skipped, and the RRBike is fetched from the transform with GetComponent
    /// instead of from a player actor.
    /// </summary>
    public void GetNearestMultiplayerPlayer()
    {
        nearestPlayerOrAllySqrDistance = float.MaxValue;
        nearestPlayerBikeScript = null;
        for(int i = 0; i < OnlineMultiplayerController.Instance.multiplayerBikeTransforms.Count; i++)
        {
            Transform otherBikeTransform = OnlineMultiplayerController.Instance.multiplayerBikeTransforms[i];
            
            //  If we are the current bike, just move to the next.
            if (otherBikeTransform == this.bikeTransform || otherBikeTransform == null) { continue; }

            //  Determine the distance between the this bike and the one of the players.
            float sqrDistanceToOtherBike = (otherBikeTransform.position - bikePosition).sqrMagnitude;

            //  If the distance is less than nearestPlayerOrAllySqrDistance, then save that distance and that player's RRBike as the bikeScript of the player that is nearest.
            if (nearestPlayerOrAllySqrDistance > sqrDistanceToOtherBike)
            {
                nearestPlayerOrAllySqrDistance = sqrDistanceToOtherBike;
                nearestPlayerBikeScript = otherBikeTransform.GetComponent<RRBike>();
            }
        }

        isWithin200UnitsOfPlayerOrAlly = false;

        if (nearestPlayerBikeScript != null)
        {
            float differenceInFront = Vector3.Dot(nearestPlayerBikeScript.bikePosition - this.bikePosition, nearestPlayerBikeScript.bikeTransformForward);
            if (differenceInFront > 0) { isInFrontOfPlayer = false; }
            else if (differenceInFront < 0) { isInFrontOfPlayer = true; }
            //else it's neither in front or behind, which is possible but extremely unlikely. Unless this is the player bike we are talking about...

            //if 200 units or closer
            if (nearestPlayerOrAllySqrDistance < (200 * 200))
            {
                isWithin200UnitsOfPlayerOrAlly = true;
            }
        }
    }

    /// <summary>
    /// Only the camera of the actor on this computer is tested, so the result reflects this
    /// machine's view alone. Before the local player is set up the method returns without touching
    /// wasInViewOfCamera or isInViewOfCamera.
    /// </summary>
    void CheckIfInViewOfCameraOnline()
    {
        // Current Status
        if (!OnlineMultiplayerController.Instance.localPlayerHasBeenSetUp) { return; }

        // I. Get last status
        wasInViewOfCamera = isInViewOfCamera;
        isInViewOfCamera = false;
        Vector3 bikeToLookAt;
        // Once the rider is knocked off, the crashed physics model's position is tested instead of
        // the bike transform, so visibility follows the crashed model.
        if (!IsKnockedOffBike)
        {
            bikeToLookAt = bikeTransform.position;
        }
        else
        {
            bikeToLookAt = crashedBikePhysicsModel.transform.position;
        }

        RRActor localActorThisComputer = OnlineMultiplayerController.Instance.localActorOnThisComputer;
        UnityEngine.Camera localCamera = localActorThisComputer.AssociatedPlayer.rrCamera.Camera;
        Vector3 viewportPoint = localCamera.WorldToViewportPoint(bikeToLookAt);
        // WorldToViewportPoint gives x and y as fractions of the screen, 0 to 1 across the visible
        // area, and z as depth in world units in front of the camera. The test allows a tenth of a
        // screen beyond the sides and top, down to one full screen height below the bottom, and
        // depths from 5 behind to 250 in front. A bike at viewport (0.5, -0.8, 100) still counts
        // as visible.
        if (viewportPoint.x < 1.1f && viewportPoint.x > -0.1f && viewportPoint.y < 1.1f && viewportPoint.y > -1f && viewportPoint.z < 250 && viewportPoint.z > -5)
        {
            isInViewOfCamera = true;
        }
    }

    // MADE THIS ROUGH - ONLY CHECKS IF INSIDE CAMERA FRUSTUM, NOT IF CAMERA ACTUALLY HAS LINE OF SIGHT TO THE BIKE
    //  I think the above can be fixed by having a raytrace done by the camera to the player, or possibly by checking which race is viewer before anything.
    void CheckIfInViewOfCamera()
    {
        // Don't bother - allow all bikes to have processing
        if (OnlineMultiplayerController.onlineModeOn) { return; }

        // I. Get last status
        wasInViewOfCamera = isInViewOfCamera;
        // In online mode this method has already returned, leaving both flags at their last
        // values; CheckIfInViewOfCameraOnline updates them instead.
        isInViewOfCamera = false;
        Vector3 bikeToLookAt;
        if (!IsKnockedOffBike)
        {
            bikeToLookAt = bikeTransform.position;
        }
        else
        {
            bikeToLookAt = crashedBikePhysicsModel.transform.position;
        }


        // Every player's camera is tested, so in split screen the bike counts as visible if any
        // one camera frames it; the loop stops at the first match.
        var players = RRGameMode.Current.Players;
        for (int i = 0; i < players.Count; i++)
        {
            var playerCamera = players[i].rrCamera.Camera;

            // http://forum.unity3d.com/threads/find-if-point-is-inside-camera-frustum.43432/
            Vector3 viewportPoint = playerCamera.WorldToViewportPoint(bikeToLookAt);
            if (viewportPoint.x < 1.1f && viewportPoint.x > -0.1f && viewportPoint.y < 1.1f && viewportPoint.y > -1f && viewportPoint.z < 250 && viewportPoint.z > -5)
            {
                isInViewOfCamera = true;
                break;
            }
        }
    }

    /// <summary>
    /// Debug visuals for offline play only, each gated by its own RRDebug flag. One places the AI
    /// state text mesh above and beside the AI controller, aligned with the bike. The other draws a
    /// red debug line from this bike to the bike its AI is magneting.
    /// </summary>
    void DrawAIDEBUGindicators()
    {
        // Don't bother - allow all bikes to have processing
        if (OnlineMultiplayerController.onlineModeOn) { return; }

        if (RRDebug.ShowAIStates && AIBikeController.textMeshToShowAIState != null)
        {
            AIBikeController.textMeshToShowAIState.transform.position = AIBikeController.transform.TransformPoint(AIBikeController.transform.localPosition + new UnityEngine.Vector3(-1f, 1.5f, 0f));
            AIBikeController.textMeshToShowAIState.transform.rotation = bikeTransform.rotation;
        }
        if (RRDebug.ShowAIMagneting && AIBikeController.targetBikeTransformWeAreMagneting != null)
        {
            UnityEngine.Debug.DrawLine(bikeTransform.position, AIBikeController.targetBikeTransformWeAreMagneting.position, UnityEngine.Color.red);
        }
    }

    /// <summary>
    /// Links nearby AI riders to this bike. Each AIBikeController keeps a list of AI magneting it;
    /// this method prunes that list and then refills it from AllInstances, setting each claiming
    /// AI's isMagnetingATarget, target transform and target participant.
    /// </summary>
    void UpdateMagnetStatus()
    {
        // Bikes whose AI team is neither EnemyTeam nor PlayerTeamSecondary take part only when
        // they hold a melee weapon; otherwise every magnet link is dropped and nothing else is
        // done.
        if (AIBikeController.aiTeam != RRParticipant.Allegiance.EnemyTeam && AIBikeController.aiTeam != RRParticipant.Allegiance.PlayerTeamSecondary && AIBikeController.bestMeleeWeapon == null)
        {
            AIBikeController.BreakAllMagnetLinks();
            return;
        }

        // If this is true, and we are still close enough, the magneting distance has no big meaning
        if (AIBikeController.isMagnetingATarget)
        {
            // Still close enough with the original magnet target
            if ((AIBikeController.targetBikeTransformWeAreMagneting.position - bikeTransform.position).sqrMagnitude < magnetingDistance)
            {
                // While this bike's own magnet target stays in range, the whole update is skipped,
                // including the pruning below. magnetingDistance is compared with a squared
                // distance, so it acts as a squared radius: a value of 400 means 20 units.
                return;
            }
        }

        // First loop through ones anybody might be magneting, and kick out the ones that are too far
        for (int i = AIBikeController.AIbikesMagnetingMe.Count - 1; i >= 0; i --)
        {
            // Iterating backwards keeps the indices valid if BreakAllMagnetLinks removes entries
            // from AIbikesMagnetingMe. A magneter is released when it is out of range or when this
            // bike is more than 13 faster. Example: at 40, this bike drops a magneter doing 26 (40
            // > 39) but keeps one doing 27 (40 is not > 40).
            AIBikeController bikeMagnetingMe = AIBikeController.AIbikesMagnetingMe[i];
            if ((bikeMagnetingMe.transform.position - bikeTransform.position).sqrMagnitude > magnetingDistance || AIBikeController.currentForwardSpeed > bikeMagnetingMe.currentForwardSpeed + 13f)
            {
                bikeMagnetingMe.BreakAllMagnetLinks();
            }
        }

        // The cap per player comes from the current mission; once the list already holds that many
        // AI, no new ones are sought.
        int maxMagneting = RRGameMode.Current.CurrentMission.MaxNumberOfMagnetingAIPerPlayer;

        if (AIBikeController.AIbikesMagnetingMe.Count >= maxMagneting)
        {
            return;
        }
        var aiList = AIBikeController.AllInstances;

        // Select over an empty list yields an empty list, so this starts with no entries; the
        // insertion below keeps the entries in ascending order of squared distance.
        List<KeyValuePair<AIBikeController, float>> magnetingList = new List<object>().Select(t => new KeyValuePair<AIBikeController, float>(null, 0f)).ToList();
        foreach (var instance in aiList)
        {
            // A candidate is skipped if it is this bike's own controller, inactive, already
            // magneting or marked NeverMagnet. The search also finds nothing while this bike's
            // actor is dead, knocked off or slower than 2. The remaining terms keep allies apart:
            // a dontMagnetAllies AI skips an allied non-player, and no AI allied to the player is
            // paired with the player or with another ally.
            if (instance.GetInstanceID() == this.AIBikeController.GetInstanceID() || !instance.isActiveAndEnabled || !AssociatedActor.HealthTracker.isAlive || IsKnockedOffBike || ForwardSpeed < 2 || instance.NeverMagnet || instance.isMagnetingATarget || (instance.dontMagnetAllies && AssociatedActor.IsAllyOfPlayer && !AssociatedActor.IsPlayer) || (AssociatedActor.IsPlayer && instance.Actor.IsAllyOfPlayer) || (AssociatedActor.IsAllyOfPlayer && instance.Actor.IsAllyOfPlayer)) {  continue; }

            float distance = (bikePosition - instance.bikeScript.bikePosition).sqrMagnitude;
            if (distance > magnetingDistance) { continue; }
            // Insertion sort by distance: each entry goes before the first one farther away, or at
            // the end. Example: distances arriving as 9, 4, 16 end up ordered 4, 9, 16.
            if (magnetingList.Count == 0)
            {
                magnetingList.Add(new KeyValuePair<AIBikeController, float>(instance, distance));
            }
            else
            {
                bool inserted = false;
                for (int i = 0; i < magnetingList.Count; i++)
                {
                    if (magnetingList[i].Value > distance)
                    {
                        magnetingList.Insert(i, new KeyValuePair<AIBikeController, float>(instance, distance));
                        inserted = true;
                        break;
                    }
                }
                if (!inserted)
                {
                    magnetingList.Add(new KeyValuePair<AIBikeController, float>(instance, distance));
                }
            }
        }

        // up to maxMagneting AI claiming you
        for (int i = 0; i < maxMagneting && i < magnetingList.Count; i++)
        {
            // Claims the closest candidates, up to maxMagneting of them, and sets both sides of
            // each link. This bike is marked as a target and records the AI; the AI records this
            // bike's transform and this bike's actor.
            var newAIBikeController = magnetingList[i].Key;

            AIBikeController.WeAreTheTargetOfAMagnet = true;
            AIBikeController.AIbikesMagnetingMe.Add(newAIBikeController);
            newAIBikeController.isMagnetingATarget = true;
            newAIBikeController.targetBikeTransformWeAreMagneting = bikeTransform;
            newAIBikeController.targetParticipantWeAreMagneting = AIBikeController.Actor;
            newAIBikeController.DEBUG_IsMagneting = true;
        }
    }

    /// <summary>
    /// Online variant. It works on the OnlineAiBikeController held in the actor's
    /// UnchangingElements instead of the offline AI controller, and lets at most one AI magnet a
    /// target.
    /// </summary>
    void UpdateMagnetStatus_Online()
    {
        if (!OnlineMultiplayerController.Instance.localPlayerHasBeenSetUp) { return; }

        OnlineAiBikeController localOnlineAIMachine = AssociatedActor.UnchangingElements.myOnlineAIBikeController;

        if (localOnlineAIMachine.isMagnetingATarget)
        {
            if (localOnlineAIMachine.targetBikeTransformWeAreMagneting == null) { return; } // RrBike's will be null and new on start up of new missions

            // Still close enough with the original magnet target
            if ((localOnlineAIMachine.targetBikeTransformWeAreMagneting.position - bikeTransform.position).sqrMagnitude < magnetingDistance)
            {
                return;

            }
        }
        // Break old magnet links if the magneting bike is too far away or much slower
        for (int i = localOnlineAIMachine.AIbikesMagnetingMe.Count - 1; i >= 0; i--)
        {
            OnlineAiBikeController bikeMagnetingMe = localOnlineAIMachine.AIbikesMagnetingMe[i];
            // A null entry, a null transform or a missing bike transform logs a message and ends
            // the whole update. Later entries are then not pruned, and no new link is made on this
            // call.
            if(bikeMagnetingMe == null) {
                Debug.Log("bikemagnetingme is null");
                return;
            }
            if (bikeMagnetingMe.transform == null) {
                Debug.Log("bikemagnetingme.transform is null");
                return;
            }
            if (bikeTransform == null) {
                Debug.Log("biketransform is null");
                return;
            }
            if ((bikeMagnetingMe.transform.position - bikeTransform.position).sqrMagnitude > magnetingDistance || localOnlineAIMachine.currentForwardSpeed > bikeMagnetingMe.currentForwardSpeed + 13f)
            {
                bikeMagnetingMe.BreakAllMagnetLinks();
            }
        }

        if (localOnlineAIMachine.AIbikesMagnetingMe.Count >= 1)
        {
            return;
        }
        var onlineAiList = OnlineAiBikeController.AllInstances;
        List<KeyValuePair<OnlineAiBikeController, float>> magnetingList = new List<object>().Select(t => new KeyValuePair<OnlineAiBikeController, float>(null, 0f)).ToList();
        for (int i = 0; i < onlineAiList.Count; i++)
        {
            if (onlineAiList[i] == null) { continue; }
            if (onlineAiList[i].GetInstanceID() == this.AssociatedActor.UnchangingElements.myOnlineAIBikeController.GetInstanceID()) { continue; }
            // Unlike the offline filter, an AI that is already magneting stays a candidate unless
            // it is an ally of the player or its current target is a player.
            if (!onlineAiList[i].isActiveAndEnabled || !this.AssociatedActor.HealthTracker.isAlive || IsKnockedOffBike || ForwardSpeed < 2 || onlineAiList[i].NeverMagnet || (onlineAiList[i].isMagnetingATarget && (onlineAiList[i].Actor.IsAllyOfPlayer || onlineAiList[i].targetParticipantWeAreMagneting.IsPlayer))) { continue; }

            float distance = (bikePosition - onlineAiList[i].bikeScript.bikePosition).sqrMagnitude;
            if (distance > magnetingDistance) { continue; }
            if (magnetingList.Count == 0)
            {
                magnetingList.Add(new KeyValuePair<OnlineAiBikeController, float>(onlineAiList[i], distance));
            }
            else
            {
                // Inserts the candidate before the first entry that is farther away; a candidate
                // farther than every entry is not added. Either way the first entry is the closest
                // candidate seen.
                for (int j = 0; j < magnetingList.Count; j++)
                {
                    if (magnetingList[j].Value > distance)
                    {
                        magnetingList.Insert(j, new KeyValuePair<OnlineAiBikeController, float>(onlineAiList[i], distance));
                        break;
                    }
                }
            }
        }

        // max 1 AI claiming you online
        for (int i = 0; i < 1 && i < magnetingList.Count; i++)
        {
            OnlineAiBikeController newOnlineAiBikeController = magnetingList[i].Key;
            if (newOnlineAiBikeController.isMagnetingATarget)
            {
                // When the chosen AI already has a target that is an RRActor, the links on that
                // target's offline AIBikeController are broken before the AI is relinked to this
                // bike.
                RRActor primaryMagnetedParticipant = newOnlineAiBikeController.targetParticipantWeAreMagneting as RRActor;

                // break extra magnet links, but respect the target primary is AI maxes
                if (primaryMagnetedParticipant != null)
                {
                    primaryMagnetedParticipant.AIBikeController.BreakAllMagnetLinks();
                }
            }

            localOnlineAIMachine.WeAreTheTargetOfAMagnet = true;
            localOnlineAIMachine.AIbikesMagnetingMe.Add(newOnlineAiBikeController);
            newOnlineAiBikeController.isMagnetingATarget = true;
            newOnlineAiBikeController.targetBikeTransformWeAreMagneting = bikeTransform;
            newOnlineAiBikeController.targetParticipantWeAreMagneting = localOnlineAIMachine.Actor;
            newOnlineAiBikeController.DEBUG_IsMagneting = true;
        }
    }

    /// <summary>
    /// Must run before the Adjust effect methods, which switch trails on by restoring these saved
    /// parents and local positions. Parking all three renderers under the actor transform detaches
    /// them from their wheel parents until those methods restore them.
    /// </summary>
    public void SetupPermanentEffects()
	{
		// remember initial local position and parent transforms
		roadContactRendererInitLocalPos = roadContactRenderer.localPosition;
		roadContactRendererInitParent = roadContactRenderer.parent;

        skidMarkRendererFrontInitLocalPos = skidMarkRendererFront.localPosition;
        skidMarkRendererFrontInitParent = skidMarkRendererFront.parent;

        skidMarkRendererRearInitLocalPos = skidMarkRendererRear.localPosition;
        skidMarkRendererRearInitParent = skidMarkRendererRear.parent;

        // transparent the initial renderers so that we don't see them when they initialy pop in to the scene. In the initial inialization they fly around a lot
        roadContactRenderer.parent = AssociatedActor.transform;
        skidMarkRendererFront.parent = AssociatedActor.transform;
        skidMarkRendererRear.parent = AssociatedActor.transform;
	}

	/// <summary>
	/// This function starts the smoke trail effect when the bike is first accelerated.
	/// </summary>
    void AdjustStartupSmokeTrailEffect()
	{
		// Each start runs for at most 1.5 seconds: every frame adds deltaTime, about 90 frames at
		// 60 frames per second. It ends sooner above speed 45 or when gas is released, and every
		// stop path resets the timer.
		if ( isStartingSmokeTrailEmitting )
		{
            // keep track of the time the smoke trail effect has been emitting
            currentTimeLenthOfSmokeTrailEmitting += Time.deltaTime;

            //  Force the smoke trail to turn off if the time of emission is greater than 1.5 seconds or the bike's speed is faster than 45.
            if ((currentTimeLenthOfSmokeTrailEmitting > 1.5f) || (ForwardSpeed > 45))
            {
                isStartingSmokeTrailEmitting = false;
                ToggleEmission(StartupSmokeTrailBackTire, false);
                ToggleEmission(StartupSmokeTrailFrontTire, false);
                currentTimeLenthOfSmokeTrailEmitting = 0f;
            }

            //  Stop the emission if the bike is no longer driving forward.
            if ((ActorController.Gas.Value == 0))
            {
                isStartingSmokeTrailEmitting = false;
                ToggleEmission(StartupSmokeTrailBackTire, false);
                ToggleEmission(StartupSmokeTrailFrontTire, false);
                currentTimeLenthOfSmokeTrailEmitting = 0f;
            }

		} else
		{
            //  Start the smoke trail effect if the bike is moving forward and the speed is less than 15.
            if ((ActorController.Gas.Value > 0) && (ForwardSpeed < 15))
			{
				// A restart needs gas with speed under 15. After a stop caused by passing 45,
				// smoke returns only once the bike is below 15 and accelerating again. After a
				// timeout, holding gas under 15 starts it again on the next frame.
				isStartingSmokeTrailEmitting = true;
				ToggleEmission(StartupSmokeTrailBackTire, true);
				ToggleEmission(StartupSmokeTrailFrontTire, true);
			}
		}
	}

	void ModulateBrakeLights()
	{
		// Any positive brake input lights the lamps. Null lamps are skipped, so bikes without them
		// still update brakeLightsOn.
		brakeLightsOn = ActorController.Brake.Value > 0f;

		// if we have brake lights, please modulate them!
		if(brakeLightOne != null) { brakeLightOne.enabled = brakeLightsOn; }
		if(brakeLightTwo != null) { brakeLightTwo.enabled = brakeLightsOn; }
	}

	void AdjustStandardRoadContactEffects()
	{
		// If our front wheel is on the ground, or our back wheel is on the ground and not disabled
		if (!IsKnockedOffBike)
		{
			// && binds tighter than ||, so this reads: front wheel not off-road, or rear wheel
			// neither off-road nor disabled. Front wheel contact alone is enough, even with the
			// rear wheel disabled.
			if(frontWheelState != RRBike.WheelStates.IN_AIR || rearWheelState != WheelStates.IN_AIR && rearWheelState != RRBike.WheelStates.DISABLED)
			{
				// If the particle system isn't emitting, put it into emitting state
				if(isInViewOfCamera)
				{
					// Emission is toggled only when it changes, and only bikes framed by a camera
					// emit road contact particles.
					if(!roadContactPartSystem.emission.enabled)
					{
						ToggleEmission(roadContactPartSystem, true);
					}
				}
				else
				{
					if(roadContactPartSystem.emission.enabled)
					{
						ToggleEmission(roadContactPartSystem, false);
					}
				}

				// No problem to draw road contact if we're upright
				// If we're not knocked off the bike, we CAN turn draw the tire contact effects back on again
				if(!drawGroundContactEffects && !IsKnockedOffBike)
				{
					// redetach from the other GameObject
					drawGroundContactEffects = true;
					// Restoring the saved parent and local position puts the trail back where
					// SetupPermanentEffects found it.
					roadContactRenderer.parent = roadContactRendererInitParent;
					roadContactRenderer.localPosition = roadContactRendererInitLocalPos;
				}
				return;
			}
		}

		// Drawing road contact, but turn it off because we are knocked off the bike
		if(roadContactPartSystem.emission.enabled)
		{
            // Reached when the rider is knocked off or when neither wheel qualified above;
            // emission stops in both cases.
            ToggleEmission(roadContactPartSystem, false);
		}


		// However, we are off the bike and this needs turned off
		if(drawGroundContactEffects)
		{
			// Parking the renderer under the actor transform switches the trail off; the saved
			// parent is restored when contact resumes.
			drawGroundContactEffects = false;
			roadContactRenderer.parent = AssociatedActor.transform;
            ToggleEmission(roadContactPartSystem, false);
		}
	}

	void AdjustHeavySkidMarksAndTireSkidSmokeEffects()
	{
		// Skid marks and skid smoke need the rider on the bike, the rear wheel on the road and not
		// disabled, and a forward gear.
		if (!IsKnockedOffBike && rearWheelState != RRBike.WheelStates.IN_AIR && rearWheelState != RRBike.WheelStates.DISABLED && !isInReverseGear)
		{
			// Dark skid marks start once sideways local speed reaches
			// HorizontalSpeedForSkidmarksAndSmoke in either direction. A random skid sound plays
			// once per start, not every frame.
			if (Mathf.Abs(localVelocity.x) >= HorizontalSpeedForSkidmarksAndSmoke)
			{
                if (!darkSkidmarksOn)
                {
                    darkSkidmarksOn = true;
                    skidMarkRendererRear.parent = skidMarkRendererRearInitParent;
                    skidMarkRendererRear.localPosition = skidMarkRendererRearInitLocalPos;
                    skidMarkRendererFront.parent = skidMarkRendererFrontInitParent;
                    skidMarkRendererFront.localPosition = skidMarkRendererFrontInitLocalPos;

                    RRUtility.ChooseRandomAudioSource(audioHorizontalTireSkid).RRPlay(true);
                }
			}
			else
			{
				// Turn off skidmarks
				if(darkSkidmarksOn)
				{
					darkSkidmarksOn = false;
					skidMarkRendererFront.parent = AssociatedActor.transform;
					skidMarkRendererRear.parent = AssociatedActor.transform;
				}
			}


			// Tire skid smoke is turned on as long as the rear wheel is on the ground
	        ToggleEmission(SkiddingWheelSmoke_front, true);
            ToggleEmission(SkiddingWheelSmoke_rear, true);

            // Higher sideways force = more smoke

            SkiddingWheelSmoke_front.startSize = wheelSkidSmokeMaxParticleStartSize_front * Mathf.Min(1, Mathf.Abs(frontWheelHitCollisionData.sidewaysSlip) / 0.8f);
            // Smoke size grows linearly with each wheel's sideways slip and stops at the
            // configured maximum. Example: a slip of 0.4, half of 0.8,
            // gives half the maximum start size; slip at or above that value gives the full size.
            SkiddingWheelSmoke_rear.startSize = wheelSkidSmokeMaxParticleStartSize_rear * Mathf.Min(1, Mathf.Abs(rearWheelHitCollisionData.sidewaysSlip) / 0.8f);
        }
		else
		{
			// Also checks the front renderer's parent, so the renderers are parked whenever the
			// front one is still under its saved parent, even if darkSkidmarksOn is already false.
			if(darkSkidmarksOn || (skidMarkRendererFront.parent == skidMarkRendererFrontInitParent))
			{
				darkSkidmarksOn = false;
				skidMarkRendererFront.parent = AssociatedActor.transform;
				skidMarkRendererRear.parent = AssociatedActor.transform;
			}
			ToggleEmission(SkiddingWheelSmoke_front, false);
            ToggleEmission(SkiddingWheelSmoke_rear, false);
        }
	}



	/// <summary>
	/// Call this when we want some clean looking mission victory effects - stop skidding smoke and stop any ground contact effects
	/// </summary>
	public void StopAllSkidmarksAndGroundEffects()
	{
		// Eliminate skid marks
		darkSkidmarksOn = false;
		// Besides parking each trail, Clear erases the points already drawn, so no existing marks
		// stay visible.
		skidMarkRendererFront.parent = AssociatedActor.transform;
		skidMarkRendererFront.GetComponent<TrailRenderer>().Clear();
		skidMarkRendererRear.parent = AssociatedActor.transform;
		skidMarkRendererRear.GetComponent<TrailRenderer>().Clear();

		// Turn off tire road contact
		roadContactRenderer.parent = AssociatedActor.transform;
		roadContactRenderer.GetComponent<TrailRenderer>().Clear();
		drawGroundContactEffects = false;
		ToggleEmission(roadContactPartSystem, false);
	}

	void AdjustDrivingOnTerrainEffects()
	{
		// Either wheel on a bumpy terrain surface drives the off-road effects. Particles and audio
		// start once, on entry. Each has its own flag, so a missing system or source is skipped
		// later.
		if(frontWheelState == RRBike.WheelStates.ON_BUMPY_TERRAIN_SURFACE || rearWheelState == RRBike.WheelStates.ON_BUMPY_TERRAIN_SURFACE)
		{
			if(!areDrivingOnTerrainEffectsPlaying)
			{
				areDrivingOnTerrainEffectsPlaying = true;
				if (OffRoadParticleSystem != null)
				{
					OffRoadParticleSystem.Play();
					isDrivingOnTerrainParticleSystemPlaying = true;
				}
				if (audioDrivingOnTerrain != null)
				{
					audioDrivingOnTerrain.Play();
					isDrivingOnTerrainSoundPlaying = true;
				}
			}

			// Adjust for off road driving. The faster you go, the more off-road effects are adjusted
			float offRoadEffectIntensityPercentage = Mathf.Min(Mathf.Abs(ForwardSpeed) / SpeedForMaxDrivingOnTerrainEffects, 1f);

            // Intensity is speed over 40, clamped to 1. At 20 it is 0.5, giving a second rumble
            // argument of 0.05 and half of initDrivingOffRoadVolume; at 60 it is 1. Rumble applies
            // only to player-controlled actors while the mission is actuated.
            if(AssociatedActor.IsPlayerControlled && RRMission.IsMissionActuated)
            {
                ActorController.SetRumble(0.2f, OffRoadRumbleStrength * offRoadEffectIntensityPercentage);
            }

			if(isDrivingOnTerrainParticleSystemPlaying)
			{
				OffRoadParticleModulator.SetEmissionRatesPercentages(offRoadEffectIntensityPercentage); 
			}
			if(isDrivingOnTerrainSoundPlaying)
			{
				audioDrivingOnTerrain.volume = initDrivingOffRoadVolume * offRoadEffectIntensityPercentage;

			}
		}
		else if(areDrivingOnTerrainEffectsPlaying)
		{
			// On leaving terrain the particles stop at once, while the audio is handed to the
			// ShutoffDrivingOnTerrainAudio coroutine.
			areDrivingOnTerrainEffectsPlaying = false;
			isDrivingOnTerrainParticleSystemPlaying = false;
			isDrivingOnTerrainSoundPlaying = false;
			if (OffRoadParticleSystem != null)
			{
				OffRoadParticleSystem.Stop();
			}
			if (audioDrivingOnTerrain != null)
			{
				StartCoroutine(ShutoffDrivingOnTerrainAudio());
			}
		}
    }

    /// <summary>
    /// Blinks the body emission between emissiveLightMin and emissiveLightMax, switching each time
    /// the timer passes emissiveLightTimer seconds. A full cycle takes twice that: 0.5 gives one
    /// second per on-off cycle. A timer of 0 or no body renderer turns the blinking off. Accessing
    /// .material gives this renderer its own material instance.
    /// </summary>
    void UpdateEmissiveLights()
    {
        if(rrBikeAttributes.emissiveLightTimer == 0 || !bodyMaterial)
        {
            return;
        }

        emissiveTimer += Time.deltaTime;
        if(emissiveTimer >= rrBikeAttributes.emissiveLightTimer)
        {
            emissiveTimer = 0;
            if(flipflop)
            {
                bodyMaterial.material.SetColor("_EmissionColor", Color.white * rrBikeAttributes.emissiveLightMin);
            }
            else
            {
                bodyMaterial.material.SetColor("_EmissionColor", Color.white * rrBikeAttributes.emissiveLightMax);
            }
            flipflop = !flipflop;
        }
    }

    /// <summary>
    /// EmissionModule is a struct, but it refers to the particle system itself, so setting enabled
    /// on the local copy changes the system.
    /// </summary>
    void ToggleEmission(ParticleSystem particleSystem, bool toggle)
	{
		ParticleSystem.EmissionModule emissionModule2 = particleSystem.emission;
        emissionModule2.enabled = toggle;
	}

    /// <summary>
    /// Follows the front wheel collider's pose along the fork axis and spins the mesh. While the
    /// rider is knocked off or grabbed, the mesh is held just below its marker and spun at a fixed
    /// rate.
    /// </summary>
    void UpdateFrontWheelAndHandleBarMeshes()
    {
        if (!IsKnockedOffBike && AssociatedActor.currentCapabilityState != RRActor.CapabilityState.GRABBED_BY_OTHER_RIDER)
        {
            // 1) Find this current height (--> the extension amount (height) of the wheel on its suspension module, and then adjust wheelmesh_front along this Y-coord, limitting the movement to a pre-determine amount to avoid super fast teleport-like movement, which would look odd.)
            Vector3 newHeightPos_wheel = Vector3.zero;
            Quaternion returnRotation_wheel = Quaternion.identity;
            wheelColliderFront.GetWorldPose(out newHeightPos_wheel, out returnRotation_wheel);
            // The distance from the marker to the collider's world pose measures suspension
            // travel. Dividing by the cosine of the angle between suspension and forks turns it
            // into travel along the forks: 0.2 with a cosine of 0.866 becomes about 0.231.
            float rawHeightOfWheel = Vector3.Distance(wheelFInitPosMarkerOnBike.position, newHeightPos_wheel);

            // 1B) Adjust calculation to take into account the angle between the suspension and the forks
            float adjHeightOfWheel = rawHeightOfWheel / cosOfangleBtwnFWheelSuspensionAndForks;

            // 2) Smooth out the large (small is okay) changes in height (as this can come from terrain or bumps)
            if (adjHeightOfWheel > currentWheelExtensionDistanceAlongForks)
            {
                // Extension grows by at most WheelMeshMaxExtensionPerFixedUpdate per call but
                // shrinks at once. Example: current 0.1, target 0.5 and cap 0.05 give 0.15 on this
                // call, while a target of 0.05 is taken straight away.
                currentWheelExtensionDistanceAlongForks += Mathf.Min(adjHeightOfWheel - currentWheelExtensionDistanceAlongForks, WheelMeshMaxExtensionPerFixedUpdate);
            }
            else
            {
                currentWheelExtensionDistanceAlongForks = adjHeightOfWheel;
            }

            // 3) Move the wheel
            wheelMesh_front.position = wheelFInitPosMarkerOnBike.position + ((-handleBarsAndForksMeshTransform.up) * currentWheelExtensionDistanceAlongForks);

            // 4) Spin the wheel
            wheelMesh_front.Rotate(Mathf.Min(wheelColliderFront.rpm, MaxVisualMeshRotationSpeed), 0f, 0f);

            // lean when steering
            if (AssociatedActor.IsPlayer)
            {   // only player bike turns
                // Only player bikes turn the handlebars. The angle eases toward
                // MaxFrontwheelCosmeticPivotAngle times the steering input by the
                // FrontwheelCosmeticPivotLerp fraction each call: a maximum of 20 with steering
                // -0.5 aims for -10 degrees. LerpAngle handles the 0 to 360 wrap of eulerAngles.y,
                // and the local x and z rotation are reset to 0.
                float newYRot = Mathf.LerpAngle(handleBarsAndForksMeshTransform.localRotation.eulerAngles.y, MaxFrontwheelCosmeticPivotAngle * ActorController.Steering.Value, FrontwheelCosmeticPivotLerp);
                handleBarsAndForksMeshTransform.localRotation = Quaternion.Euler(0, newYRot, 0);
            }
        }
        else
        {
            // set wheel to 0 height and keep it spinning
            wheelMesh_front.localPosition = wheelFInitPosMarkerOnBike.localPosition + new Vector3(0, -0.05f, 0);
            // Rotation here is scaled by deltaTime, giving a steady spin in degrees per second
            // that ignores the collider.
            wheelMesh_front.Rotate(MaxVisualMeshRotationSpeed * Time.deltaTime, 0f, 0f);
        }
    }

    /// <summary>
    /// Same scheme as the front wheel, but measured from the rear collider transform and moved
    /// along the motorcycle mesh's down axis, with no fork angle correction.
    /// </summary>
    void UpdateRearWheelMesh()
    {
        if (!IsKnockedOffBike && AssociatedActor.currentCapabilityState != RRActor.CapabilityState.GRABBED_BY_OTHER_RIDER)
        {
            // 1) Find this current distance from the center position
            Vector3 newPos_wheel = Vector3.zero;
            Quaternion returnRotation_wheel = Quaternion.identity;
            wheelColliderRear.GetWorldPose(out newPos_wheel, out returnRotation_wheel);
            float distanceFromCenterPosition = Vector3.Distance(colliderRLTransform.position, newPos_wheel);

            // 2) Smooth out the large (small is okay) changes in height (as this can come from terrain or bumps)
            if (distanceFromCenterPosition > currentWheelRearDistanceFromCenterPos)
            {
                currentWheelRearDistanceFromCenterPos += Mathf.Min(distanceFromCenterPosition - currentWheelRearDistanceFromCenterPos, WheelMeshMaxExtensionPerFixedUpdate);
            }
            else
            {
                currentWheelRearDistanceFromCenterPos = distanceFromCenterPosition;
            }

            // 3) Move it
            wheelMesh_rear.position = wheelRInitPosMarkerOnBike.position - (motorcycleMeshTransform.up * currentWheelRearDistanceFromCenterPos);

            // 4) Spin it
            if (wheelColliderRear.rpm < 60f && wheelColliderRear.rpm > -.5f)
            {
                // When collider rpm sits in a narrow band around zero, spin comes from input
                // instead: gas minus reverse, times MaxVisualMeshRotationSpeed. Full gas gives the
                // maximum forward spin and full reverse the same speed backwards, even while the
                // collider barely turns.
                float reversePossibility = (ActorController.Gas.Value - ActorController.Reverse.Value) * MaxVisualMeshRotationSpeed;
                wheelMesh_rear.Rotate(reversePossibility, 0, 0);
            }
            else
            {
                // Otherwise the spin per call is rpm capped at MaxVisualMeshRotationSpeed;
                // negative rpm is not limited from below.
                wheelMesh_rear.Rotate(Mathf.Min(wheelColliderRear.rpm, MaxVisualMeshRotationSpeed), 0, 0);
            }
        }
        else
        {
            // set wheel to 0 height and keep it spinning
            wheelMesh_rear.localPosition = wheelRInitPosMarkerOnBike.localPosition + new Vector3(0, -0.05f, 0);
            wheelMesh_rear.Rotate(MaxVisualMeshRotationSpeed, 0, 0);
        }
    }

    public float CurrentCosmeticBikeLeanForRiderAnim { get; private set; }

    public void ToggleDisableCosmeticLeanDueToGrab(bool leanDisableToggle)
    {
        noCosmeticLeaningBecauseEngagedInGrab = leanDisableToggle;
    }
}
