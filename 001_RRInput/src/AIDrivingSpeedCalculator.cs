/*
 * Computes, once per update, the gas pedal an AI bike or car should use, plus a reverse value when
 * it seems stuck. CalculateGasPedal starts the desired speed at the configured base speed. It then
 * replaces or shifts that speed through one rubberbanding mode (stay near players, stay near a
 * given target, or pace mission participants against the leading player), or through magneting
 * when close to a target. Mission difficulty offsets, an optional cap and a minimum speed follow,
 * and the result becomes a clamped pedal amount. A static list of live instances and a
 * subscription to actor deaths are shared state, added in the constructor and released by
 * RRDeactuate, while GetReverseGasPedalIfStuck reads the speed stored by the latest
 * CalculateGasPedal call and should follow it each update.
 */
using System.Collections.Generic;

using BradaNo.Tools;

using UnityEngine;

/// <summary>
/// One instance per AI participant. Per-update values such as the desired speed and pedal live in
/// fields, so the helper methods share them without passing parameters.
/// </summary>
public class AIDrivingSpeedCalculator
{
    /// <summary>
    /// Desired speed for the current call. It is rebuilt from BaseSpeed at the start of every
    /// CalculateGasPedal, then overwritten or shifted by the helpers in turn.
    /// </summary>
    private float speedWeAreTryingToAchieve;
    private float gasPedal;
    /// <summary>
    /// Copy of the speed passed to CalculateGasPedal. The stuck check reads it, so it is one call
    /// old if the stuck check runs first.
    /// </summary>
    private float currentForwardSpeed;

    // AI Settings
    private AIDataContainer aiDataContainer;

    // Gameplay Elements
    private Transform transform;
    private RRParticipant participant;
    private RRAdvancedCar DEBUGadvancedCar;

    /// <summary>
    /// Shared by every instance. Each constructor adds itself, RRDeactuate removes one, and
    /// RRTeardown empties it; SetStayNearPlayerAI walks it to inspect the other AIs.
    /// </summary>
    private static List<AIDrivingSpeedCalculator> instances = new List<AIDrivingSpeedCalculator>();
    public enum AIRubberbandingMode { NONE, MISSION_PARTICIPANT, STAY_NEAR_PLAYERS, STAY_NEAR_TARGET };
    /// <summary>
    /// Starts as NONE. It stays NONE in online multiplayer because SetRubberbandingMode returns
    /// early there, and CalculateNormalRubberbanding then does nothing.
    /// </summary>
    private AIRubberbandingMode rubberbandingMode;

    // Targeting Elements
    private AIBikeController aiBikeController;
    /// <summary>
    /// Flat speed bonus given at construction. It is added on every call while in
    /// MISSION_PARTICIPANT mode and not magneting.
    /// </summary>
    private float missionParticipantSpeedAdjustmentModifier;
    /// <summary>
    /// Set from the bike controller at construction or through SetNewRubberbandingTarget.
    /// STAY_NEAR_TARGET mode follows it while it is alive.
    /// </summary>
    private RRParticipant targetParticipant;
    /// <summary>
    /// Cached by the last rubberbanding pass. It is left unchanged when no other player is found,
    /// so it can refer to an earlier frame.
    /// </summary>
    private RRPlayer nearestPlayer;
    /// <summary>
    /// Road-node offset past the target to aim for. Only the bike controller supplies it, so cars
    /// keep 0 and aim at the target's own projected position.
    /// </summary>
    private int numberOfRoadNodesToStayFromTarget;
    /// <summary>
    /// Cleared at the start of each CalculateGasPedal and set only when magneting has fixed the
    /// speed. This stops the difficulty offsets added later from shifting that speed.
    /// </summary>
    private bool ignoreSpeedModifierDueToBeingInMagnetRange;
    private float baseGasPedalModifier; // For modifying the base gas pedal slightly in certain situations, like taking down a target. Recognizes that when the target is faster then you are, or it's far behind you, your base gas pedal needs to be adjusted
    /// <summary>
    /// Read once in the constructor; later changes in mission membership are not seen.
    /// </summary>
    private bool isMissionParticipant;

    // For Stuck Detection
    private int updatesStuck;
    /// <summary>
    /// Number of consecutive stuck calls needed before reversing starts.
    /// </summary>
    private int maxUpdateStuck = 10;
    /// <summary>
    /// Seconds of reversing before the stuck counters reset. Bikes overwrite it with 0.35 on every
    /// stuck check.
    /// </summary>
    private float reverseTimeWhenStuck = 2f;
    private float timeReversingWhileStuck;

    // fix to not reverse first time we are slow for a while.
    private float timeSinceReverse = 11;
    /// <summary>
    /// Arms stuck detection. It is set once the forward speed passes 5 in CalculateGasPedal and
    /// cleared by ResetStuck, so a participant that has not yet got moving is never made to
    /// reverse.
    /// </summary>
    private bool wasDriving;


    /// <summary>
    /// Registers this instance and subscribes to actor deaths; RRDeactuate must be called to undo
    /// both. With a bike controller, the stay-near target and node offset come from it; without
    /// one, the participant is handled as a car.
    /// </summary>
    public AIDrivingSpeedCalculator(RRParticipant participantVehicle, float speedAdjustmentModifier, AIBikeController aiBikeController = null)
    {
        instances.Add(this);
        participant = participantVehicle;
        aiDataContainer = Manager<RROverseer>.Instance.AIData;
        transform = participantVehicle.transform;
        missionParticipantSpeedAdjustmentModifier = speedAdjustmentModifier;

        this.aiBikeController = aiBikeController;
        if (aiBikeController != null)
        {
            // Read once here. Later changes to the controller's fields are not picked up, though
            // SetNewRubberbandingTarget can still replace the target.
            targetParticipant = aiBikeController.stayNearThisTarget;
            numberOfRoadNodesToStayFromTarget = aiBikeController.numberOfRoadNodesToStayNearTarget;
        }
        else
        {
            DEBUGadvancedCar = this.participant.GetComponent<RRAdvancedCar>();
        }

        // Must be known before SetRubberbandingMode runs, because the mode choice depends on it.
        isMissionParticipant = RRGameMode.Current.CurrentMission.IsMissionParticipant(participant);

        SetRubberbandingMode();

        // The event is static, so until RRDeactuate removes this handler it keeps the instance
        // reachable and still calls it.
        ActorHealthTracker.ActorDied_Event += ActorHealthTracker_ActorDied_Event;
    }

    /// <summary>
    /// True only for bikes whose controller reports magneting; cars never count as magneting here.
    /// </summary>
    bool IsFullyMagneting
    {
        get { return aiBikeController != null && aiBikeController.isMagnetingATarget; }
    }

    /// <summary>
    /// Autopilot players skip spreading out and mission rubberbanding and just hold the base speed.
    /// </summary>
    private bool IsAutoPilot
    {
        get
        {
            return (aiBikeController != null && aiBikeController.Actor.isAutopilotPlayer);
        }
    }

    public AIRubberbandingMode RubberbandingMode
    {
        get { return rubberbandingMode; }
    }

    /// <summary>
    /// True for any of the three rooftop difficulties of the current mission. It picks the rooftop
    /// variants of the catch-up speed and of takedown rubberbanding.
    /// </summary>
    private bool IsRooftops
    {
        get
        {
            return RRGameMode.Current.CurrentMission.AIMissionParticipantsDrivingDifficulty == RRMission.AIDrivingDifficulty.RooftopsEasy
                || RRGameMode.Current.CurrentMission.AIMissionParticipantsDrivingDifficulty == RRMission.AIDrivingDifficulty.RooftopsNormal
                || RRGameMode.Current.CurrentMission.AIMissionParticipantsDrivingDifficulty == RRMission.AIDrivingDifficulty.RooftopsHard;
        }
    }

    /// <summary>
    /// Chooses the mode by priority. A live stay-near target comes first, then the actor setting to
    /// stay in front of the nearest player, then mission membership. All remaining cases, allies
    /// included, end in STAY_NEAR_PLAYERS. Online, nothing is changed.
    /// </summary>
    private void SetRubberbandingMode()
    {
        if (OnlineMultiplayerController.onlineModeOn)
        {
            return;
        }

        // A target only wins while alive; a dead one falls through to the next rule.
        if (targetParticipant != null && targetParticipant.HealthTracker.isAlive)
        {
            rubberbandingMode = AIRubberbandingMode.STAY_NEAR_TARGET;
        }
        else if (aiBikeController != null && aiBikeController.Actor.actorAISettings.StayInFrontNearestPlayer)
        {
            SetStayNearPlayerAI();
        }
        else if(isMissionParticipant)
        {
            rubberbandingMode = AIRubberbandingMode.MISSION_PARTICIPANT;
        }
        else if (aiBikeController != null && aiBikeController.Actor.IsAllyOfPlayer)
        {
            SetStayNearPlayerAI();
        }
        else
        {
            SetStayNearPlayerAI();
        }
    }

    /// <summary>
    /// Re-evaluates only while the mode is still NONE. A participant whose mode was never set gets
    /// another try each time any actor dies; any other mode is left alone.
    /// </summary>
    private void ActorHealthTracker_ActorDied_Event(RRActor actorWhoDied, RRActor actorWhoKilledThem)
    {
        if (rubberbandingMode == AIRubberbandingMode.NONE)
        {
            SetRubberbandingMode();
        }
    }

    /// <summary>
    /// Tallies the live, active, non-ally instances already in STAY_NEAR_PLAYERS mode, then puts
    /// this instance into STAY_NEAR_PLAYERS.
    /// </summary>
    private void SetStayNearPlayerAI()
    {
        int amountOfStayNearPlayerInstances = 0;

        for (int i = 0; i < instances.Count; i++)
        {
            if (instances[i].participant != null &&
                instances[i].participant.isActiveAndEnabled &&
                instances[i].participant.HealthTracker.isAlive &&
                instances[i].rubberbandingMode == AIRubberbandingMode.STAY_NEAR_PLAYERS &&
                !instances[i].participant.IsAllyOfPlayer)
            {
                amountOfStayNearPlayerInstances++;
            }
        }

        rubberbandingMode = AIRubberbandingMode.STAY_NEAR_PLAYERS;
    }

    /// <summary>
    /// Main per-update entry, and its order matters. The car brake flag and the magnet flag are
    /// cleared first because later steps may set them. Spreading out wins over rubberbanding, and
    /// difficulty offsets stack on top. maximumSpeed (0 or less means no cap) is applied before
    /// MinimumSpeed, so the minimum wins if the cap is below it. Example, in MISSION_PARTICIPANT
    /// mode with rubberbanding off: base 100, difficulty +5 and adjustment +2 give 107, and a cap
    /// of 90 cuts that to 90.
    /// </summary>
    public float CalculateGasPedal(bool applyRubberbanding, float currentForwardSpeed, float maximumSpeed = 0)
    {
        // Beginnig of every frame, set applyNormalBrakeThisFixedUpdate to false, and it will be changed to true if we start braking.
        // Hacky way of doing this.

        if (participant is RRAdvancedCar)
        {
            RRAdvancedCar advancedCar = participant as RRAdvancedCar;
            // Cleared on every call. AdjustGasPedalfWeAreOverOrCloseToOurDesiredSpeed sets it true
            // again only when the car is far enough over its desired speed, so the car brakes only
            // on calls that require it.
            advancedCar.thisCar.applyNormalBrakeThisFixedUpdate = false;
        }

        ignoreSpeedModifierDueToBeingInMagnetRange = false;

        speedWeAreTryingToAchieve = aiDataContainer.BaseSpeed;
        this.currentForwardSpeed = currentForwardSpeed;

        if (SpreadOutThisMissionParticipant())
        {
            // Spreading out replaces rubberbanding for this call. The difficulty offsets below are
            // still added, because the mode stays MISSION_PARTICIPANT.
            speedWeAreTryingToAchieve += aiDataContainer.AmountOfSpeedChangeForSeparatingRacers;
        }
        else if (applyRubberbanding)
        {
            CalculateRubberBandingOrMagneting();
        }
        
        // Skipped when magneting has set the speed exactly. The car-only term is added only when
        // there is no bike controller.
        if(!IsFullyMagneting && !ignoreSpeedModifierDueToBeingInMagnetRange && rubberbandingMode == AIRubberbandingMode.MISSION_PARTICIPANT)
        {
            speedWeAreTryingToAchieve += GetMissionParticipantDrivingDifficultyModifier();
            speedWeAreTryingToAchieve += missionParticipantSpeedAdjustmentModifier;

            if(aiBikeController == null)
            {
                speedWeAreTryingToAchieve += GetAdvancedCarMissionParticiantSpeedModifier();
            }
        }

        // If speed limit is in effect, set the desired speed to the limit
        if(maximumSpeed > 0 && speedWeAreTryingToAchieve > maximumSpeed)
        {
            speedWeAreTryingToAchieve = maximumSpeed;
        }

        // Enforce Min Speed
        if(speedWeAreTryingToAchieve < aiDataContainer.MinimumSpeed)
        {
            speedWeAreTryingToAchieve = aiDataContainer.MinimumSpeed;
        }

        gasPedal = aiDataContainer.MaximumGasPedalAmount; // Initial gas pedal at our max gas pedal amount.
        AdjustGasPedalfWeAreOverOrCloseToOurDesiredSpeed(); // next few lines will determine if we are close to our desired speed or over and ajust accordingly.
        // The raw pedal can fall below the minimum when braking; the clamp brings it back into the
        // configured pedal range.
        gasPedal = Mathf.Clamp(gasPedal, aiDataContainer.MinimumGasPedalAmount, aiDataContainer.MaximumGasPedalAmount);

        // Marks that the participant has really moved, which arms the stuck check.
        if (currentForwardSpeed > 5f)
        {
            wasDriving = true;
        }
        // return the gas pedal value;
        return gasPedal;
    }

    /// <summary>
    /// Clears the stuck count and disarms stuck detection until the speed passes 5 again. The
    /// reverse timer is left as it is.
    /// </summary>
    public void ResetStuck()
    {
        updatesStuck = 0;
        wasDriving = false;

    }

    /// <summary>
    /// Returns 1 normally and -0.25 while backing out of a stuck spot. Speed strictly between -10
    /// and 5 counts as stuck: each such call adds one to the count, and any other speed clears it.
    /// From the tenth consecutive stuck call on, the reverse value is returned and fixedDeltaTime
    /// accumulates until it passes the reverse time; then the counters reset, and that call still
    /// returns -0.25. Example: a bike with fixedDeltaTime 0.02 reverses for about 18 calls (0.36
    /// &gt; 0.35).
    /// </summary>
    public float GetReverseGasPedalIfStuck()
    {
        if(aiBikeController != null)
        {
            reverseTimeWhenStuck = 0.35f;
        }

        timeSinceReverse += Time.deltaTime;

        // Nothing is counted while the participant is disabled or has not yet reached driving
        // speed.
        if (participant.isActiveAndEnabled && wasDriving)
        {
            if (currentForwardSpeed < 5f && currentForwardSpeed > -10f)
            {
                updatesStuck++;

                if (updatesStuck >= maxUpdateStuck)
                {
                    timeReversingWhileStuck += Time.fixedDeltaTime;

                    if (timeReversingWhileStuck > reverseTimeWhenStuck)
                    {
                        updatesStuck = 0;
                        timeReversingWhileStuck = 0f;
                        timeSinceReverse = 0f;
                    }

                    return -0.25f;
                }
            }
            else
            {
                updatesStuck = 0;
                timeReversingWhileStuck = 0f;
            }
        }

        return 1f;
    }


    /// <summary>
    /// Leaves the pedal at its maximum while the speed is more than
    /// AdjustGasPedalWhenThisCloseToDesiredSpeed below the desired speed. Inside that window there
    /// are three cases: close enough to hold speed, above the desired speed, or still below it.
    /// </summary>
    private void AdjustGasPedalfWeAreOverOrCloseToOurDesiredSpeed()
    {
        if (currentForwardSpeed >= speedWeAreTryingToAchieve - aiDataContainer.AdjustGasPedalWhenThisCloseToDesiredSpeed)
        {
            // Maintain speed when this close
            if (Mathf.Abs(currentForwardSpeed - speedWeAreTryingToAchieve) < aiDataContainer.MaintainGasPedalAtThisSpeed)
            {
                gasPedal = aiDataContainer.MinimumGasPedalForMaintainingSpeed;
            }
            // if your speed is greater or equal to your desired speed.. apply some breaking.
            else if (currentForwardSpeed > speedWeAreTryingToAchieve)
            {
                // Bikes (RRActor) and cars use separate overshoot thresholds, and past that
                // threshold the participant brakes. Bikes skip the brake input during the
                // imminent-death scene.
                if (currentForwardSpeed > speedWeAreTryingToAchieve + (participant is RRActor ? aiDataContainer.BreakWhenOverTargetSpeedByThisAmountBikers : aiDataContainer.BreakWhenOverTargetSpeedByThisAmountAdvCars))
                {
                    if (participant is RRActor && !RRScene.ImminentDeath.IsCurrent())
                    {
                        RRActor actor = participant as RRActor;
                        actor.AIBikeController.InputWriter.Brake.Value = 1f;
                    }
                    if (participant is RRAdvancedCar)
                    {
                        RRAdvancedCar advancedCar = participant as RRAdvancedCar;
                        advancedCar.thisCar.applyNormalBrakeThisFixedUpdate = true;
                    }
                    // Negative pedal in proportion to the overshoot. Example: desired 100 and
                    // speed 130 give -1, which CalculateGasPedal then clamps up to
                    // MinimumGasPedalAmount.
                    gasPedal = (speedWeAreTryingToAchieve - currentForwardSpeed) / 30f;
                }
                else
                {
                    // Small positive pedal for a mild overshoot. Example: 10 over gives 0.1.
                    gasPedal = (currentForwardSpeed - speedWeAreTryingToAchieve) / 100f;
                }
            }
            // otherwise, we need to enter the min and max gas pedal for maintaining a certain speed
            else
            {
                // This should be safe, if the denominator was 0 or less then the if statement that brings us into this method wouldnt be true
                float PedalMath = (currentForwardSpeed - (speedWeAreTryingToAchieve - aiDataContainer.AdjustGasPedalWhenThisCloseToDesiredSpeed))
                                    / (speedWeAreTryingToAchieve - (speedWeAreTryingToAchieve - aiDataContainer.AdjustGasPedalWhenThisCloseToDesiredSpeed));

                PedalMath = PedalMath < 0 ? 0 : PedalMath;
                // Inverted so the pedal eases off as the speed nears the target, then mapped
                // between MinimumGasPedalForMaintainingSpeed and the base pedal plus
                // baseGasPedalModifier. Example: W 10, desired 100 and speed 95 give 0.5; with
                // base 1, modifier 0 and minimum 0.2 the pedal is 0.5 * 0.8 + 0.2 = 0.6.
                PedalMath = aiDataContainer.BaseGasPedal + baseGasPedalModifier - PedalMath;

                float PedalMath2 = (PedalMath * (aiDataContainer.BaseGasPedal + baseGasPedalModifier - aiDataContainer.MinimumGasPedalForMaintainingSpeed))
                                   + aiDataContainer.MinimumGasPedalForMaintainingSpeed;

                gasPedal = PedalMath2;
            }
        }
    }

    /// <summary>
    /// Clears baseGasPedalModifier first, so only the takedown path in this call can set it. When
    /// rubberbanding is not requested, the previous value stays and still feeds the pedal
    /// calculation. Then the method either magnets toward a target or falls back to mode-based
    /// rubberbanding.
    /// </summary>
    private void CalculateRubberBandingOrMagneting()
    {
        baseGasPedalModifier = 0f;

        // Long method
        // Step 1, Get the neareset player distance and their index
        float playerSqrDistanceAway;
        int playerIndex;
        GetClosestPlayerSqrDistanceAndIndex(out playerSqrDistanceAway, out playerIndex);

        // If we dont have a player target then just exit
        if (playerIndex == -1)
        {
            // With no other player found, the desired speed stays at the base and nearestPlayer
            // keeps its earlier value.
            return;
        }

        nearestPlayer = RRGameMode.Current.Players[playerIndex];

        // Step 2.. check to see if we have a magneting target, if we do, see if were close enough to be magneting and set our speed accordingly
        float distance = (nearestPlayer.actor.RoadPosition.ProjectedPosition - participant.RoadPosition.ProjectedPosition).sqrMagnitude;

        // Magneting needs all of these: the controller magneting, the nearest player inside the
        // magnet distance, this bike not being another's magnet target, and a melee weapon
        // selected. The distance check is to the nearest player even when the magnet target is
        // someone else.
        if (IsFullyMagneting && distance < aiDataContainer.DefaultFullyMagnetingDistance * aiDataContainer.DefaultFullyMagnetingDistance
            && aiBikeController != null && !aiBikeController.WeAreTheTargetOfAMagnet && aiBikeController.IsMeleeWeaponSelected)
        {
            RRParticipant target = aiBikeController.targetParticipantWeAreMagneting;
            float distBetweenRelativeToRoad = Vector3.Distance(target.RoadPosition.ProjectedPosition, participant.RoadPosition.ProjectedPosition);
            // Road order comes from comparing the two road positions, not from world coordinates.
            bool isTargetBikeInFrontOfUs = target.RoadPosition > participant.RoadPosition;

            ModifySpeedToGetNearMagnetingTarget(target, isTargetBikeInFrontOfUs, distBetweenRelativeToRoad);
        }
        // If we aren't fully magneting, check if we are close enough to our player target, and act accordingly
        else
        {
            CalculateNormalRubberbanding();
        }
    }

    // This method is used when we are close to a fully magneting target, so we can set our speed exactly where we want it
    private void ModifySpeedToGetNearMagnetingTarget(RRParticipant target, bool isTargetBikeInFrontOfUs, float distanceBetweenBikesRelativeToRoadVertical)
    {
        RRPlayer playerTarget = null;

        // Only a target that is the nearest player's actor counts as a player target, which gives
        // it the player speed source and the nitro cap.
        if (target == nearestPlayer.actor)
        {
            playerTarget = nearestPlayer;
        }

        if (playerTarget == null || playerTarget.actor.AIBikeController.currentForwardSpeed > aiDataContainer.MinimumSpeedOfTargetToMagnet)
        {
            // Get the distance that the target is FROM US, (from the road perspective, rather then the world view, can differ substantially), once we figure out if its more or less then 0, (we're in front of it, or behind it)
            // i change behavior (further from our target than we start off going faster to catch up etc., or more away from target and we slow down etc.. so we dont run into them). Then multiple that distance away
            // by an arbitrary magneting speed modifier. (player might want to quicken up the magneting, so they would make the number higher, or slow it down to make it easier to attack from behind etc.)

            // Only want magneting to affect speed if the player is at least a little bit away, by setting the min speed greater then 1 (for example, we dont want the speed to speed up or slow down if we are 2 feet behind the player for some reason)
            // im going to use the minimum speed of targte to magnet as thats the lowest speed of the player and i want it consistent for player vs other magneting.

            float speedModifierAdjustment = aiDataContainer.MagnetingSpeedModifier * distanceBetweenBikesRelativeToRoadVertical;
            float bikeMagnetingFactoring = isTargetBikeInFrontOfUs ? 1 : -1;

            float aiFrontMagnetingValue = aiBikeController != null ? aiDataContainer.MagnetingInFrontFactor : aiDataContainer.MagnetingInFrontFactorAdvanedCars;
            float aiBehindMagnetingValue = aiBikeController != null ? aiDataContainer.MagnetingBehindFactor : aiDataContainer.MagnetingBehindFactorAdvancedCars;

            // The ±1 set above is replaced here by the configured front or behind factor, chosen
            // separately for bikes and cars.
            bikeMagnetingFactoring = isTargetBikeInFrontOfUs ? aiFrontMagnetingValue : aiBehindMagnetingValue;


            if (aiBikeController != null && aiBikeController.Actor.actorAISettings.StayInFrontNearestPlayer && playerTarget != null &&
                aiBikeController.Actor.RoadPosition.NextNodeIndex + 2 > playerTarget.actor.RoadPosition.NextNodeIndex)
            {
                // apply a bonus when staying in front of the player and not two or more nodes behind them
                bikeMagnetingFactoring += aiBikeController != null ? aiDataContainer.StayInFrontPlayerMagnetingModifier : aiDataContainer.StayInFrontPlayerMagnetingModifierAdvancedCars;
            }

            speedModifierAdjustment *= bikeMagnetingFactoring;

            if (playerTarget != null)
            {
                // Example: modifier 0.5, road distance 20 and front factor 1.5 give +15, so a
                // player at speed 80 gives 95 before the clamp below.
                speedWeAreTryingToAchieve = target.CurrentForwardSpeed + speedModifierAdjustment;

                if (playerTarget.actor.AIBikeController.bikeScript.IsNitroOn)
                {
                    // Nitro can only lower this result, never raise it.
                    speedWeAreTryingToAchieve = Mathf.Min(speedWeAreTryingToAchieve, aiDataContainer.MaxMagnetingSpeedWhenPlayerUsingNitro);
                }
            }
            else
            {
                speedWeAreTryingToAchieve = aiDataContainer.BaseSpeed + speedModifierAdjustment;
            }

            float maxMagnetingSpeed = aiBikeController != null ? aiDataContainer.MaximumMagnetingSpeed : aiDataContainer.MaximumMagnetingSpeedAdvancedCars;
            // The upper bound differs for bikes and cars; the lower bound is shared.
            speedWeAreTryingToAchieve = Mathf.Clamp(speedWeAreTryingToAchieve, aiDataContainer.MinimumMagnetingSpeed, maxMagnetingSpeed);
            ignoreSpeedModifierDueToBeingInMagnetRange = true; // this will skip any extra modifiers for difficulty etc. we want to precisely get behind the player.
        }
    }

    /// <summary>
    /// Dispatches on the current mode. Any path that sets nothing leaves the base speed from
    /// CalculateGasPedal in place.
    /// </summary>
    private void CalculateNormalRubberbanding()
    {
        switch (rubberbandingMode)
        {
            case AIRubberbandingMode.STAY_NEAR_PLAYERS:
            {
                CalculateRubberbandingOrMagnetingForStayNearTargetAI(nearestPlayer.actor);
                break;
            }
            case AIRubberbandingMode.STAY_NEAR_TARGET:
            {
                if (targetParticipant.HealthTracker.isAlive)
                {
                    CalculateRubberbandingOrMagnetingForStayNearTargetAI(targetParticipant);
                }
                else
                {
                    // A dead target triggers a new mode choice. This call keeps the base speed,
                    // and the new mode takes effect on the next call.
                    SetRubberbandingMode();
                }
                break;
            }
            case AIRubberbandingMode.MISSION_PARTICIPANT:
            {

                if (IsAutoPilot)
                {
                    speedWeAreTryingToAchieve = aiDataContainer.BaseSpeed;
                    return;
                }
                
                RRMission currentMission = RRGameMode.Current.CurrentMission;
                // Only race missions and the listed takedown-type missions adjust the speed here;
                // other mission types keep the base speed.
                if (currentMission is RaceMission)
                {
                    CalculateRubberbandingForRaceMissionParticipants(currentMission);
                }
                else if (currentMission is KillEnemiesBeforeTimeMission || currentMission is KillEnemiesBeforeTheyEscapeMission ||
                         currentMission is KillEnemiesBeforeTimeMission || currentMission is KillEnemiesBeforeTimeWithFriendliesMission ||
                         currentMission is KillEnemiesWithEnvironmentBeforeTimeMission)
                {
                    CalculateRubberbandingOrMagnetingForTakedownMissionParticipants();
                }
                break;
            }
            case AIRubberbandingMode.NONE:
            {
                break;
            }
        }
    }

    /// <summary>
    /// Follows the furthest player. When that player is ahead on the road or within
    /// DistToPlayerToBehaveLikeStayNearPlayer, this participant acts like a stay-near AI and gets
    /// the catch-up pedal bonus. Otherwise its speed depends on how far the furthest player is
    /// ahead of the furthest non-player participant, so every participant in that branch aims for
    /// the same speed.
    /// </summary>
    private void CalculateRubberbandingOrMagnetingForTakedownMissionParticipants()
    {
        RRMission mission = RRGameMode.Current.CurrentMission;
        RRActor uiFollowPlayer = mission.FindFurthestPlayer();
        float sqrMagnitude = (uiFollowPlayer.RoadPosition.ProjectedPosition - participant.RoadPosition.ProjectedPosition).sqrMagnitude;

        if (uiFollowPlayer.RoadPosition > participant.RoadPosition || sqrMagnitude < aiDataContainer.DistToPlayerToBehaveLikeStayNearPlayer * aiDataContainer.DistToPlayerToBehaveLikeStayNearPlayer)
        {
            CalculateRubberbandingOrMagnetingForStayNearTargetAI(uiFollowPlayer);

            // See comments at top about why we adjust our base gas pedal here
            baseGasPedalModifier = aiDataContainer.TakedownTargetCatchupGasPedalModifier;
        }
        // If a participant is close to the player, catchup, but dont catchup if the guy is behind us
        else
        {
            if (mission.HasParticipants)
            {
                RRParticipant closestMissionParticipant = mission.FindFurthestNonPlayerMissionParticipant();
                if (uiFollowPlayer != null && closestMissionParticipant != null)
                {
                    int nodeDifference = uiFollowPlayer.RoadPosition.PrevNodeIndex - closestMissionParticipant.RoadPosition.PrevNodeIndex;
                    float moddedRubberbandingAmount = IsRooftops ? aiDataContainer.RooftopsTakedownParticipantRubberbandingSpeedModifier : aiDataContainer.TakedownParticipantRubberbandingSpeedModifier;

                    // Example: player at previous node 40, furthest participant at 30 and modifier
                    // 2 give base + 20 before clamping. A participant ahead of the player gives a
                    // negative difference and a lower speed.
                    speedWeAreTryingToAchieve = aiDataContainer.BaseSpeed + moddedRubberbandingAmount * nodeDifference;
                    speedWeAreTryingToAchieve = Mathf.Clamp(speedWeAreTryingToAchieve, aiDataContainer.MinimumTakedownParticipantRubberbandingSpeed, aiDataContainer.MaximumTakedownParticipantRubberbandingSpeed);
                }
            }
        }
    }

    /// <summary>
    /// Paces race participants by the gap, in previous-node indices, between the front player and
    /// the leading non-player participant. The gap times RaceParticipantRubberbandingSpeedModifier
    /// is added to BaseSpeed. When the leader is ahead of the player and this participant is behind
    /// the player, that amount is halved. Example: player 50, leader 60 and modifier 1.5 give -15,
    /// and a participant at 45 gets -7.5. Nothing changes if either one is missing.
    /// </summary>
    private void CalculateRubberbandingForRaceMissionParticipants(RRMission mission)
    {
        RRParticipant furthestMissionParticipant = mission.FindFurthestNonPlayerMissionParticipant();
        RRActor frontPlayer = mission.FindFurthestPlayer();
        
        if (frontPlayer != null && furthestMissionParticipant != null)
        {
            float pre = frontPlayer.RoadPosition.PrevNodeIndex - furthestMissionParticipant.RoadPosition.PrevNodeIndex;
            float distanceToPlayer = frontPlayer.RoadPosition.PrevNodeIndex - participant.RoadPosition.PrevNodeIndex;
            float moddedRubberbandingAmount = aiDataContainer.RaceParticipantRubberbandingSpeedModifier * pre;

            if (pre < 0 && distanceToPlayer > 0)
            {
                moddedRubberbandingAmount *= 0.5f;
            }

            speedWeAreTryingToAchieve = aiDataContainer.BaseSpeed + moddedRubberbandingAmount;
            speedWeAreTryingToAchieve = Mathf.Clamp(speedWeAreTryingToAchieve, aiDataContainer.MinimumRaceMissionParticipantRubberbandingSpeed, aiDataContainer.MaximumRaceMissionParticipantRubberbandingSpeed);
        }
    }

    /// <summary>
    /// Aims at the target's road position, or at the road node numberOfRoadNodesToStayFromTarget
    /// past the target's previous node. Beyond StayNearPlayerMagnetingDistance, a fixed catch-up or
    /// slow-down speed is used depending on which side the aim point lies. Inside that distance,
    /// magneting sets the speed from the true distance.
    /// </summary>
    private void CalculateRubberbandingOrMagnetingForStayNearTargetAI(RRParticipant target)
    {
        RRActor targetActor = target as RRActor;
        Vector3 targetPosition = target.RoadPosition.ProjectedPosition;
        int targetNodePrevNodeIndex = target.RoadPosition.PrevNodeIndex + numberOfRoadNodesToStayFromTarget;

        if (numberOfRoadNodesToStayFromTarget != 0)
        {
            RoadNode[] targetRoadNodes;
            RRActor castedTargetActor = target as RRActor;
            if (castedTargetActor != null)
            {
                // Bike actors carry their own road data; any other target uses the scene's main
                // road.
                targetRoadNodes = castedTargetActor.AIBikeController.roadData.nodes;
            }
            else
            {
                targetRoadNodes = Manager<RRSceneManager>.Instance.mainRoad.nodes;
            }

            // An offset running past the end of the road is held at the last node.
            if (targetNodePrevNodeIndex >= targetRoadNodes.Length)
            {
                targetNodePrevNodeIndex = targetRoadNodes.Length - 1;
            }

            targetPosition = targetRoadNodes[targetNodePrevNodeIndex].position;
        }

        float sqrRoadDistance = (targetPosition - participant.RoadPosition.ProjectedPosition).sqrMagnitude;
        // Order is decided by node index, so an aim point in the same previous node as this
        // participant counts as behind.
        bool isTargetBikeInFrontOfUs = targetNodePrevNodeIndex > participant.RoadPosition.PrevNodeIndex;

        if (sqrRoadDistance > aiDataContainer.StayNearPlayerMagnetingDistance * aiDataContainer.StayNearPlayerMagnetingDistance)
        {
            if (isTargetBikeInFrontOfUs)
            {
                // The catch-up speed has three variants: rooftop bikes, other bikes, and cars.
                speedWeAreTryingToAchieve = aiBikeController != null ? (IsRooftops ? aiDataContainer.StayNearPlayerCatchUpSpeedRooftops : aiDataContainer.StayNearPlayerCatchUpSpeed) : aiDataContainer.StayNearPlayerCatchUpSpeedAdvancedCars;

                if (targetActor != null && targetActor.AIBikeController.bikeScript.IsNitroOn)
                {
                    speedWeAreTryingToAchieve = Mathf.Min(speedWeAreTryingToAchieve, aiDataContainer.MaxStayNearPlayerCatchupSpeedWhenPlayerUsingNitro);
                }
            }
            else
            {
                // Note, dont need to check if target is in front or behidn since we atleast being hit with nitro, and if we ourselves are, we'd still want to slow down
                if (targetActor != null && targetActor.AIBikeController.bikeScript.IsNitroOn)
                {
                    speedWeAreTryingToAchieve = aiDataContainer.StayNearPlayerSlowDownSpeedWhenPlayerUsingNitro;
                }
                else
                {
                    speedWeAreTryingToAchieve = aiDataContainer.StayNearPlayerSlowDownSpeed;
                }
            }
        }
        else
        {
            // Passes the true distance, because magneting scales the speed linearly with it.
            ModifySpeedToGetNearMagnetingTarget(target, isTargetBikeInFrontOfUs, Mathf.Sqrt(sqrRoadDistance));
        }
    }

    /// <summary>
    /// Finds the nearest player other than this participant by world position, skipping any player
    /// whose vehicle transform is this one. The counter i increments on every entry, so it always
    /// equals j and indexes RRGameMode.Current.Players directly. Returns -1 and float.MaxValue when
    /// no other player exists.
    /// </summary>
    private void GetClosestPlayerSqrDistanceAndIndex(out float sqrDistance, out int index)
    {
        sqrDistance = float.MaxValue;
        index = -1;
        int i = 0;
        System.Collections.ObjectModel.ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
        for (int j = 0; j < players.Count; j++)
        {
            Transform playerTransform = players[j].actor.VehicleTransform;
            if (playerTransform == transform)
            {
                i++;
            }
            else
            {
                float sqrDistanceToPlayer = (playerTransform.position - transform.position).sqrMagnitude;
                if (sqrDistanceToPlayer < sqrDistance)
                {
                    sqrDistance = sqrDistanceToPlayer;
                    index = i;
                }
                i++;
            }
        }
    }

    /// <summary>
    /// True only for a non-autopilot mission participant in a race or escape mission, during the
    /// first AmountOfTimeForSeparatingRacers of mission time, and not while magneting.
    /// CalculateGasPedal then adds the separation speed instead of rubberbanding.
    /// </summary>
    private bool SpreadOutThisMissionParticipant()
    {
        if(rubberbandingMode != AIRubberbandingMode.MISSION_PARTICIPANT || IsAutoPilot)
        {
            return false;
        }

        RRMission mission = RRGameMode.Current.CurrentMission;
        if (mission != null && mission.MissionTime < aiDataContainer.AmountOfTimeForSeparatingRacers)
        {
            if (IsFullyMagneting)
            {
                return false;
            }

            RRMission currentMission = RRGameMode.Current.CurrentMission;
            if (currentMission is RaceMission || currentMission is KillEnemiesBeforeTheyEscapeMission)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the difficulty speed offset, with separate tables for takedown missions and all
    /// others. It returns 0 when magneting, when not a mission participant, when there is no
    /// mission, or for an unlisted difficulty.
    /// </summary>
    private float GetMissionParticipantDrivingDifficultyModifier()
    {
        RRMission mission = RRGameMode.Current.CurrentMission;

        if (IsFullyMagneting || !isMissionParticipant)
        {
            return 0;
        }

        float modifier = 0;
        if (mission != null)
        {
            if (mission.MissionType == RRMission.TypeOfMission.Takedown)
            {
                switch (mission.AIMissionParticipantsDrivingDifficulty)
                {
                    case RRMission.AIDrivingDifficulty.VeryEasy:
                        modifier = aiDataContainer.TakeDownSpeedDifficultyModifierVeryEasy;
                        break;
                    case RRMission.AIDrivingDifficulty.Easy:
                        modifier = aiDataContainer.TakeDownSpeedDifficultyModifierEasy;
                        break;
                    case RRMission.AIDrivingDifficulty.LessEasy:
                        modifier = aiDataContainer.TakeDownSpeedDifficultyModifierLessEasy;
                        break;
                    case RRMission.AIDrivingDifficulty.Normal:
                        modifier = aiDataContainer.TakeDownSpeedDifficultyModifierNormal;
                        break;
                    case RRMission.AIDrivingDifficulty.SuperNormal:
                        modifier = aiDataContainer.TakeDownSpeedDifficultyModifierSuperNormal;
                        break;
                    case RRMission.AIDrivingDifficulty.Hard:
                        modifier = aiDataContainer.TakeDownSpeedDifficultyModifierHard;
                        break;
                    case RRMission.AIDrivingDifficulty.VeryHard:
                        modifier = aiDataContainer.TakeDownSpeedDifficultyModifierVeryHard;
                        break;
                    case RRMission.AIDrivingDifficulty.RooftopsEasy:
                        modifier = aiDataContainer.TakeDownRooftopsSpeedDifficultyModifierEasy;
                        break;
                    case RRMission.AIDrivingDifficulty.RooftopsNormal:
                        modifier = aiDataContainer.TakeDownRooftopsSpeedDifficultyModifierNormal;
                        break;
                    case RRMission.AIDrivingDifficulty.RooftopsHard:
                        modifier = aiDataContainer.TakeDownRooftopsSpeedDifficultyModifierHard;
                        break;
                }
            }
            else
            {
                switch (mission.AIMissionParticipantsDrivingDifficulty)
                {
                    case RRMission.AIDrivingDifficulty.VeryEasy:
                        modifier = aiDataContainer.SpeedDifficultyModifierVeryEasy;
                        break;
                    case RRMission.AIDrivingDifficulty.Easy:
                        modifier = aiDataContainer.SpeedDifficultyModifierEasy;
                        break;
                    case RRMission.AIDrivingDifficulty.LessEasy:
                        modifier = aiDataContainer.SpeedDifficultyModifierLessEasy;
                        break;
                    case RRMission.AIDrivingDifficulty.Normal:
                        modifier = aiDataContainer.SpeedDifficultyModifierNormal;
                        break;
                    case RRMission.AIDrivingDifficulty.SuperNormal:
                        modifier = aiDataContainer.SpeedDifficultyModifierSuperNormal;
                        break;
                    case RRMission.AIDrivingDifficulty.Hard:
                        modifier = aiDataContainer.SpeedDifficultyModifierHard;
                        break;
                    case RRMission.AIDrivingDifficulty.VeryHard:
                        modifier = aiDataContainer.SpeedDifficultyModifierVeryHard;
                        break;
                    case RRMission.AIDrivingDifficulty.RooftopsEasy:
                        modifier = aiDataContainer.RooftopsSpeedDifficultyModifierEasy;
                        break;
                    case RRMission.AIDrivingDifficulty.RooftopsNormal:
                        modifier = aiDataContainer.RooftopsSpeedDifficultyModifierNormal;
                        break;
                    case RRMission.AIDrivingDifficulty.RooftopsHard:
                        modifier = aiDataContainer.RooftopsSpeedDifficultyModifierHard;
                        break;
                }
            }
        }

        return modifier;
    }

    /// <summary>
    /// Extra offset for cars only, called when there is no bike controller. Rooftop difficulties
    /// hit the default case and give 0.
    /// </summary>
    private float GetAdvancedCarMissionParticiantSpeedModifier()
    {
        RRMission mission = RRGameMode.Current.CurrentMission;

        if (!isMissionParticipant)
        {
            return 0;
        }

        if (mission.MissionType == RRMission.TypeOfMission.Takedown)
        {
            switch (mission.AIMissionParticipantsDrivingDifficulty)
            {
                case RRMission.AIDrivingDifficulty.VeryEasy:
                    return aiDataContainer.TakedownAdvancedCarParticiantSpeedModifierVeryEasy;
                case RRMission.AIDrivingDifficulty.Easy:
                    return aiDataContainer.TakedownAdvancedCarParticiantSpeedModifierEasy;
                case RRMission.AIDrivingDifficulty.LessEasy:
                    return aiDataContainer.TakedownAdvancedCarParticiantSpeedModifierLessEasy;
                case RRMission.AIDrivingDifficulty.Normal:
                    return aiDataContainer.TakedownAdvancedCarParticiantSpeedModifierNormal;
                case RRMission.AIDrivingDifficulty.SuperNormal:
                    return aiDataContainer.TakedownAdvancedCarParticiantSpeedModifierSuperNormal;
                case RRMission.AIDrivingDifficulty.Hard:
                    return aiDataContainer.TakedownAdvancedCarParticiantSpeedModifierHard;
                case RRMission.AIDrivingDifficulty.VeryHard:
                    return aiDataContainer.TakedownAdvancedCarParticiantSpeedModifierVeryHard;
                default:
                    return 0;
            }
        }

        switch (mission.AIMissionParticipantsDrivingDifficulty)
        {
            case RRMission.AIDrivingDifficulty.VeryEasy:
                return aiDataContainer.AdvancedCarParticiantSpeedModifierVeryEasy;
            case RRMission.AIDrivingDifficulty.Easy:
                return aiDataContainer.AdvancedCarParticiantSpeedModifierEasy;
            case RRMission.AIDrivingDifficulty.LessEasy:
                return aiDataContainer.AdvancedCarParticiantSpeedModifierLessEasy;
            case RRMission.AIDrivingDifficulty.Normal:
                return aiDataContainer.AdvancedCarParticiantSpeedModifierNormal;
            case RRMission.AIDrivingDifficulty.SuperNormal:
                return aiDataContainer.AdvancedCarParticiantSpeedModifierSuperNormal;
            case RRMission.AIDrivingDifficulty.Hard:
                return aiDataContainer.AdvancedCarParticiantSpeedModifierHard;
            case RRMission.AIDrivingDifficulty.VeryHard:
                return aiDataContainer.AdvancedCarParticiantSpeedModifierVeryHard;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Only replaces the target; the mode is not chosen again here. A participant not already in
    /// STAY_NEAR_TARGET mode keeps its mode until SetRubberbandingMode runs again.
    /// </summary>
    public void SetNewRubberbandingTarget(RRParticipant target)
    {
        targetParticipant = target;
    }

    /// <summary>
    /// Undoes the constructor's registration; until it runs, the static list and the static event
    /// both hold this instance.
    /// </summary>
    public void RRDeactuate()
    {
        instances.Remove(this);
        ActorHealthTracker.ActorDied_Event -= ActorHealthTracker_ActorDied_Event;
    }

    /// <summary>
    /// Empties the shared list for every instance at once. Event subscriptions are not touched, so
    /// each instance still needs RRDeactuate to unsubscribe.
    /// </summary>
    public static void RRTeardown()
    {
        instances.Clear();
    }
}
