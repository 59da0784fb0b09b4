using UnityEngine;
using BradaNo.Tools;

public class AIProjectileWeaponCombatController : AICombatControllerBase
{

    //
    //
    //member variables
    //

    [SerializeField]
    [Tooltip("When our AI tries to get line of sight with his target, objects in these layers will block the line of sight")]
    private LayerMask lineOfSightBlockingLayers;

    [Tooltip ("The layers that can be impacted by bullets when the AI takes a shot. This doesn't include layers on the riders themselves, which are shot in a more determined manner.")]
    [SerializeField]
    private LayerMask nonRiderShootableLayers;

    [Tooltip("If the weapon's target is AI-controlled (such as an ally to the player), this actor's shots will only actually connect and deal damage this often.")]
    [SerializeField]
    private float PercentChanceOfHittingAITargetOnAGivenShot = .05f;

    protected bool usingAimingAnimationSys = false;
    protected float momentOfMostRecentProjectileFire; 
    protected ProjectileWeaponBase myProjectileWeapon;
    protected RayTraceProjectileWeapon myRayTraceProjectileWeapon;

    [Tooltip("When these run out, our AI actor will drop his weapon.")]
    [SerializeField]
    private int StartingRounds = 10;

    //stop the enemy from firing for 3 seconds right away, so the player isn't surprised
    private const int howLongToStopEnemyFromFiring = 3;



    protected AIProjectileTargetFinderZone projectileTargetFinderZone;
    protected float TimeBetweenAutoTargetChecks = 1f;
    protected float momentOfLastTargetCheck;

    protected const float BurstDuration = 2f;
    protected const float TimeBetweenBursts = .7f;
    protected float momentOfStartOfMostRecentBurst = float.MinValue;


    //
    //
    //member properties
    //
    private int remainingRounds;

    private RRParticipant currentTarget = null;
    private Transform currentTargetTransform;
    private bool targetFoundToAimAt = false;


    private float momentOfLastFocusOnTargetTimerReset;
    private bool stopEnemyFromFiringRightAfterSpawning;
    private float timeOfSpawn;

    //used to store the result of the player tag checks when shooting a projectile at a rraven car
    private RaycastHit lineOfSightForAdvancedCarResult;

    //when we want to hit a player, this is how long they have to remain in a straight line away from us in order for us to actually deal damage to them
    private float distanceFromPlayerTargetForMaxFocusingTime;
    //the lowest time the AI has to focus on a player in order to deal damage to them
    private const float MinTimeToFocusOnPlayerActorInOrderToHit = 3f;
    //the max time the AI has to focus on a player in order to deal damage
    private const float MaxTimeToFocusOnPlayerActorInOrderToHit = 4f;

    private float BulletTracerLength = 300f;


    public AIProjectileWeaponCombatController()
    {
        //aim slightly below the target's origin
        LocalTargetOffset = new Vector3(0f, -0.1f, 0f);
    }


    /// <summary>
    /// Updates the loop.
    /// </summary>
    void Update()
    {
        //if the enemy needs to stop firing asap, if he just spawned
        if (stopEnemyFromFiringRightAfterSpawning)
        {
            //if this enemy has survived long enough
            if (Time.time - timeOfSpawn >= howLongToStopEnemyFromFiring)
            {
                //stop stopping this enemy from firing
                stopEnemyFromFiringRightAfterSpawning = false;
            }
            else
            {
                return;
            }
        }


        //gun wielder ai behavior
        GunWielderAIBehavior();
    }

    //disables the burst fire sound when this object is hidden
    void OnDisable()
    {
        if (myProjectileWeapon && myProjectileWeapon.fullAuto)
        {
            myProjectileWeapon.AutomaticLoopingFireSource.Stop();
        }
    }

    void OnEnable()
    {
        //if the enemy isn't allow to fire right away, and he gets re-enabled, set the global shouldn't-fire mechanism
        this.StopEnemyFromFiringRightAfterSpawning();
    }

    public override void StartupAIWeapon()
    {
        base.StartupAIWeapon();

        //setup rounds

        if (associatedActor.actorAISettings.InfiniteAmmo == true)
        {
            remainingRounds = int.MaxValue;
        }
        else
        {
            remainingRounds = StartingRounds;
        }


        //setup projectile finder zone
        projectileTargetFinderZone = associatedActor.UnchangingElements.myWeaponSelectScript.DetectZoneForAIProjectileWeapons;
        projectileTargetFinderZone.currentAIProjectileWeaponController = this;
        this.distanceFromPlayerTargetForMaxFocusingTime = projectileTargetFinderZone.GetComponent<BoxCollider>().bounds.size.z / 2;

        //cache relevant components
        myRayTraceProjectileWeapon = GetComponent<RayTraceProjectileWeapon>();

        myProjectileWeapon = GetComponent<ProjectileWeaponBase>();

        //set target turn value
        momentOfLastTargetCheck = Random.Range(0, TimeBetweenAutoTargetChecks);

        //make sure our AI doesn't start firing right after spawning
        this.StopEnemyFromFiringRightAfterSpawning();
    }


    protected void DamageObjectThatProjectileHit(Collider colliderThatProjectileHit)
    {
        HPColliderScript colliderThatWasHit = colliderThatProjectileHit.GetComponent<HPColliderScript>();
        if (colliderThatWasHit != null && colliderThatWasHit.HealthTracker != null)
        {
            generalCombatController.AttemptToDamageTarget(colliderThatProjectileHit, myProjectileWeapon);
        }
    }



    private void GunWielderAIBehavior()
    {
        if (OnlineMultiplayerController.onlineModeOn)
        {
            return;
        }
        var currentMission = RRGameMode.Current.CurrentMission;
        if (currentMission == null)
        {
            //we're not in the initialized phase of a playthrough
            return;
        }
        if (isWeaponStartedUp == false)
        {
            return;
        }
        //if gunner is in the post-wreck period of a mission, don't fire bullets until 3 seconds into mission
        if (currentMission.IsMissionParticipant(associatedActor) == true && currentMission.MissionTime <= howLongToStopEnemyFromFiring)
        {
            return;
        }
        if (associatedActor.currentCapabilityState != RRActor.CapabilityState.NORMAL)
        {
            //disable aiming and ready to fire status when we can't function, so when we start functioning up again, we need to get back into a ready to fire status, which gives the player more of a chance to hit us, when we're disabled.
            ResetFocusOnTargetTime();
            //stop firing bullet sound
            if (myProjectileWeapon.fullAuto)
            {
                myProjectileWeapon.AutomaticLoopingFireSource.Stop();
            }
            return;
        }

        //every x seconds (random range), scan for potential targets again.
        if (Time.time > momentOfLastTargetCheck + TimeBetweenAutoTargetChecks)
        {
            CheckForTargets();
        }

        //if a target was found
        if (targetFoundToAimAt)
        {
            //aim at him, in order to get a line of sight to him
            Vector3 vectorToTarget = ((currentTargetTransform.TransformPoint(LocalTargetOffset)) - bikeTransform.position);
            AdjustAimingAnimation(vectorToTarget);

            //if we're currently in the middle of shooting off a volly of bullets and not resting between shots and sufficient time has passed since npc's most recent bullet was fired...
            if (RestingBetweenBursts() == false && SufficientTimeSincePreviousBullet() == true)
            {
                //if we can see the npc target
                if (LineOfSightWithTarget(vectorToTarget))
                {
                    //shoot at him
                    ShootWeapon(vectorToTarget);
                }
                //if we can't see the npc target
                else
                {
                    //disable the npc-targeting system
                    ResetFocusOnTargetTime();
                }
            }
        }
        else
        {
            ResetFocusOnTargetTime();
        }

        if (myProjectileWeapon.fullAuto)
        {
            if (!associatedActor.HealthTracker.isAlive)
            {
                myProjectileWeapon.AutomaticLoopingFireSource.Stop();
            }
            if (!myProjectileWeapon.MuzzleFlashPrefab.isPlaying)
            {
                myProjectileWeapon.AutomaticLoopingFireSource.Stop();
            }
        }
    }

    //make our AI stop firing at the player for a certain period after spawning
    public void StopEnemyFromFiringRightAfterSpawning()
    {
        stopEnemyFromFiringRightAfterSpawning = true;
        timeOfSpawn = Time.time;
    }

    //scans for a potential npc to shoot at
    public void CheckForTargets()
    {
        //remember that we just checked for a potential target
        momentOfLastTargetCheck = Time.time;

        //scan the area for potential targets!
        int numberOfTargets = projectileTargetFinderZone.potentialTargets.Count;

        //it it detected at least one potential target
        if (numberOfTargets > 0)
        {
            //start using the aiming animation system
            if (usingAimingAnimationSys == false)
            {
                usingAimingAnimationSys = true;
                riderAnimScript.SetAimingGunToggle(true);
            }

            if (targetFoundToAimAt == false)
            {
                targetFoundToAimAt = true;
                momentOfMostRecentProjectileFire = Time.time;
            }

            //if he's got detected a single potential target
            if (numberOfTargets == 1)
            {
                currentTarget = projectileTargetFinderZone.potentialTargets[0];
            }
            //if he's detected multiple potential targets
            else
            {
                currentTarget = projectileTargetFinderZone.GetClosestRRParticipantToPosition(bikeTransform.position);
            }

            currentTargetTransform = currentTarget.VehicleTransform;
        }
        //if the he didn't detect any potential targets
        else
        {
            targetFoundToAimAt = false;

            //stop using the aiming animation system
            if (usingAimingAnimationSys == true)
            {
                usingAimingAnimationSys = false;

                riderAnimScript.SetAimingGunToggle(false);
            }
        }
    }


    private bool RestingBetweenBursts()
    {
        //if we're currently shooting a burst of bullets
        if (Time.time <= (momentOfStartOfMostRecentBurst + BurstDuration))
        {
            return false;
        }

        //when we're in rest time between bursts
        else
        {
            //if sufficient time has passed since the most recent burst
            if (Time.time > momentOfStartOfMostRecentBurst + BurstDuration + TimeBetweenBursts)
            {
                //start a new burst
                momentOfStartOfMostRecentBurst = Time.time;
                return false;
            }
            //if the bike still needs to wait between bursts
            else
            {
                return true;
            }
        }
    }

    //Delays a gun ai before the next time he can shoot, to regulate how rapidly he  shoots
    private bool SufficientTimeSincePreviousBullet()
    {
        return (Time.time > (momentOfMostRecentProjectileFire + myProjectileWeapon.minTimeBetweenShots));
    }


    //returns true if there's line of sight between the bike and its target
    private bool LineOfSightWithTarget(Vector3 vectorToTarget)
    {
        //find the distance to our current target
        float distanceToTarget = (currentTargetTransform.position - this.bikeTransform.position).magnitude;

        //test line of sight when our target is an RRActor
        if (currentTarget is RRActor)
        {
            return IsThereLineOfSightToRRActorTarget(vectorToTarget.normalized, distanceToTarget);
        }
        //test line of sight when our target is an rraven car
        else if (currentTarget is RRAdvancedCar)
        {
            return IsThereLineOfSightToRRAdvancedCarTarget(vectorToTarget.normalized, distanceToTarget);
        }
        return false;
    }


    //tests line of sight when target is an rractor
    private bool IsThereLineOfSightToRRActorTarget(Vector3 rayCastDirection, float distanceToTarget)
    {
        bool hasLineOfSight = !Physics.Raycast(bikeTransform.position, rayCastDirection, distanceToTarget, lineOfSightBlockingLayers);
        return hasLineOfSight;
    }


    //tests line of sight when target is an rraven car
    private bool IsThereLineOfSightToRRAdvancedCarTarget(Vector3 rayCastDirection, float distanceToTarget)
    {
        if (Physics.Raycast(bikeTransform.position, rayCastDirection, out lineOfSightForAdvancedCarResult, distanceToTarget, lineOfSightBlockingLayers))
        {
            RRCarReferences carReferences = lineOfSightForAdvancedCarResult.collider.GetComponent<RRCarReferences>();
            if (carReferences != null)
            {
                RRAdvancedCar rravenCarThatWasHit = carReferences.RRCar.GetComponent<RRAdvancedCar>();
                if (rravenCarThatWasHit != null)
                {
                    if (rravenCarThatWasHit == currentTarget)
                    {
                        return true;
                    }
                    else { return false; }
                }
                else { return false; }
            }
            else { return false; }
        }
        else
        {
            return true;
        }
    }


    private void ShootWeapon(Vector3 vectorToTarget)
    {
        //remember when we fired this shot
        momentOfMostRecentProjectileFire = Time.time;

        if (myProjectileWeapon is RayTraceProjectileWeapon)
        {
            if (myProjectileWeapon.fullAuto)
            {
                //fire off the looping bullet sound source, if it isn't already playing
                if (!myProjectileWeapon.AutomaticLoopingFireSource.isPlaying)
                {
                    myProjectileWeapon.AutomaticLoopingFireSource.RRPlay(true);
                }
            }
            else
            {
                //fire off the bullet sound source
                myProjectileWeapon.SingleShotFireAudioSources[0].RRPlay(true);
            }

            remainingRounds--;
            //give the weapon a nice muzzle flash
            myProjectileWeapon.MuzzleFlashPrefab.Play();
            //begin recoil animation
            PlayTweakedRecoilAnimation();
        }

        //find out if we actually connect with our target
        if (currentTarget.IsPlayer)
        {
            //if our target is in front of us, we don't want our AI to adjust for the target's position to hit, because if he's in front, he has enough time to escape soon enough
            if (TargetIsInFrontOfUs(3f))
            {
                ResetFocusOnTargetTime();
                RaytraceShootAtEnvironmentButDontDoDamage(vectorToTarget);
            }
            //if our target is not in front of us, the gunner will adjust his aim to hit the player
            else
            {
                if (FocusingOnPlayerForLongEnoughToActuallyHit())
                {
                    ActuallyHitRRActorTarget(vectorToTarget);
                    ResetFocusOnTargetTime();
                }
                else
                {
                    RaytraceShootAtEnvironmentButDontDoDamage(vectorToTarget);
                }
            }
        }
        //if our target is a non-player actor and we hit him this go-around
        else if (UnityEngine.Random.value < this.PercentChanceOfHittingAITargetOnAGivenShot)
        {
            if (currentTarget is RRActor)
            {
                ActuallyHitRRActorTarget(vectorToTarget);
            }
            else if (currentTarget is RRAdvancedCar)
            {
                ActuallyHitRRAdvancedCarTarget(vectorToTarget);
            }
        }
        //if our target is a non-player actor but we miss him this go-around
        else
        {
            RaytraceShootAtEnvironmentButDontDoDamage(vectorToTarget);
        }


        //if we don't have rounds left, drop weapon on ground and give us a new one.
        if (remainingRounds <= 0)
        {
            associatedActor.UnchangingElements.myWeaponSelectScript.DropCurrentlySelectedOutOfAmmoWeaponFromInventory();
            //give him a weapon
            associatedActor.UnchangingElements.myWeaponSelectScript.AttemptToAcquireNewWeapon(Manager<RROverseer>.Instance.SkillTreeData.StartingWeaponPrefabs.Pipe, true);
            riderAnimScript.SetAimingGunToggle(false);
            if (myProjectileWeapon.fullAuto)
            {
                myProjectileWeapon.AutomaticLoopingFireSource.Stop();
            }
        }
    }

    private void PlayTweakedRecoilAnimation()
    {
        if (myProjectileWeapon.fullAuto)
        {
            if (Random.Range(0, 3) == 0)
            {
                riderAnimScript.GunRecoil(myProjectileWeapon.RecoilAnimationPercent * .25f);
            }
        }
        else
        {
            riderAnimScript.GunRecoil(myProjectileWeapon.RecoilAnimationPercent);
        }
    }


    private bool TargetIsInFrontOfUs(float zOffset)
    {
        return (this.bikeTransform.InverseTransformPoint(this.currentTargetTransform.position)).z > zOffset;
    }

    private bool FocusingOnPlayerForLongEnoughToActuallyHit()
    {
        float timeToFocusOnPlayerActorInOrderToHit = ((Vector3.Distance(bikeTransform.position, currentTargetTransform.position) / distanceFromPlayerTargetForMaxFocusingTime) * MaxTimeToFocusOnPlayerActorInOrderToHit);
        timeToFocusOnPlayerActorInOrderToHit = Mathf.Max(timeToFocusOnPlayerActorInOrderToHit, MinTimeToFocusOnPlayerActorInOrderToHit);
        return (Time.time > (momentOfLastFocusOnTargetTimerReset + timeToFocusOnPlayerActorInOrderToHit));
    }


    public void ResetFocusOnTargetTime()
    {
        momentOfLastFocusOnTargetTimerReset = Time.time;
    }


    private void RaytraceShootAtEnvironmentButDontDoDamage(Vector3 vectorToTarget)
    {
        RaycastHit hit;
        //shoot at the ground, pavement, or anything that's not the npc actor we're targeting
        if (Physics.Raycast(myProjectileWeapon.WeaponTip.position, vectorToTarget, out hit, myRayTraceProjectileWeapon.RayTraceDistance, nonRiderShootableLayers))
        {
            Manager<ImpactEffectsManager>.Instance.CreateImpactEffect(myRayTraceProjectileWeapon.bulletRayTraceSubstanceTag, hit.collider.GetComponent<TAGSubstance>(), hit.transform, hit.point, Quaternion.LookRotation(hit.normal));
        }
    }

    private void ActuallyHitRRActorTarget(Vector3 vectorToTarget)
    {
        Collider colliderThatProjectileWillHit;
        colliderThatProjectileWillHit = (currentTarget as RRActor).RiderAttributes.mainBodyCollider;

        //create the visual hit effect
        Manager<ImpactEffectsManager>.Instance.CreateImpactEffect(myRayTraceProjectileWeapon.bulletRayTraceSubstanceTag, colliderThatProjectileWillHit.GetComponent<TAGSubstance>(), colliderThatProjectileWillHit.transform, colliderThatProjectileWillHit.transform.position , Quaternion.LookRotation(vectorToTarget.normalized));

        //damage the target
        DamageObjectThatProjectileHit(colliderThatProjectileWillHit);
    }
    private void ActuallyHitRRAdvancedCarTarget(Vector3 vectorToTarget)
    {
        RaycastHit hit;
        //shoot at the ground, pavement, or actual rravencar target
        if (Physics.Raycast(myProjectileWeapon.WeaponTip.position, vectorToTarget, out hit, myRayTraceProjectileWeapon.RayTraceDistance, nonRiderShootableLayers))
        {
            Manager<ImpactEffectsManager>.Instance.CreateImpactEffect(myRayTraceProjectileWeapon.bulletRayTraceSubstanceTag, hit.collider.GetComponent<TAGSubstance>(), hit.transform, hit.point, Quaternion.LookRotation(hit.normal));

            //damage the target
            DamageObjectThatProjectileHit(hit.collider);
        }
    }

    private void CreateBulletTracer(Vector3 positionOfTarget)
    {
        //cache a reference to the raytrace projectile weapon's bullet tracer prefab
        LineRenderer newBulletTracer = (myProjectileWeapon as RayTraceProjectileWeapon).bulletTracerPrefab;
        if (newBulletTracer != null)
        {
            //create a new bullet tracer using the raytrace weapon's tracer prefab
            newBulletTracer = BradaNo.Tools.Manager<RRSpawnPool>.Instance.Spawn(newBulletTracer, true) as LineRenderer;
            //set a slight offset to the end-points of the bullet tracer, to make it visible when a player is driving near an AI riding another bike							
            newBulletTracer.SetPosition(0, newBulletTracer.transform.InverseTransformPoint(myProjectileWeapon.WeaponTip.position));
            Vector3 endOfTracerMinusRotationAngleOffset = myProjectileWeapon.WeaponTip.position + (myProjectileWeapon.WeaponTip.forward * BulletTracerLength);
            newBulletTracer.SetPosition(1, newBulletTracer.transform.InverseTransformPoint(endOfTracerMinusRotationAngleOffset) );

            //parent the bullet tracer undet the bike
            newBulletTracer.transform.parent = bikeTransform;
        }
        else
        {
            PDLogger.LogWarning (this, "Bullet tracer prefab not found for weapon " + this.name );
        }
    }

    private void AdjustAimingAnimation(Vector3 vectorToTarget)
    {
        Vector3 vectorToTargetInBikeSpace = bikeTransform.InverseTransformDirection(vectorToTarget.normalized);
        bool faceLeft = vectorToTargetInBikeSpace.x < 0;
        float percentFacingFacingToRear = vectorToTargetInBikeSpace.z;
        float percentFacingUp = vectorToTargetInBikeSpace.y;

        //here, we give our animator the necessary values to calculate how the gun is pointed, but we don't actually use the vector to target that the animator gives to actually shoot the gun, as the aims are somewhat different.
        riderAnimScript.SetGunAimDirectionForAIControlledActors(faceLeft, percentFacingFacingToRear, percentFacingUp);

    }
}
