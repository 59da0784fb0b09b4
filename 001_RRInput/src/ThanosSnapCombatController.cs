/*
 * Drives the player's snapping gauntlet as a per-frame state machine: Update turns attack presses
 * into a snap, StuffToDoWhenSwitchingToThanosGauntlet enters the raised pose, and
 * DoSnapAnimationEvents performs the snap itself. The snap then chains two coroutines:
 * PickEnemiesToSnapAndThenCallTheFadeCoroutine picks about half of the eligible AI riders plus, by
 * chance, live players, and FadeEnemyDisperse credits, kills and fades them out. A static list
 * shared by every instance lets only one gauntlet snap at a time. An entry leaves that list after
 * the post-snap cooldown or when the move is cancelled.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using BradaNo.Tools;
public class ThanosSnapCombatController : PlayerCombatController{
    public enum GauntletState
    {
        READY_FOR_SNAP,
        RAISED,
        SNAPPING,
        JUST_SNAPPED
    }
    /// <summary>
    /// Shared by every instance: a gauntlet adds itself when its snap starts, and Update only
    /// starts a snap while the list is empty, so one snap runs at a time across all players.
    /// Entries leave in the JUST_SNAPPED case of Update after howLongBetweenSnaps or in
    /// CurrentMoveCancelled; while an entry stays, no gauntlet can snap.
    /// </summary>
    public static List<ThanosSnapCombatController> currentlySnappingGauntlets = new List<ThanosSnapCombatController>();
    public ThanosWeapon thanosWeapon;
    public Animator thanosWeaponAnimator;
    public AudioSource snapAudioSource;
    public Transform thumbTransform;
    public ThanosLight thanosLight;
    /// <summary>
    /// Set by ThanosWeapon when it fires its melee trigger and cleared by
    /// CallOpenHandTriggerCoroutine.
    /// </summary>
    public bool needToOpenHand;

    float howLongToWaitToDoSnapStuffAfterSlowingDownTime = 0.5f;
    float timePlayerRaisedGauntlet;
    /// <summary>
    /// Seconds, by Time.time, that the raised pose is held without a snap before Update lowers it.
    /// </summary>
    const float howLongToKeepGauntletRaised = 3;
    float timePlayerSnapped;
    /// <summary>
    /// Cooldown in Time.time seconds after a snap before this gauntlet leaves the shared list and
    /// may snap again.
    /// </summary>
    const float howLongBetweenSnaps = 1.5f;
    /// <summary>
    /// Polled by SlowDownTimeRightBeforeSnap; DoSnapAnimationEvents sets it to end the slow-down
    /// and restore normal time.
    /// </summary>
    bool stopSlowingDownTime;
    public GauntletState currentGauntletState;

    void Update()
    {
        bool attackPressedThisFrame = false;
        if (actorController.AttackLeft.Pressed || actorController.AttackRight.Pressed)
        {
            attackPressedThisFrame = true;
        }
        // A rider who has been snapped or knocked off the bike cannot start a snap, even while the
        // button is held.
        if (associatedPlayer.actor.Bike.SnappedByThanos || associatedPlayer.actor.Bike.IsKnockedOffBike)
        {
            attackPressedThisFrame = false;
        }
        // SNAPPING has no case here: it is left only through DoSnapAnimationEvents, which moves to
        // JUST_SNAPPED, or through CurrentMoveCancelled.
        switch (currentGauntletState)
        {
            case GauntletState.READY_FOR_SNAP:
                // The gate is checked before the add, so a second gauntlet pressing in the same
                // frame sees Count 1 and does not start.
                if (attackPressedThisFrame == true && currentlySnappingGauntlets.Count == 0)
                {
                    //Player has pressed snap button
                    currentlySnappingGauntlets.Add(this);
                    StartCoroutine(BeginSnap(false));
                }
                break;
            case GauntletState.RAISED:
                if (attackPressedThisFrame == true && currentlySnappingGauntlets.Count == 0)
                {
                    //Player has pressed snap button
                    currentlySnappingGauntlets.Add(this);
                    StartCoroutine(BeginSnap(true));
                }
                // Holding the raised pose longer than howLongToKeepGauntletRaised drops back to
                // READY_FOR_SNAP and plays the lowering animation on both the rider and the
                // gauntlet.
                if (Time.time - timePlayerRaisedGauntlet > howLongToKeepGauntletRaised)
                {
                    currentGauntletState = GauntletState.READY_FOR_SNAP;
                    associatedPlayer.actor.RiderAnim.ThanosTurnOffRaiseGauntletBool();
                    associatedPlayer.actor.RiderAnim.ThanosLowerGauntlet();
                    thanosWeaponAnimator.SetTrigger("LowerGauntlet");
                }
                break;
            case GauntletState.JUST_SNAPPED:
                if (Time.time - timePlayerSnapped > howLongBetweenSnaps)
                {
                    // Removal is guarded because CurrentMoveCancelled may already have taken this
                    // entry out.
                    if (currentlySnappingGauntlets.Contains(this) == true)
                        currentlySnappingGauntlets.Remove(this);
                    currentGauntletState = GauntletState.READY_FOR_SNAP;
                }
                break;
        }
    }

    /// <summary>
    /// Enters RAISED and stamps the time from which Update measures the raise timeout; the animator
    /// is enabled before the RaiseGauntlet trigger is set.
    /// </summary>
    public void StuffToDoWhenSwitchingToThanosGauntlet() 
    {
        thanosWeaponAnimator.enabled = true;
        associatedPlayer.actor.RiderAnim.ThanosRaiseGauntlet();
        thanosWeaponAnimator.SetTrigger("RaiseGauntlet");
        currentGauntletState = GauntletState.RAISED;
        timePlayerRaisedGauntlet = Time.time;
    }
    /// <summary>
    /// All of the work runs before the first yield, inside the StartCoroutine call in Update, so
    /// the state is already SNAPPING when Update continues. isRaised picks the snap-from-raised
    /// animations instead of the plain snap.
    /// </summary>
    IEnumerator BeginSnap(bool isRaised)
    {
        associatedPlayer.actor.RiderAnim.ThanosTurnOffRaiseGauntletBool();
        currentGauntletState = GauntletState.SNAPPING;
        if(isRaised == true)
        {
            associatedPlayer.actor.RiderAnim.ThanosSnapWhileGauntletIsRaised();
            thanosWeaponAnimator.SetTrigger("Gauntlet_SnapWhileShowing");
        }
        else
        {
            associatedPlayer.actor.RiderAnim.ThanosSnap();
            thanosWeaponAnimator.SetTrigger("SnapGauntlet");
        }
        yield return new WaitForSecondsRealtime(0.1f);
    }
    public IEnumerator PickEnemiesToSnapAndThenCallTheFadeCoroutine()
    {
        // Waits 0.75 seconds of scaled time after the snap before choosing victims.
        yield return new WaitForSeconds(0.75f);
        ReadOnlyCollection<AIBikeController> allAIBikeControllers = AIBikeController.AllInstances;
        List<AIBikeController> AIBikeControllersOfEnemiesToSnap = new List<AIBikeController>();
        List<AIBikeController> playerBikeControllers = new List<AIBikeController>();
        foreach (AIBikeController bikeController in allAIBikeControllers)
        {
            // Live players are set aside before the enabled, alive and on-bike checks and get
            // their own chance below; every other rider must be active, alive and on their bike.
            if(bikeController.Actor.IsPlayer == true && bikeController.Actor.HealthTracker.isAlive == true)
            {
                //snapping players takes a separate chance (below)
                playerBikeControllers.Add(bikeController);
                continue;
            }
            if(bikeController.isActiveAndEnabled == false)
                continue;
            if(bikeController.Actor.HealthTracker.isAlive == false)
                continue;
            if(bikeController.Actor.Bike.IsKnockedOffBike == true)
                continue;
            AIBikeControllersOfEnemiesToSnap.Add(bikeController);
        }
        // ShuffleList empties the list passed in, so its result must be assigned back.
        AIBikeControllersOfEnemiesToSnap = ShuffleList(AIBikeControllersOfEnemiesToSnap);
        // Keeps the first half of the shuffled list, rounded up: on 5 riders RemoveRange(2, 2)
        // removes indices 2 and 3 and keeps 3; on 4 it keeps 2. A single rider is always kept.
        if(AIBikeControllersOfEnemiesToSnap.Count > 1)
            AIBikeControllersOfEnemiesToSnap.RemoveRange(AIBikeControllersOfEnemiesToSnap.Count / 2, AIBikeControllersOfEnemiesToSnap.Count / 2);
        System.Random rnd = new System.Random();
        foreach (AIBikeController playerBikeController in playerBikeControllers)
        {
            int value = rnd.Next(1, 7);
            // Random.Range with int bounds returns 1 to 6, so only a 6 passes: a one-in-six chance
            // per live, on-bike player, and no chance while the debug flag
            // ThanosSnapCannotKillPlayer is set.
            if(Random.Range(1, 7) > 5 && RRDebug.ThanosSnapCannotKillPlayer == false && playerBikeController.Actor.HealthTracker.isAlive == true && playerBikeController.Actor.Bike.IsKnockedOffBike == false)
            {
                AIBikeControllersOfEnemiesToSnap.Add(playerBikeController);
                // Update reads SnappedByThanos to ignore this player's attack presses.
                playerBikeController.Actor.Bike.SnappedByThanos = true;
            }
        }
        // No fade coroutine is started when nobody was chosen.
        if(AIBikeControllersOfEnemiesToSnap.Count > 0)
        {
            StartCoroutine(FadeEnemyDisperse(AIBikeControllersOfEnemiesToSnap));
        }
    }
    /// <summary>
    /// If the rider is knocked off, nothing happens and the state stays as it was. Otherwise it
    /// ends any time slow-down, restores timeScale 1, plays shake, light, shockwave and sound,
    /// enters JUST_SNAPPED with a timestamp for the cooldown, and starts victim selection.
    /// </summary>
    public void DoSnapAnimationEvents()
    {
        if(associatedPlayer.actor.Bike.IsKnockedOffBike == true)
        {
            return;
        }
        stopSlowingDownTime = true;
        Time.timeScale = 1;
        CameraShakeScriptNoCoroutines cameraShake = associatedPlayer.rrCamera.CameraShake;
        cameraShake.DoShakeSimple(8, Vector3.one, 0.1f, 67.3f, 0.2f);
        thanosLight.StartLightFlash(thumbTransform, associatedPlayer.actor.Bike.bikeTransform);
        // The shockwave is parented to the thumb and its local position zeroed so it starts
        // exactly at the thumb transform.
        ParticleSystem createdParticleSystem = Instantiate(BradaNo.Tools.Manager<RROverseer>.Instance.GeneralData.ThanosSnockwave, thumbTransform);
        createdParticleSystem.Play();
        createdParticleSystem.transform.localPosition = Vector3.zero;
        snapAudioSource.Play();
        currentGauntletState = GauntletState.JUST_SNAPPED;
        timePlayerSnapped = Time.time;
        StartCoroutine(PickEnemiesToSnapAndThenCallTheFadeCoroutine());
    }
    /// <summary>
    /// Ramps Time.timeScale linearly from 1 toward 0.25 over 1.7 unscaled seconds, stepping every
    /// 0.02 real seconds; unscaled time and realtime waits keep the ramp's own pace independent of
    /// the slowdown it causes. Example: 0.85 seconds in, percentAlong is 0.5 and the scale is 1 -
    /// 0.75 * 0.5 = 0.625. If the loop runs out, the last value, just above 0.25, remains until
    /// DoSnapAnimationEvents sets it back to 1.
    /// </summary>
    IEnumerator SlowDownTimeRightBeforeSnap()
    {
        stopSlowingDownTime = false;
        float slowTimeScale = 0.25f;
        float timeFreezeStarted = Time.unscaledTime;
        float howLongToFreeze = 1.7f;
        float newTimeScale = 0;
        while (Time.unscaledTime - timeFreezeStarted < howLongToFreeze)
        {
            float percentAlong = (Time.unscaledTime - timeFreezeStarted) / howLongToFreeze;
            newTimeScale = 1 - ((1 - slowTimeScale) * percentAlong);
            Time.timeScale = newTimeScale;
            // Checked right after each step, so a stop takes effect within one 0.02 second tick
            // and leaves timeScale at 1.
            if (stopSlowingDownTime == true)
            {
                Time.timeScale = 1;
                yield break;
            }
            yield return new WaitForSecondsRealtime(0.02f);
        }
    }

    /// <summary>
    /// For every chosen rider it claims the kill for this player, starts pixel-dispersal particles
    /// on the body and on the hair or helmet, and deals 9999 damage. After 0.58 seconds it hides
    /// hair, drops carried weapons and fades the alpha of every collected material to zero over 0.3
    /// seconds.
    /// </summary>
    IEnumerator FadeEnemyDisperse(List<AIBikeController> listOfBikeControllersToSnap)
    {
        List<Material> materialsToFade = new List<Material>();
        for (int j = 0; j < listOfBikeControllersToSnap.Count; j++)
        {
            AIBikeController bikeController = listOfBikeControllersToSnap[j];
            ActorHealthTracker thanosFinishedOffAHealthTracker = (bikeController.Actor.HealthTracker as ActorHealthTracker);
            // Kill credit is claimed before the damage call at the end of this iteration.
            thanosFinishedOffAHealthTracker.ClaimCreditForKill(associatedPlayer.actor, 2, MeleeCombatScript.KillType.Thanos);
            //Get the body and all its materials
            SkinnedMeshRenderer bodyToFade = bikeController.Actor.RiderAttributes.bodyMeshRenderer;
            for (int i = 0; i < bodyToFade.materials.Length; i++)
            {
                Material material = bodyToFade.materials[i];
                // On THANOS riders, body slots whose shared material name contains the hide-hand
                // material's name are not faded; the shared name is compared, and the material at
                // the same index is what gets faded.
                if(bikeController.Actor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.THANOS)
                {
                    string hideHandMaterialName = bikeController.Actor.RiderAttributes.theranosHideHandMaterial.name;
                    string currentSharedMaterialName = bodyToFade.sharedMaterials[i].name;
                    if(currentSharedMaterialName.Contains(hideHandMaterialName))
                    {
                        //We don't fade the exo-suit, we remove it, so it doesn't need to be faded.
                        continue;
                    }
                }
                materialsToFade.Add(material);
            }
            ParticleSystem createdDownwardWaveDispersion = Instantiate(BradaNo.Tools.Manager<RROverseer>.Instance.GeneralData.ThanosDispersePixelsParticlePrefab, bodyToFade.gameObject.transform);
            var shape = createdDownwardWaveDispersion.shape;
            shape.shapeType = ParticleSystemShapeType.SkinnedMeshRenderer;
            shape.skinnedMeshRenderer = bodyToFade;
            createdDownwardWaveDispersion.Play();
            // Riders with no helmet get body particles only. THANOS and PC_MASTER_RACE riders fade
            // the hair mesh found through HairAnimatorReference on the helmet; others fade the
            // helmet's MeshRenderer.
            if(bikeController.Actor.helmet != null)
            {
                if(bikeController.Actor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.THANOS ||
                    bikeController.Actor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.PC_MASTER_RACE)
                {
                    SkinnedMeshRenderer hairMeshRenderer = bikeController.Actor.helmet.gameObject.GetComponent<HairAnimatorReference>().hairMeshRenderer;
                    foreach (Material material in hairMeshRenderer.materials)
                    {
                        materialsToFade.Add(material);
                    }
                    ParticleSystem hairCreatedDownwardWaveDispersion = Instantiate(BradaNo.Tools.Manager<RROverseer>.Instance.GeneralData.ThanosDispersePixelsParticlePrefab, hairMeshRenderer.gameObject.transform);
                    var hairMainModule = hairCreatedDownwardWaveDispersion.main;
                    // Head particles are capped at 100.
                    hairMainModule.maxParticles = 100;
                    var hairShape = hairCreatedDownwardWaveDispersion.shape;
                    hairShape.shapeType = ParticleSystemShapeType.SkinnedMeshRenderer;
                    hairShape.skinnedMeshRenderer = hairMeshRenderer;       
                    hairCreatedDownwardWaveDispersion.Play();         
                }
                else
                {
                    MeshRenderer helmetObjectToFade = bikeController.Actor.helmet.GetComponent<MeshRenderer>();
                    foreach (Material material in helmetObjectToFade.materials)
                    {
                        materialsToFade.Add(material);
                    }
                    ParticleSystem hairCreatedDownwardWaveDispersion = Instantiate(BradaNo.Tools.Manager<RROverseer>.Instance.GeneralData.ThanosDispersePixelsParticlePrefab, helmetObjectToFade.gameObject.transform);
                    var hairMainModule = hairCreatedDownwardWaveDispersion.main;
                    hairMainModule.maxParticles = 100;
                    var hairShape = hairCreatedDownwardWaveDispersion.shape;
                    hairShape.shapeType = ParticleSystemShapeType.MeshRenderer;
                    hairShape.meshRenderer = helmetObjectToFade;       
                    hairCreatedDownwardWaveDispersion.Play();         
                }
            }
            ActorHealthTracker thanosWeaponSnapDoesADamnTonOfDmgHealthTracker = (bikeController.Actor.HealthTracker as ActorHealthTracker);
            // The 9999 damage names this player's object as the source and the gauntlet as the
            // weapon.
            thanosWeaponSnapDoesADamnTonOfDmgHealthTracker.DamageDealtAttempt(9999, associatedPlayer.actor.gameObject, null, thanosWeapon);
        }
        // Materials are switched to Fade blend mode so the alpha changes below become visible.
        foreach (Material materialToFade in materialsToFade)
            materialToFade.ChangeRenderMode(StandardShaderUtils.BlendMode.Fade);   
        float timeToWaitBeforeFadingMeshes = 0.58f;
        yield return new WaitForSeconds(timeToWaitBeforeFadingMeshes);
        for (int k = 0; k < listOfBikeControllersToSnap.Count; k++)
        {
            AIBikeController bikeController = listOfBikeControllersToSnap[k];
            // Hair of these two profiles is hidden outright here, before the alpha fade begins.
            if(bikeController.Actor.helmet != null && (bikeController.Actor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.THANOS ||
                    bikeController.Actor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.PC_MASTER_RACE))
            {
                SkinnedMeshRenderer hairMeshRenderer = bikeController.Actor.helmet.gameObject.GetComponent<HairAnimatorReference>().hairMeshRenderer;
                hairMeshRenderer.enabled = false;    
            } 
            // Each non-null inventory slot of the victim is dropped through this controller's
            // weaponSelector, with the coroutines running on this controller.
            for (int i = 0; i < bikeController.Actor.UnchangingElements.myWeaponSelectScript.allWeaponsInInventory.Length; i++)
            {
                if(bikeController.Actor.UnchangingElements.myWeaponSelectScript.allWeaponsInInventory[i] != null)
                    StartCoroutine(weaponSelector.DropPhysicalWeaponObjectFromRidersBody(bikeController.Actor.UnchangingElements.myWeaponSelectScript.allWeaponsInInventory[i], 0));
            }
        }
        float fadeTime = 0.3f;
        float fadeTimer = 0f;
        while (fadeTimer < fadeTime)
        {
            foreach (Material materialToFade in materialsToFade)
            {
                Color materialColor = materialToFade.color;
                // Alpha falls linearly from 1 with scaled time: 0.15 seconds into the 0.3 second
                // fade it is (0.3 - 0.15) / 0.3 = 0.5.
                materialColor.a = (fadeTime - fadeTimer) / fadeTime;
                materialToFade.color = materialColor;
            }

            fadeTimer += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        // The loop stops once fadeTimer reaches 0.3, before alpha reaches 0, so this final pass
        // sets it to exactly 0.
        foreach (Material materialToFade in materialsToFade)
        {
            Color materialColor = materialToFade.color;
            materialColor.a = 0;
            materialToFade.color = materialColor;
        }
    }
    /// <summary>
    /// Builds a random order by moving a random remaining element from inputList to a new list
    /// until none are left; inputList is empty on return, and an empty input gives an empty result.
    /// </summary>
    List<E> ShuffleList<E>(List<E> inputList)
    {
        List<E> randomList = new List<E>();

        System.Random r = new System.Random();
        int randomIndex = 0;
        while (inputList.Count > 0)
        {
            randomIndex = r.Next(0, inputList.Count); //Choose a random object in the list
            randomList.Add(inputList[randomIndex]); //add it to the new, random list
            inputList.RemoveAt(randomIndex); //remove to avoid duplicates
        }

        return randomList; //return the new random list
    }
    /// <summary>
    /// Resets to READY_FOR_SNAP, clears the raise and lower animation state, and releases this
    /// controller's hold on the shared gate so other gauntlets can snap.
    /// </summary>
    public override void CurrentMoveCancelled()
    {
        associatedPlayer.actor.RiderAnim.ThanosTurnOffRaiseGauntletBool();
        associatedPlayer.actor.RiderAnim.ThanosResetLowerGauntlet();
        currentGauntletState = GauntletState.READY_FOR_SNAP;
        thanosWeaponAnimator.ResetTrigger("LowerGauntlet");
        if (currentlySnappingGauntlets.Contains(this) == true)
            currentlySnappingGauntlets.Remove(this);
    }

    /// <summary>
    /// Clears the flag ThanosWeapon set and pulses the OpenHand trigger.
    /// </summary>
    public void CallOpenHandTriggerCoroutine()
    {
        needToOpenHand = false;
        StartCoroutine(CallOpenHandTrigger());
    }
    /// <summary>
    /// The trigger is reset after 0.02 real seconds so an unconsumed trigger does not linger and
    /// fire later; real time keeps the pulse short while timeScale is lowered.
    /// </summary>
    IEnumerator CallOpenHandTrigger()
    {
        thanosWeaponAnimator.SetTrigger("OpenHand");
        yield return new WaitForSecondsRealtime(0.02f);
        thanosWeaponAnimator.ResetTrigger("OpenHand");
    }
}
