using UnityEngine;
using BradaNo.Tools;
using UnityEngine.Networking;
using Object = UnityEngine.Object;

// ReSharper disable once CheckNamespace
public class PlayerGrapplingHookCombatController : PlayerRayTraceProjectileWeaponCombatController
{
    //NOTES:
    //
    // ATTACH METHODS:
    // AttachTetherViaAutoAim()
    // AttachTetherViaRayCast()
    // MakeOnlineShotHappenOnOtherClients();
    // 
    // CREATE ROPE METHODS:
    // CreateLooseRope()
    // CreateRopeOnMissedShot()
    // 
    // DETACH METHODS:
    // ReleaseAttachedTether()
    // 

    [Tooltip("When we have a loose rope (cosmetic purposes only), the links that make it up will be of this layer so they'll collide appropriately")]
    public GameObject CosmeticRope;

    public PhysicMaterial cosmeticRopePhysicalMaterial;

    [Tooltip(
        "This mesh represents the actual tether of our grappling hook (using the new system where the tether plays nice with our motion blur script.)")]
    public Transform grapplingHookTetherMesh;

    [SerializeField]
    [Tooltip(
        "One of these audio sources will play when our grappling hook is fired and attaches to something made of stone/concrete")]
    private AudioSource[] ShootAndAttachStoneAudioSources;

    [SerializeField]
    [Tooltip(
        "One of these audio sources will play when our grappling hook is fired and attaches to something made of metal")]
    private AudioSource[] ShootAndAttachMetalAudioSources;

    [Tooltip("One of these audio sources will play when our grappling hook is fired and hits nothing.")]
    [SerializeField]
    private AudioSource[] ShootAndMissAudioSources;

    [SerializeField]
    [Tooltip("This will play when we attach and our tether reels the player in.")]
    private AudioSource ReelLineInAudioSource;

    [Tooltip("This will play when we detach our grappling hook from a surface.")]
    [SerializeField]
    private AudioSource DetachGrappleAudioSource;

    [Tooltip(
        "When our actor is this far away, or farther, from the thing he's tethering to, the maximum tethered force will be applied.")]
    public float DistanceForMaxTetheredRealInForce = 60f;

    [Tooltip(
        "How much force our grappling hook tether will apply on our actor. This will be independent of our actor's mass.")]
    public float MaxTetheredActorReelInForce = 60f;

    [Tooltip(
        "How much force our grappling hook tether will apply to the thing our actor is tethered to (example: another rider). This will be dependent on the thing's mass.")]
    public float MaxTetheredOtherObjectReelInForce = 600f;

    private GrapplingHookState currentGrapplingHookState;

    private float momentOfLastShotAttempt;

    private Transform thingCurrentlyTetheredTo;

    private Rigidbody rigidbodyOfThingCurrentlyTetheredTo;

    private RRBike bikeCurrentlyTetheredTo;

    //Note: 'cosmetic' ropes are ropes we create when our grappling hook is detached from a surface, in which case this object persists independently and 
    //serves as a very brief cosmetic rope that moves independently from the player.
    private QuickRope2 myCosmeticDynamicObjectTether;

    //Note: these variables are used to affect the mesh and cosmetics of the grappling hook and reel mechanism.

    private float tetherLinkMass = 0.00001f;
    private float maxLinksPerCosmeticRope = 70;
    private float linkDrag = 0.15f;
    private float linkBreakForce = 0.2f;
    private float ropeWidth = 0.04f;

    //This is the endpoint of the above cosmetic rope (for managing that rope)
    private GameObject cosmeticTetherEndpoint;

    public bool multiplayerGrappleToNonRider;

    public PlayerGrapplingHookCombatController()
    {
        tetherStartPointOffsetFromBikeCenter = new Vector3(0, 0.28f + 0.09f, 0);
    }

    protected override void Update()
    {
        if (!RROverseer.IsGameplayModeActive)
        {
            return;
        }

        if (!IsWeaponStartedUp)
        {
            PDLogger.LogWarning(this,
                "Setup-A weapon script is doing its Update() but somehow hasn't been started up. Disabling this script now.");
            enabled = false;
            return;
        }

        base.Update();
        GrapplingHookUpdateBehavior();
    }

    private void FixedUpdate()
    {
        if (!RROverseer.IsGameplayModeActive)
        {
            return;
        }

        if (currentGrapplingHookState == GrapplingHookState.TETHERED)
        {
            if (bikeCurrentlyTetheredTo != null &&
                bikeCurrentlyTetheredTo.IsKnockedOffBike)
            {
                ReleaseAttachedTether();
            }
            else if (thingCurrentlyTetheredTo != null)
            {
                ApplyTetheredForce();
            }
            else if (!multiplayerGrappleToNonRider)
            {
                ReleaseAttachedTether();
            }

            //If multiplayerGrappleToNonrider, nothing happens here because, well, we grappled to a helicopter or something and we're not applying forces.
        }
    }

    public override void StartupWeapon()
    {
        if (associatedPlayer.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.INFINITE_NITRO_AND_JUMP ||
            associatedPlayer.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.SPEEDRACER)
        {
            infiniteAmmo = true;
            RemainingRounds = 999;
            StartingRounds = 999;
        }

        base.StartupWeapon();
        grapplingHookTetherMesh.parent = associatedPlayer.actor.Bike.rrBikeAttributes.transform;

        if (transform.parent != null)
        {
            //This is in local space
            grapplingHookTetherMesh.position = transform.parent.TransformPoint(tetherStartPointOffsetFromBikeCenter);
        }
        else
        {
            Debug.Log("grappling hook transform parent is null for some reason");
            RRUtility.ErrorPause();
        }

        grapplingHookTetherMesh.GetComponent<MeshRenderer>().enabled = false;

        momentOfLastShotAttempt = Time.time + timePlayerHasToWaitBeforeHeCanFireRightAfterHePullsOutWeapon;
        currentGrapplingHookState = GrapplingHookState.RELOADING;
    }

    public void GrapplingHookUnselected()
    {
        if (currentGrapplingHookState == GrapplingHookState.TETHERED)
        {
            CreateLooseRope();
            ReleaseAttachedTether();
        }
    }

    /// <summary>
    /// This is a method where we do things like move the grappling hook tether. If we fire the grappling hook, and we don't hit anything, the tether stays
    /// in the firing position until the overall grappling hook animation completes. 
    /// </summary>
    private void GrapplingHookUpdateBehavior()
    {
        if (currentGrapplingHookState == GrapplingHookState.READY_TO_FIRE)
        {
            StartCoroutine(CheckForGrapplingHookFire());
        }
        else if (currentGrapplingHookState == GrapplingHookState.TETHERED)
        {
            if (thingCurrentlyTetheredTo != null)
            {
                UpdateMeshTether();
                CheckForTetherRelease();
            }
            else if (multiplayerGrappleToNonRider)
            {
                MultiplayerUpdateMeshTether();
                CheckForTetherRelease();
            }
            else
            {
                ReleaseAttachedTether();
            }
        }
        else if (currentGrapplingHookState == GrapplingHookState.RELOADING)
        {
            if (Time.time > momentOfLastShotAttempt + projectileWeapon.minTimeBetweenShots)
            {
                currentGrapplingHookState = GrapplingHookState.READY_TO_FIRE;
            }
        }
    }

    private System.Collections.IEnumerator CheckForGrapplingHookFire()
    {
        if (
            (actorController.Fire.Pressed || actorController.AttackLeft.Pressed ||
             actorController.AttackRight.Pressed) &&
            associatedPlayer.actor.Bike.IsKnockedOffBike == false && RemainingRounds > 0)
        {
            momentOfLastShotAttempt = Time.time;
            currentGrapplingHookState = GrapplingHookState.RELOADING;

            projectileWeapon.MuzzleFlashPrefab.Play();
            riderAnimScript.GunRecoil(projectileWeapon.RecoilAnimationPercent);

            yield return new WaitForFixedUpdate();

            if (associatedPlayer.rrCamera != null)
            {
                AutoAimAndRayTraceFireGrapplingHook();

                //This is fine. It's intentional.
                var rrCameraCameraShake = associatedPlayer.rrCamera.CameraShake;
                if (rrCameraCameraShake != null)
                {
                    rrCameraCameraShake.DoShakeSimple(NumberOfCameraShakesPerShot,
                        new Vector3(0.2f, 0.5f, 1.1f), CameraShakeTranslateMultiplier, CameraShakeSpeed,
                        0.8f);
                }
            }
        }
    }

    //Note: in the same function call, we'll either attach to something in the world.
    protected void AutoAimAndRayTraceFireGrapplingHook()
    {
        var rayTraceWeapon = raytraceProjectileWeapon;

        //Test auto-aim tether.
        var rrCamera = associatedPlayer.rrCamera;
        var pixelBasedAutoAimRadius = rayTraceWeapon.autoAimCloseRangePxRadiusStandard * rrCamera.Camera.pixelWidth /
                                      1280f;
        var bestTarget = associatedPlayer.cameraPivot.GetBestEligibleAutoAimTarget(
            ((RayTraceProjectileWeapon) projectileWeapon).autoAimMode,
            pixelBasedAutoAimRadius, PlayerCameraPivot.AutoAimTargetType.GRAPPLING_HOOK_TARGET);

        if (bestTarget != null)
        {
            var trueCameraDirection = rrCamera.transform.forward;
            if (RayTraceFromPlayerApproxPosition(trueCameraDirection, bestTarget))
            {
                if (AttachTetherViaRayCast(trueCameraDirection))
                {
                    AttachTetherSounds();
                }
            }
            else
            {
                var trueDirectionToTarget = (bestTarget.position - rrCamera.transform.position).normalized;
                if (RayTraceFromPlayerApproxPosition(trueDirectionToTarget, bestTarget))
                {
                    if (AttachTetherViaRayCast(trueDirectionToTarget))
                    {
                        AttachTetherSounds();
                    }
                }
                else
                {
                    if (AttachTetherViaAutoAim(bestTarget, trueDirectionToTarget))
                    {
                        AttachTetherSounds();
                    }
                }
            }
        }
        else
        {
            var trueCameraDirection = rrCamera.transform.forward;
            if (RayTraceFromPlayerApproxPosition(trueCameraDirection, null))
            {
                if (AttachTetherViaRayCast(trueCameraDirection))
                {
                    AttachTetherSounds();
                }
            }
            else
            {
                CreateRopeOnMissedShot(trueCameraDirection);
                RRUtility.ChooseRandomAudioSource(ShootAndMissAudioSources).RRPlay();
            }
        }
    }

    private void AttachTetherSounds()
    {
        RRUtility.ChooseRandomAudioSource(ShootAndAttachStoneAudioSources).RRPlay();
        ReelLineInAudioSource.RRPlay();
    }

    private bool AttachTetherViaAutoAim(Transform targetHit, Vector3 directionToTarget)
    {
        Vector3 tetherTraceStartPosition;
        var actualBikePosition = associatedPlayer.actor.VehicleTransform.position;
        var directionFromBikeToTargetGameObject = actualBikePosition - targetHit.position;
        //The trace starts halfway between the target and our bike, and we look for the closest point on the target's bounds from there.
        tetherTraceStartPosition = targetHit.position +
                                   (directionFromBikeToTargetGameObject.magnitude * 0.5f *
                                    directionFromBikeToTargetGameObject.normalized);

        var helperScript = targetHit.GetComponent<AutoAimHelperScript>();
        if (helperScript != null)
        {
            targetHit = helperScript.AssociatedCollider.transform;
        }

        var collidingPoint = targetHit.GetComponent<Collider>().ClosestPointOnBounds(tetherTraceStartPosition);

        ImpactEffectsManager.Instance.CreateImpactEffect(raytraceProjectileWeapon.bulletRayTraceSubstanceTag,
            targetHit.GetComponent<TAGSubstance>(),
            targetHit, collidingPoint, Quaternion.LookRotation(directionToTarget));

        ApplyProjectileHitForce(directionToTarget, collidingPoint, targetHit.GetComponent<Rigidbody>());

        DamageObjectThatProjectileHit(targetHit.GetComponent<Collider>());


        return Tether(targetHit, collidingPoint, targetHit.GetComponent<Collider>());
    }

    private bool AttachTetherViaRayCast(Vector3 rayCastDirection)
    {
        var rayTraceHitTransform = rayTraceHitData.transform;

        ImpactEffectsManager.Instance.CreateImpactEffect(raytraceProjectileWeapon.bulletRayTraceSubstanceTag,
            rayTraceHitData.collider.GetComponent<TAGSubstance>(), rayTraceHitTransform,
            rayTraceHitData.point, Quaternion.LookRotation(rayTraceHitData.normal));

        //We'll need these since we won't be using the weapon's TraceAndDamage function in this case.
        ApplyProjectileHitForce(rayCastDirection, rayTraceHitData.point,
            rayTraceHitTransform.GetComponent<Rigidbody>());
        DamageObjectThatProjectileHit(rayTraceHitData.collider);

        if (rayTraceHitTransform != null)
        {
            return Tether(rayTraceHitTransform, rayTraceHitData.point, rayTraceHitData.collider);
        }

        //If we didn't hit anything, we return false so the tether doesn't attach to the world.
        return false;
    }

    private void CheckForTetherRelease()
    {
        if (OnlineMultiplayerController.onlineModeOn)
        {
            if (associatedPlayer.actor.multiplayerActorControl ==
                RRActor.MultiplayerActorControl.CONTROLLED_OVER_NETWORK)
            {
                return;
            }
        }

        if (actorController.Fire.Pressed || actorController.AttackLeft.Pressed ||
            actorController.AttackRight.Pressed)
        {
            CreateLooseRope();
            ReleaseAttachedTether();
        }
    }

    //Note: this will tell all other players on your computer to make a loose rope as well.
    public void CreateLooseRope()
    {
        if (currentGrapplingHookState != GrapplingHookState.TETHERED)
        {
            return;
        }

        if (OnlineMultiplayerController.onlineModeOn)
        {
            associatedPlayer.actor.myMultiplayerActorControllerScript.CallCmdReleaseTether();
        }

        DecrementRoundsRemaining();

        if (thingCurrentlyTetheredTo)
        {
            GameObject cosmeticTetherStart = new GameObject();
            cosmeticTetherStart.layer = CosmeticRope.layer;
            cosmeticTetherStart.name = "CurrentCosmeticTether";
            cosmeticTetherStart.transform.position = associatedPlayer.actor.VehicleTransform.position;

            if (cosmeticTetherEndpoint)
            {
                Destroy(cosmeticTetherEndpoint);
            }

            cosmeticTetherEndpoint = new GameObject();
            cosmeticTetherEndpoint.name = "currentCosmeticTetherEndPoint";
            if (Manager<RRSceneManager>.Instance)
            {
                cosmeticTetherStart.transform.SetParent(Manager<RRSceneManager>.Instance.DynamicObjectContainer
                    .transform);
                cosmeticTetherEndpoint.transform.SetParent(
                    Manager<RRSceneManager>.Instance.DynamicObjectContainer.transform);
            }

            cosmeticTetherEndpoint.transform.position =
                thingCurrentlyTetheredTo.TransformPoint(tetheredPointLocalPosition);

            //Now we'll set the maxLinksPerRope to a distance-based value.
            var ropeJointMass = Vector3.Distance(cosmeticTetherEndpoint.transform.position,
                                    cosmeticTetherStart.transform.position) / maxLinksPerCosmeticRope;

            if (myCosmeticDynamicObjectTether)
            {
                Destroy(myCosmeticDynamicObjectTether.gameObject);
            }

            //This rope is only cosmetic because its endpoint does not move from its position at this moment, and therefore there is no tracking involved...
            myCosmeticDynamicObjectTether = QuickRope2.CreateNewRope(cosmeticTetherStart, cosmeticTetherEndpoint,
                BasicRopeTypes.NoStiffening, ropeJointMass,
                RopeColliderType.ForLooseRopeCollisionOnly,
                ropeWidth, tetherLinkMass, linkDrag,
                20, true, linkBreakForce,
                cosmeticRopePhysicalMaterial);

            //We do this so the cosmetic ropes are flying in the same direction...
            if (thingCurrentlyTetheredTo)
            {
                var directionForCosmeticRope = bikeRigidbody.velocity.normalized *
                                               Mathf.Min(bikeRigidbody.velocity.magnitude, 50f);
                foreach (var cosmeticRopeLink in myCosmeticDynamicObjectTether.Joints)
                {
                    cosmeticRopeLink.GetComponent<Rigidbody>().velocity = directionForCosmeticRope;
                }
            }

            //Note: cosmetic ropes should always 'self-destruct', while ropes that go between two gameobjects meant to enact a physical pull of one thing or the other, such as an object and a player,
            //will be 'managed' and shouldn't self destruct, and therefore shouldn't have this script associated with them or this gameobject.
            var cosmeticRopeDestroyTime = cosmeticTetherStart.AddComponent<DestroyAfterTime>();
            cosmeticRopeDestroyTime.TimeBeforeDestroy = 5f;

            var endpointDestroyScript = cosmeticTetherEndpoint.AddComponent<DestroyAfterTime>();
            endpointDestroyScript.TimeBeforeDestroy = 5f;
        }
    }

    //Note: this is cosmetic-only. This just creates a loose rope. We ourselves will not be tethered at all and the space our tether would fly is cosmetically explored by the loose rope.
    private void CreateRopeOnMissedShot(Vector3 fireDirection)
    {
        DecrementRoundsRemaining();

        var ropeFlyDistance = 100f;
        var heightOffset = 1.2f;
        //Here, this is basically just a regular 'tether' for all intents and purposes except it isn't actually tethered to anything.
        GameObject cosmeticTetherStart = new GameObject();
        cosmeticTetherStart.layer = CosmeticRope.layer;
        cosmeticTetherStart.name = "CurrentCosmeticTether";
        cosmeticTetherStart.transform.position = associatedPlayer.actor.VehicleTransform.position +
                                                 associatedPlayer.actor.VehicleTransform.up *
                                                 heightOffset; //We add some height so it's visible

        if (cosmeticTetherEndpoint)
        {
            Destroy(cosmeticTetherEndpoint);
        }

        cosmeticTetherEndpoint = new GameObject("currentCosmeticTetherEndPoint");

        if (Manager<RRSceneManager>.Instance != null)
        {
            cosmeticTetherStart.transform.SetParent(
                Manager<RRSceneManager>.Instance.DynamicObjectContainer.transform);
            cosmeticTetherEndpoint.transform.SetParent(
                Manager<RRSceneManager>.Instance.DynamicObjectContainer.transform);
        }

        cosmeticTetherEndpoint.transform.position = associatedPlayer.actor.VehicleTransform.position +
                                                    (fireDirection * ropeFlyDistance);

        //Now we'll set the maxLinksPerRope to a distance-based value.
        var ropeJointMass = Vector3.Distance(cosmeticTetherEndpoint.transform.position,
                                cosmeticTetherStart.transform.position) / maxLinksPerCosmeticRope;

        if (myCosmeticDynamicObjectTether)
        {
            Destroy(myCosmeticDynamicObjectTether.gameObject);
        }

        //This rope is only cosmetic because its endpoint does not move from its position at this moment, and therefore there is no tracking involved...
        myCosmeticDynamicObjectTether = QuickRope2.CreateNewRope(cosmeticTetherStart, cosmeticTetherEndpoint,
            BasicRopeTypes.NoStiffening, ropeJointMass,
            RopeColliderType.None,
            ropeWidth, tetherLinkMass, linkDrag,
            20, true, linkBreakForce,
            cosmeticRopePhysicalMaterial);

        //This loop is used to get these cosmetic ropes on a missed shot to just float exactly in the direction we fire the round.
        for (var cosmeticRopeLinkCounter = 0;
            cosmeticRopeLinkCounter < myCosmeticDynamicObjectTether.Joints.Count;
            cosmeticRopeLinkCounter++)
        {
            myCosmeticDynamicObjectTether.Joints[cosmeticRopeLinkCounter].GetComponent<Rigidbody>().velocity =
                bikeRigidbody.velocity;

            //Now we'll give the links a little bit of decaying gravity, on the off chance we are shooting straight up while going slowly.
            if (cosmeticRopeLinkCounter != myCosmeticDynamicObjectTether.Joints.Count - 1)
            {
                var initialCosmeticRopeLinkForce = myCosmeticDynamicObjectTether.Joints[cosmeticRopeLinkCounter]
                    .AddComponent<ConstantForce>();
                initialCosmeticRopeLinkForce.force = (-Physics.gravity * 0.4f) *
                                                     myCosmeticDynamicObjectTether.Joints[cosmeticRopeLinkCounter]
                                                         .GetComponent<Rigidbody>().mass;
            }
        }

        //Note: cosmetic ropes should always 'self-destruct', while ropes that go between two gameobjects meant to enact a physical pull of one thing or the other, such as an object and a player,
        //will be 'managed' and shouldn't self destruct, and therefore shouldn't have this script associated with them or this gameobject.
        var cosmeticRopeDestroyTime = cosmeticTetherStart.AddComponent<DestroyAfterTime>();
        cosmeticRopeDestroyTime.TimeBeforeDestroy = 5f;

        var endpointDestroyScript = cosmeticTetherEndpoint.AddComponent<DestroyAfterTime>();
        endpointDestroyScript.TimeBeforeDestroy = 5f;
    }

    ///<summary>
    ///This function returns true if the attachment process was a success.
    ///It returns false if the attachment process was not successful.
    ///
    ///Note: this is the primary function to actually attach our player's tether when it connects to a "player" of some sort, including the world.
    ///
    ///This function will almost always be called from a ray trace function or from the auto aim ray trace function, and be called with information such as the thing we tethered to hit,
    /// where we tethered to it, and what collider we hit.
    /// </summary>
    private bool Tether(Transform thingToTetherTo, Vector3 tetherPoint, Collider targetHitCollider)
    {
        //-Set our hud to the hit target crosshair
        SetCurrentGUICrosshair(GUICrosshairHitTarget);

        //-Do some graphical stuff, such as animation and sounds
        riderAnimScript.SetAimingGunToggle(false);
        grapplingHookTetherMesh.GetComponent<MeshRenderer>().enabled = true;

        //-if we attach to the corpse of a deactivated player, we fly to his little "ragdoll" instead since this gameobject is dynamically attached to the ragdoll
        var victimHealthScript = targetHitCollider.GetComponent<HPColliderScript>();
        ActorHealthTracker victimHealthTracker = null;
        if (victimHealthScript != null)
        {
            victimHealthTracker = victimHealthScript.HealthTracker as ActorHealthTracker;
        }

        if (victimHealthTracker != null && !victimHealthTracker.isAlive &&
            victimHealthTracker.AssociatedActor.RiderAttributes.DEBUG_IsOptimized)
        {
            var rigidbodyCorpse = victimHealthTracker.AssociatedActor.GetRagdoll(false);
            if (rigidbodyCorpse != null)
            {
                //the thing we're tethering here to is a player ragdoll.
                thingToTetherTo = rigidbodyCorpse.ragdollRootBone.transform;
            }
        }

        //-Mark down which thing we're tethered to in case we fly to a player, and therefore need to re-locate that player's position during the Update() function
        //despite the observed target being a collider and moving extremities or something.
        thingCurrentlyTetheredTo = thingToTetherTo;

        //-Save the rigidbody this thing is tethered to.
        rigidbodyOfThingCurrentlyTetheredTo = DetermineRigidbodyOfThingWereTetheredTo(thingToTetherTo);

        //-Suppose we are using an online match. We call a function on the host that will make our shot happen on other peoples' computers.
        if (OnlineMultiplayerController.onlineModeOn)
        {
            if (rigidbodyOfThingCurrentlyTetheredTo == null)
            {
                //We didn't hit another player
                associatedPlayer.actor.myMultiplayerActorControllerScript
                    .CallCmdCallGrapplingHookShotOnOtherClientsThatDidNotHitAPlayer(tetherPoint);
            }
            else
            {
                var playerHitTriggerBox = rigidbodyOfThingCurrentlyTetheredTo.GetComponent<MultiplayerTriggerBox>();
                if (playerHitTriggerBox != null)
                {
                    if (playerHitTriggerBox.myPlayer_SyncPositionScript.AssociatedActor !=
                        OnlineMultiplayerController.Instance.localActorOnThisComputer)
                    {
                        //We hit another player.
                        NetworkInstanceId actorHitNetId = playerHitTriggerBox.myPlayer_SyncPositionScript
                            .GetComponent<NetworkIdentity>()
                            .netId;
                        associatedPlayer.actor.myMultiplayerActorControllerScript
                            .CallCmdCallGrapplingHookShotOnOtherClientsThatHitAPlayer(actorHitNetId);

                        bikeCurrentlyTetheredTo = playerHitTriggerBox.myPlayer_SyncPositionScript.AssociatedActor.Bike;
                    }
                }

                //Suppose we hit a ragdoll. We need to find the actor it's associated with since we are retaining a reference to the ragdoll's rigidbody 
                //and not to the ragdoll as a whole.
                var ragdollHierarchyStepper = rigidbodyOfThingCurrentlyTetheredTo.transform;
                while (ragdollHierarchyStepper != null)
                {
                    var actorFoundThroughRagdoll = ragdollHierarchyStepper.GetComponent<RRActor>();
                    if (actorFoundThroughRagdoll == null)
                    {
                        ragdollHierarchyStepper = ragdollHierarchyStepper.parent;
                    }
                    else
                    {
                        if (actorFoundThroughRagdoll == OnlineMultiplayerController.Instance.localActorOnThisComputer)
                        {
                            //this is a fail safe. The below func shoould never be called here.
                            break;
                        }

                        //We got 'em
                        NetworkInstanceId actorHitNetId =
                            actorFoundThroughRagdoll.GetComponent<NetworkIdentity>().netId;
                        associatedPlayer.actor.myMultiplayerActorControllerScript
                            .CallCmdCallGrapplingHookShotOnOtherClientsThatHitAPlayer(actorHitNetId);

                        bikeCurrentlyTetheredTo = actorFoundThroughRagdoll.Bike;
                        break;
                    }
                }
            }
        }

        tetheredPointLocalPosition = thingCurrentlyTetheredTo.InverseTransformPoint(tetherPoint);

        currentGrapplingHookState = GrapplingHookState.TETHERED;

        //-If we did not really connect with anyth
        if (!OnlineMultiplayerController.onlineModeOn && victimHealthTracker != null &&
            victimHealthTracker.isAlive)
        {
            CreateLooseRope();
            ReleaseAttachedTether();
            return false;
        }

        //-Success! We connected (in the case that we actually grappled to an enemy player like a normal person)
        return true;
    }

    private Rigidbody DetermineRigidbodyOfThingWereTetheredTo(Transform thingWereTetheredTo)
    {
        var thingRiderPart = thingWereTetheredTo.GetComponent<TAGRiderPart>();

        if (thingRiderPart != null && thingRiderPart.associatedRagdollRigidbody != null)
        {
            PDLogger.Log("Grappling hook attached to " + thingRiderPart.associatedRagdollRigidbody.name);
            return thingRiderPart.associatedRagdollRigidbody;
        }

        var thingRigidbody = thingWereTetheredTo.GetComponent<Rigidbody>();
        if (thingRigidbody != null)
        {
            return thingRigidbody;
        }

        //the object we hit does not have a rigidbody.
        return null;
    }

    private void UpdateMeshTether()
    {
        //Position++
        var tetherDirection = thingCurrentlyTetheredTo.TransformPoint(tetheredPointLocalPosition) -
                              grapplingHookTetherMesh.position;
        grapplingHookTetherMesh.rotation = Quaternion.LookRotation(tetherDirection.normalized);
        grapplingHookTetherMesh.localScale = new Vector3(grapplingHookTetherMesh.localScale.x,
            grapplingHookTetherMesh.localScale.y, tetherDirection.magnitude);
    }

    private void ApplyTetheredForce()
    {
        var directionOfTetherWithStart = associatedPlayer.actor.VehicleTransform.position +
                                         associatedPlayer.actor.VehicleTransform.TransformDirection(tetherStartPointOffsetFromBikeCenter) -
                                         thingCurrentlyTetheredTo.TransformPoint(tetheredPointLocalPosition);

        var lengthOfTetherCable = directionOfTetherWithStart.magnitude;


        var tetherForce = Mathf.Min(lengthOfTetherCable / DistanceForMaxTetheredRealInForce, 1f) *
                          MaxTetheredActorReelInForce;

        if (associatedPlayer.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.SPEEDRACER)
        {
            bikeRigidbody.AddForce(-directionOfTetherWithStart.normalized * tetherForce * 3f, ForceMode.Acceleration);
        }
        else
        {
            bikeRigidbody.AddForce(-directionOfTetherWithStart.normalized * tetherForce, ForceMode.Acceleration);
        }

        if (rigidbodyOfThingCurrentlyTetheredTo != null)
        {
            var tetherForceOnThingWereTetheredTo = Mathf.Min(lengthOfTetherCable / DistanceForMaxTetheredRealInForce, 1f)
                                                   * MaxTetheredOtherObjectReelInForce;
            rigidbodyOfThingCurrentlyTetheredTo.AddForce(directionOfTetherWithStart.normalized * tetherForceOnThingWereTetheredTo);
        }
    }

    public override void RRDeactuatePlayerCombatController()
    {
        ReelLineInAudioSource.Stop();

        grapplingHookTetherMesh.GetComponent<MeshRenderer>().enabled = false;

        base.RRDeactuatePlayerCombatController();
    }

    public void ReleaseAttachedTether()
    {
        currentGrapplingHookState = GrapplingHookState.READY_TO_FIRE;

        if (riderAnimScript != null)
        {
            riderAnimScript.SetAimingGunToggle(true);
        }

        ReelLineInAudioSource.Stop();
        DetachGrappleAudioSource.RRPlay();

        grapplingHookTetherMesh.GetComponent<MeshRenderer>().enabled = false;

        if (riderAnimScript != null)
        {
            if (!OnlineMultiplayerController.onlineModeOn || associatedPlayer.actor.multiplayerActorControl ==
                RRActor.MultiplayerActorControl.CONTROLLED_BY_THIS_COMPUTER)
            {
                //In a multiplayer game, we don't want to release the player's gui crosshair until the release has been confirmed on the server.
                SetCurrentGUICrosshair(GUICrosshairStandard);
            }
        }

        if (OnlineMultiplayerController.onlineModeOn)
        {
            multiplayerGrappleToNonRider = false;
            bikeCurrentlyTetheredTo = null;
            rigidbodyOfThingCurrentlyTetheredTo = null;
            thingCurrentlyTetheredTo = null;
        }
    }

    private void MultiplayerUpdateMeshTether()
    {
        //Position++
        var tetherDirection = pointForMultiplayerTether - grapplingHookTetherMesh.position;
        grapplingHookTetherMesh.rotation = Quaternion.LookRotation(tetherDirection.normalized);
        grapplingHookTetherMesh.localScale = new Vector3(grapplingHookTetherMesh.localScale.x,
            grapplingHookTetherMesh.localScale.y, tetherDirection.magnitude);
    }

    public void MakeOnlineShotHappenOnOtherClients(Transform playerToTetherToTransform, RRBike playerToTetherToBike)
    {
        //We do less effects since the shot is happening elsewhere.
        RRUtility.ChooseRandomAudioSource(ShootAndAttachStoneAudioSources).RRPlay();
        ReelLineInAudioSource.RRPlay();
        projectileWeapon.MuzzleFlashPrefab.Play();
        riderAnimScript.SetAimingGunToggle(false);
        grapplingHookTetherMesh.GetComponent<MeshRenderer>().enabled = true;

        thingCurrentlyTetheredTo = playerToTetherToTransform;
        bikeCurrentlyTetheredTo = playerToTetherToBike;
        rigidbodyOfThingCurrentlyTetheredTo = DetermineRigidbodyOfThingWereTetheredTo(playerToTetherToTransform);
        tetheredPointLocalPosition = playerToTetherToTransform.position - thingCurrentlyTetheredTo.position;
        currentGrapplingHookState = GrapplingHookState.TETHERED;
    }

    public void MakeMultiplayerShotHappenThatDidNotHitAPlayerOnOtherClients(Vector3 hitPoint)
    {
        //We do less effects since the shot is happening elsewhere.
        RRUtility.ChooseRandomAudioSource(ShootAndAttachStoneAudioSources).RRPlay();
        ReelLineInAudioSource.RRPlay();
        projectileWeapon.MuzzleFlashPrefab.Play();
        riderAnimScript.SetAimingGunToggle(false);
        grapplingHookTetherMesh.GetComponent<MeshRenderer>().enabled = true;

        //-This is where we'll attach our tether to
        pointForMultiplayerTether = hitPoint;

        currentGrapplingHookState = GrapplingHookState.TETHERED;

        //This is the first time we're explicitly recognizing this!
        multiplayerGrappleToNonRider = true;
    }

    //Note: this is called on all machines but only actually happens on machine where the actor is not actively controlled
    public void MultiplayerReleaseTether()
    {
        ReleaseAttachedTether();
    }

    public enum GrapplingHookState
    {
        READY_TO_FIRE,
        RELOADING,
        TETHERED
    }
}
