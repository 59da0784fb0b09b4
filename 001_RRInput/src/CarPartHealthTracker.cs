/*
 * Tracks damage to one breakable piece of a car and swaps its intact mesh for a damaged one,
 * optionally knocking that damaged mesh off the car. Initialization climbs the hierarchy to find
 * the car's collider script, health tracker and rigidbody, then checks the damaged mesh against
 * the chosen DamageMeshType. Hits arrive through DamageDealtAttempt, which throttles them and
 * passes negative amounts to SubtractFromCurrentHealth, where a three-state machine decides when
 * to show the damaged mesh and when to detach it. Detaching moves the mesh to a shared container
 * and either lets physics throw it or animates it by hand for five seconds; ResetHealthScript puts
 * the part back intact.
 */
using System.Collections;
using UnityEngine;
using BradaNo.Tools;

public class CarPartHealthTracker : HealthTracker
{
    [SerializeField]
    [Tooltip("The amount of health we should start with.")]
    private float initialHP = 90;
    [SerializeField]
    [Tooltip("What happens when the HP of this piece of the car reaches zero. Does it simply display the damaged mesh with no behavior? Does it create a damaged mesh that immediately falls off the car? Does it create a damaged mesh that has its own HP, which won't fall off of the car until its own hp goes to zero?")]
    private DamageMeshType damageMeshType;
    public GameObject damagedMesh;
    [SerializeField]
    [Tooltip("When the damaged mesh falls off we activate these gameObjects(Things inside the vehicle usually that were not visible before), like exposed wires or boxes of drugs in the trunk, etc.")]
    private GameObject[] gameObjectsToActivateWhenMeshFallsOff;

    protected Rigidbody damagedMeshRigidbody;
    private CarHealthTracker mainCarHealthScriptForGunDamage;
    private CarMainColliderScript mainCarColliderScript;
    protected Rigidbody carRigidbody;
    private Collider thisCollider;
    private CarPartHealthTracker[] childCarPartHealthTrackers;

    /// <summary>
    /// Shared by every car part: it is created on the first detach and reused, so all fallen meshes
    /// gather under one object.
    /// </summary>
    private static Transform damagedMeshContainer;

    /// <summary>
    /// Starts at UNDAMAGED_MESH_ONCAR, the enum's zero value; once NO_MESHES_LEFT_TO_DEAL_WITH is
    /// reached, all damage is ignored until ResetHealthScript runs.
    /// </summary>
    private CarPartDamagedState currentDamageState;

    /// <summary>
    /// Compared with the traffic manager's active car mesh list using greater-than, so at 30
    /// entries one more physics part is still allowed and the list can reach 31.
    /// </summary>
    private const int MaxRigidbodyCarPartsAllowedInTheScene = 30;
    private const float TimeForNonRigidbodyDamagedPartToMove = 5f;
    private const float NonRigidbodyDamagedPartDrag = .2f;
    private const float NonRigidbodyDamagedPartInitSpinSpeed = 900f;
    private const float NonRigidbodyDamagedPartAngularDrag = .5f;
    private const float MaxYCarPartVelocity = 5f;

    /// <summary>
    /// Copied from Physics.gravity during initialization and used only by the hand-driven fall
    /// animation.
    /// </summary>
    Vector3 GravityAccelerationForNonRigidbodyDamagedPart;

    public enum DamageMeshType : int
    {
        NO_DAMAGE_MESH_BEHAVIOR,
        RIGIDBODY_DAMAGE_MESH_WITHOUT_HP,
        RIGIDBODY_DAMAGE_MESH_WITH_HP
    }

    public enum CarPartDamagedState : int
    {
        UNDAMAGED_MESH_ONCAR,
        DAMAGED_MESH_ONCAR,
        NO_MESHES_LEFT_TO_DEAL_WITH
    }

    public CarPartDamagedState DamageState
    {
        get { return currentDamageState; }
    }

    public CarPartHealthTracker()
    {
    }

    /// <summary>
    /// Returns false only when an assigned damaged mesh fails validation: it has a rigidbody but no
    /// collider, or it lacks the rigidbody that a falling type needs.
    /// </summary>
    protected override bool AttemptRRInitializeHealthTracker(RRParticipant participant)
    {
        base.AttemptRRInitializeHealthTracker(participant);

        // Replaces the inspector value with 1, so the clamps in AddToCurrentHealth and
        // SubtractFromCurrentHealth cap health at 1 and any hit of 1 or more breaks the intact
        // mesh.
        initialHP = 1;
        CurrentHealth = initialHP;

        FindCarThatThisPartBelongsTo(transform);
        thisCollider = GetComponent<Collider>();
        GravityAccelerationForNonRigidbodyDamagedPart = Physics.gravity;

        if (damagedMesh != null)
        {
            if (damagedMesh.GetComponent<Rigidbody>() != null)
            {
                damagedMeshRigidbody = damagedMesh.GetComponent<Rigidbody>();
                if (!damagedMesh.GetComponent<Collider>())
                {
                    PDLogger.LogError(damagedMesh, $"Asset-Our damaged mesh {damagedMesh.name} on our car doesn't have a collider component! It needs that if it's going to be able to fall off of this car and bounce around!");
                    RRUtility.ErrorPause();
                    return false;
                }
            }
            else if (damageMeshType != DamageMeshType.NO_DAMAGE_MESH_BEHAVIOR)
            {
                PDLogger.LogError(damagedMesh, $"Asset-The behavior you're selected for the car part {name} requires a rigidbody on our damaged mesh but none is found!");
                RRUtility.ErrorPause();
                return false;
            }
        }
        else
        {
            if (damageMeshType != DamageMeshType.NO_DAMAGE_MESH_BEHAVIOR)
            {
                PDLogger.LogError(this, $"Asset-No damaged mesh found for car part {name} yet the damaged mesh type says there should be!");
                RRUtility.ErrorPause();
            }

            // With no damaged mesh the part counts as finished from the start, so
            // SubtractFromCurrentHealth ignores every hit and never touches the null mesh.
            currentDamageState = CarPartDamagedState.NO_MESHES_LEFT_TO_DEAL_WITH;
        }

        // GetComponentsInChildren also returns this component; the fall-off paths turn off this
        // part's collider first, so the child sweep skips it.
        childCarPartHealthTrackers = gameObject.GetComponentsInChildren<CarPartHealthTracker>();

        return true;
    }

    /// <summary>
    /// Kill credit belongs to the whole car, so it is passed to the car's health tracker; a part
    /// without one does nothing.
    /// </summary>
    public override void ClaimCreditForKill(RRActor ourAttackingActor, float timeCreditClaimedFor, MeleeCombatScript.KillType howAmIBeingKilled)
    {
        if (mainCarHealthScriptForGunDamage != null)
        {
            mainCarHealthScriptForGunDamage.ClaimCreditForKill(ourAttackingActor, timeCreditClaimedFor, howAmIBeingKilled);
        }
    }

    /// <summary>
    /// Collision damage has no attacker, so it always takes the full-damage path in
    /// DamageDealtAttempt.
    /// </summary>
    public void DamageDealtAttemptFromCarCollision(float damageWeWantToTakeOff)
    {
        DamageDealtAttempt(damageWeWantToTakeOff, null);
    }

    public override bool DamageDealtAttempt(float damageWeWantToTakeOff, GameObject attacker, Collider colliderThatWasHit = null, WeaponBase weaponDoingDamage = null, bool isCritAttack = false, bool isDamageReduced = false)
    {
        // Hits within half a second of the last accepted one are dropped, but the method still
        // returns true.
        if (Time.time > momentOfLastDamageDealt + .5f)
        {
            momentOfLastDamageDealt = Time.time;

            if (attacker != null && mainCarHealthScriptForGunDamage != null)
            {
                RRActor actor = attacker.GetComponent<RRActor>();

                if (actor != null)
                {
                    // When the attacker's current weapon is a ray-traced gun, the car takes the
                    // full damage and this part only 8% of it: a 25-point shot removes 25 from the
                    // car and 2 from the part.
                    WeaponBase playerWeaponSelected = actor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected;
                    if (playerWeaponSelected != null && playerWeaponSelected.GetComponent<RayTraceProjectileWeapon>() != null)
                    {
                        mainCarHealthScriptForGunDamage.DamageDealtAttempt(damageWeWantToTakeOff, attacker, colliderThatWasHit);
                        SubtractFromCurrentHealth((-damageWeWantToTakeOff) * .08f);

                        return true;
                    }
                }
            }

            // Any other hit, car collisions included, goes wholly to the part; the amount is
            // negated because SubtractFromCurrentHealth adds its argument.
            SubtractFromCurrentHealth((-damageWeWantToTakeOff));
        }

        return true;
    }


    /// <summary>
    /// Detaches the part whatever its health: it hides the parent's renderer and this collider,
    /// drops a rigidbody damaged mesh, and marks the part finished. Unlike the collision-flag path
    /// in SubtractFromCurrentHealth, it leaves CurrentHealth unchanged.
    /// </summary>
    public void PartShouldPopOffImmediately()
    {
        GetComponent<Collider>().enabled = false;
        transform.parent.GetComponent<Renderer>().enabled = false;
        if (damageMeshType == DamageMeshType.RIGIDBODY_DAMAGE_MESH_WITH_HP || damageMeshType == DamageMeshType.RIGIDBODY_DAMAGE_MESH_WITHOUT_HP)
        {
            damagedMesh.GetComponent<Renderer>().enabled = true;
            MakeAssociatedDamagedMeshFallOff();
        }

        currentDamageState = CarPartDamagedState.NO_MESHES_LEFT_TO_DEAL_WITH;
    }

    /// <summary>
    /// Restores the intact look: the damaged mesh is active but hidden, the parent renderer and hit
    /// collider are on, and any damaged rigidbody is made kinematic and non-interpolated with its
    /// DamagedCarPart timer off. Parts with no damaged mesh return early and keep their current
    /// state.
    /// </summary>
    public void ResetHealthScript()
    {
        initialHP = 1;
        if (damagedMesh == null) // Sometimes there is no damaged mesh, don't spam the console with an error, just do nothing
        {
            return;
        }

        if (!damagedMesh.activeInHierarchy)
        {
            damagedMesh.SetActive(true);
        }

        currentDamageState = CarPartDamagedState.UNDAMAGED_MESH_ONCAR;
        CurrentHealth = initialHP;
        thisCollider.enabled = true;
        damagedMesh.GetComponent<Renderer>().enabled = false;
        transform.parent.GetComponent<Renderer>().enabled = true;
        if (damagedMeshRigidbody != null)
        {
            damagedMesh.GetComponent<Collider>().enabled = false;
            damagedMeshRigidbody.isKinematic = true;
            damagedMeshRigidbody.interpolation = RigidbodyInterpolation.None;
            damagedMesh.layer = RRUtility.GetHighestSetBit(Manager<RRTrafficManager>.Instance.NoMotionBlurLayer);
            DamagedCarPart damagedMeshScript = damagedMeshRigidbody.GetComponent<DamagedCarPart>();
            if (damagedMeshScript == null)
            {
                PDLogger.LogWarning(damagedMeshRigidbody, "This damaged mesh rigidbody doesn't have a DamagedMeshScript");
                return;
            }
            damagedMeshScript.enabled = false;
        }
    }

    public override void AddToCurrentHealth(float hpToAdd)
    {
        // Healing is capped at initialHP, which is 1 after initialization.
        CurrentHealth = Mathf.Clamp(CurrentHealth + hpToAdd, 0, initialHP);
    }

    /// <summary>
    /// Checks this transform, then each ancestor in turn, for CarMainColliderScript, and caches the
    /// car's health tracker, rigidbody and collider script from the first match.
    /// </summary>
    private void FindCarThatThisPartBelongsTo(Transform currentTransformToCheck)
    {
        if (currentTransformToCheck.GetComponent<CarMainColliderScript>() != null)
        {
            if (currentTransformToCheck.GetComponent<CarHealthTracker>() != null)
            {
                mainCarHealthScriptForGunDamage = currentTransformToCheck.GetComponent<CarHealthTracker>();
            }
            else
            {
                PDLogger.LogWarning(this, $"Asset-No main car health script found on car {currentTransformToCheck.name}");
            }

            // This is purely for better damaged mesh physics.
            if (currentTransformToCheck.GetComponent<Rigidbody>() != null)
            {
                carRigidbody = currentTransformToCheck.GetComponent<Rigidbody>();
            }

            mainCarColliderScript = currentTransformToCheck.GetComponent<CarMainColliderScript>();

        }
        else
        {
            if (currentTransformToCheck.parent != null)
            {
                FindCarThatThisPartBelongsTo(currentTransformToCheck.parent);
            }
            else
            {
                // If the root is reached without finding a car, this component is disabled.
                PDLogger.LogWarning(this, $"Asset-No car found for our car part {name} to belong to! Car parts need to be on cars! Disabling script!");
                enabled = false;
                RRUtility.ErrorPause();
            }
        }
    }

    /// <summary>
    /// Removes all health from any car parts attached as children
    /// whose hitbox/damage colliders are still enabled.
    /// </summary>
    private void RemoveAllHpFromCarPartChildren()
    {
        for (int i = 0; i < childCarPartHealthTrackers.Length; i++)
        {
            CarPartHealthTracker currentCarPart = childCarPartHealthTrackers[i];
            Collider colliComponent = currentCarPart.GetComponent<Collider>();
            if (colliComponent != null && colliComponent.enabled)
            {
                // A value of -3000 drives any still-enabled child to zero at once, which breaks it
                // and may drop its own damaged mesh as well; children whose collider is already
                // off are finished and are skipped.
                currentCarPart.SubtractFromCurrentHealth(-3000f);
            }
        }
    }

    protected override void SubtractFromCurrentHealth(float hpToSubtract)
    {
        if (currentDamageState == CarPartDamagedState.NO_MESHES_LEFT_TO_DEAL_WITH)
        {
            return;
        }

        // The argument is added, so callers pass negative numbers: health 1 with -0.8 becomes 0.2,
        // and with -10 it clamps to 0.
        CurrentHealth = Mathf.Clamp(CurrentHealth + hpToSubtract, 0, initialHP);

        // When the car's collider script raises this flag, the part is stripped in one step
        // whatever its health or stage.
        if (mainCarColliderScript.carPartsInvolvedInCollisionShouldPopOffImmediately)
        {
            CurrentHealth = 0;
            thisCollider.enabled = false;
            transform.parent.GetComponent<Renderer>().enabled = false;
            damagedMesh.GetComponent<Renderer>().enabled = true;
            if (damageMeshType == DamageMeshType.RIGIDBODY_DAMAGE_MESH_WITH_HP || damageMeshType == DamageMeshType.RIGIDBODY_DAMAGE_MESH_WITHOUT_HP)
            {
                MakeAssociatedDamagedMeshFallOff();
            }

            currentDamageState = CarPartDamagedState.NO_MESHES_LEFT_TO_DEAL_WITH;
        }
        else if (CurrentHealth <= 0)
        {
            // First break: the damaged mesh replaces the intact one, and DamageMeshType decides
            // what follows.
            if (currentDamageState == CarPartDamagedState.UNDAMAGED_MESH_ONCAR)
            {
                transform.parent.GetComponent<Renderer>().enabled = false;
                damagedMesh.GetComponent<Renderer>().enabled = true;
                if (damageMeshType == DamageMeshType.RIGIDBODY_DAMAGE_MESH_WITH_HP)
                {
                    currentDamageState = CarPartDamagedState.DAMAGED_MESH_ONCAR;
                    // The damaged mesh stays on the car at health 80, a second stage that must
                    // reach zero before the mesh falls.
                    CurrentHealth = 80;
                }
                else if (damageMeshType == DamageMeshType.RIGIDBODY_DAMAGE_MESH_WITHOUT_HP)
                {
                    // Turning off the collider before the fall also keeps this part out of the
                    // child sweep.
                    thisCollider.enabled = false;
                    MakeAssociatedDamagedMeshFallOff();
                    currentDamageState = CarPartDamagedState.NO_MESHES_LEFT_TO_DEAL_WITH;
                }
                else if (damageMeshType == DamageMeshType.NO_DAMAGE_MESH_BEHAVIOR)
                {
                    thisCollider.enabled = false;
                    currentDamageState = CarPartDamagedState.NO_MESHES_LEFT_TO_DEAL_WITH;
                }
            }
            else if (currentDamageState == CarPartDamagedState.DAMAGED_MESH_ONCAR && damageMeshType == DamageMeshType.RIGIDBODY_DAMAGE_MESH_WITH_HP)
            {
                thisCollider.enabled = false;
                MakeAssociatedDamagedMeshFallOff();
                currentDamageState = CarPartDamagedState.NO_MESHES_LEFT_TO_DEAL_WITH;
            }
        }
    }

    protected virtual void MakeAssociatedDamagedMeshFallOff()
    {
        RemoveAllHpFromCarPartChildren();
        // Read before reparenting, so a thrown mesh starts with the car's motion.
        Vector3 carVelocity = carRigidbody.velocity;

        if (damagedMeshContainer == null)
        {
            GameObject newDamagedMeshContainer;
            if (OnlineMultiplayerController.onlineModeOn)
            {
                // Online, the container lives under the multiplayer controller; offline, it lives
                // under the scene's dynamic object container.
                newDamagedMeshContainer = OnlineMultiplayerController.Instance.gameObject.AddNewChild("Damaged Meshes");
            }
            else
            {
                newDamagedMeshContainer = Manager<RRSceneManager>.Instance.DynamicObjectContainer.AddNewChild("Damaged Meshes");
            }
            damagedMeshContainer = newDamagedMeshContainer.transform;
        }

        // Reparenting detaches the mesh from the car, so it stops following the car.
        damagedMesh.transform.parent = damagedMeshContainer;

        if (ConditionsPermitRigidbodyCarPartsToFallOff())
        {
            damagedMesh.GetComponent<Collider>().enabled = true;
            damagedMesh.layer = RRUtility.GetHighestSetBit(Manager<RRTrafficManager>.Instance.DamageLayer);
            // Registering the mesh counts it against the physics cap; DamagedCarPart removes it
            // again when its timer runs out.
            Manager<RRTrafficManager>.Instance.activeCarMeshList.Add(damagedMesh);
            DamagedCarPart damagedMeshScript = damagedMeshRigidbody.GetComponent<DamagedCarPart>();
            if (damagedMeshScript == null)
            {
                PDLogger.LogWarning(damagedMeshRigidbody, "This damaged mesh rigidbody doesn't have a DamagedMeshScript");
            }
            else
            {
                damagedMeshScript.enabled = true;
            }

            damagedMeshRigidbody.isKinematic = false;
            damagedMeshRigidbody.interpolation = RigidbodyInterpolation.Interpolate;
            damagedMeshRigidbody.velocity = carVelocity;
            damagedMeshRigidbody.AddTorque(Random.onUnitSphere * 7f, ForceMode.VelocityChange);
            // The push points from the car's centre toward this part, scaled by 5: a part 2 units
            // right of centre gains 10 units per second outward, on top of the car's velocity.
            damagedMeshRigidbody.AddForce((transform.position - carRigidbody.position) * 5, ForceMode.VelocityChange);
        }
        else if (damagedMeshRigidbody && damagedMesh.activeInHierarchy)
        {
            // Without permission for physics, a coroutine fakes the flight; it needs the rigidbody
            // to move the mesh.
            StartCoroutine(MakeDamagedMeshFlyOffCarByMovingItsTransform(damagedMeshRigidbody, carVelocity));
        }

        // Hidden contents are revealed whichever path ran.
        ActivateHiddenGameObjects();
    }

    /// <summary>
    /// Will do a series of checks allowing the part to move freely(or simulated with a tweening script) or not.
    /// </summary>
    private bool ConditionsPermitRigidbodyCarPartsToFallOff()
    {
        if (Manager<RROverseer>.Instance.isTrailerBuild)
        {
            return true;
        }

        if (OnlineMultiplayerController.onlineModeOn)
        {
            if (!QualitySettingsManager.CurrentQualityLevel.highQualityCollisions || Manager<RRTrafficManager>.Instance.activeCarMeshList.Count > MaxRigidbodyCarPartsAllowedInTheScene)
            {
                return false;
            }

            return true;
        }

        if (RRGameMode.Current.Players.Count > 1 ||
            RRSceneExtensions.IsCurrent(RRScene.ImminentDeath) ||
            !QualitySettingsManager.CurrentQualityLevel.highQualityCollisions ||
            Manager<RRTrafficManager>.Instance.activeCarMeshList.Count > MaxRigidbodyCarPartsAllowedInTheScene)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Moves the mesh along a hand-computed arc with gravity, horizontal drag and decaying spin for
    /// five seconds, then deactivates it.
    /// </summary>
    private IEnumerator MakeDamagedMeshFlyOffCarByMovingItsTransform(Rigidbody damagedMeshToMakeMove, Vector3 velocityOfCarAtTimeOfImpact)
    {
        // Get a force to do an initial force, moving the mesh away from the car. 
        float momentOfCoroutineStart = Time.time;
        Vector3 initialForceAwayFromCar = (damagedMeshToMakeMove.transform.position - carRigidbody.position) * 5;
        // Get the max velocity
        float yVelOfCarImpact = velocityOfCarAtTimeOfImpact.y;
        if (velocityOfCarAtTimeOfImpact.y < 0)
        {
            // Downward car motion becomes a quarter of its size in upward motion.
            yVelOfCarImpact = Mathf.Abs(velocityOfCarAtTimeOfImpact.y) * 0.25f;
        }
        // Because min(y, a random value in 3.5 to 5) is then clamped to at least 5, the vertical
        // part always comes out as 5. Example: a car velocity of (10, -8, -2) gives (7, 5, 3),
        // since x and z are clamped to 3 through 7 and so are always positive.
        Vector3 modifiedVelocityOfCarAtTimeOfImpact = new Vector3(Mathf.Clamp(velocityOfCarAtTimeOfImpact.x, 3, 7), Mathf.Clamp(Mathf.Min(yVelOfCarImpact, Random.Range(MaxYCarPartVelocity, 3.5f)), MaxYCarPartVelocity, 10), Mathf.Clamp(velocityOfCarAtTimeOfImpact.z, 3, 7));

        // Do one initial movement to give the velocity the extra jolt.
        Vector3 currentVelocity = modifiedVelocityOfCarAtTimeOfImpact + initialForceAwayFromCar + GravityAccelerationForNonRigidbodyDamagedPart * Time.deltaTime;
        Vector3 rotationAxis = Random.onUnitSphere;
        float currentSpinSpeed = NonRigidbodyDamagedPartInitSpinSpeed;

        while (Time.time < momentOfCoroutineStart + TimeForNonRigidbodyDamagedPartToMove)
        {
            // Each frame gravity is added and horizontal speed shrinks by about 20% per second.
            currentVelocity += GravityAccelerationForNonRigidbodyDamagedPart * Time.deltaTime - new Vector3(currentVelocity.x, 0, currentVelocity.z) * NonRigidbodyDamagedPartDrag * Time.deltaTime;
            damagedMeshRigidbody.position += currentVelocity * Time.deltaTime;

            // Spin starts at 900 degrees per second about a random axis and loses about half its
            // rate each second.
            currentSpinSpeed -= (currentSpinSpeed) * NonRigidbodyDamagedPartAngularDrag * Time.deltaTime;
            damagedMeshRigidbody.rotation *= Quaternion.Euler(rotationAxis * currentSpinSpeed * Time.deltaTime);
            yield return null;
        }

        // After the five seconds the mesh is deactivated rather than destroyed, so
        // ResetHealthScript can reactivate it.
        damagedMeshRigidbody.gameObject.SetActive(false);
    }

    private void ActivateHiddenGameObjects()
    {
        // Each listed object is switched on only if it is not already active in the hierarchy.
        for (int i = 0; i < gameObjectsToActivateWhenMeshFallsOff.Length; i++)
        {
            GameObject currentGameObject = gameObjectsToActivateWhenMeshFallsOff[i];
            if (!currentGameObject.activeInHierarchy)
            {
                currentGameObject.SetActive(true);
            }
        }
    }

}
