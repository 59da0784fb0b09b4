using System.Collections.Generic;
using UnityEngine;
using BradaNo.Tools;
using BradaNo.Tools.Input;

public class RRPlayer
{
    #region Constructors
    public RRPlayer() { }
    #endregion // Constructors

    #region Properties
    /// <summary>
    /// Is this participant initialized?
    /// After this is true, this participant is ready to be used.
    /// </summary>
    public bool IsRRInitialized { get; private set; }

    #region Unique rider settings
    private void initializeUniqueSettingsForCampaignRider()
    {
        switch (riderPrefab.playerProfile)
        {
            case RRRiderAttributes.PlayerProfile.HANS:
                actor.actorStats.combatDmgResistance -= 0.3f;
                actor.actorStats.actualMaxNitro = 5 * 1;
                actor.actorStats.actualMaxNitro = Mathf.Round(actor.actorStats.actualMaxNitro);
                actor.actorStats.currentMaxHealth *= 0.5f; //don't want this multiplied by stuff
                actor.actorStats.currentMaxHealth = Mathf.Round(actor.actorStats.currentMaxHealth);
                actor.actorStats.hasPowerShield = true;
                actor.actorStats.NitroGainMultiplier = 0.1f;
                break;
            case RRRiderAttributes.PlayerProfile.ZOMBIE:
                actor.actorStats.combatDmgResistance -= 0.3f;
                actor.actorStats.actualMaxNitro *= 0.25f; //cuz he doesn't have crafting or fetish
                this.actor.actorStats.actualMaxNitro = Mathf.Round(actor.actorStats.actualMaxNitro);
                actor.actorStats.currentMaxHealth *= 0.4f; //don't want this multiplied by stuff
                actor.actorStats.currentMaxHealth = Mathf.Round(actor.actorStats.currentMaxHealth);
                actor.actorStats.HealthGainMultiplier = 1.1f;
                break;
            case RRRiderAttributes.PlayerProfile.VANILLA_0: //nuria
                break;
            case RRRiderAttributes.PlayerProfile.SANTA:
                actor.hasJetBike = true;
                jetBike = actor.gameObject.AddComponent<RRJetBike>();
                actor.jetBike = jetBike;
                jetBike.RRInitialize(actor);
                actor.actorStats.currentMaxHealth *= 0.75f;
                actor.actorStats.currentMaxHealth = Mathf.Round(actor.actorStats.currentMaxHealth);
                actor.actorStats.actualMaxNitro *= 0.35f;
                actor.actorStats.actualMaxNitro = Mathf.Round(actor.actorStats.actualMaxNitro);
                break;

            case RRRiderAttributes.PlayerProfile.VANILLA_2: //skirk
                actor.actorStats.currentMaxHealth *= 0.5f;
                actor.actorStats.currentMaxHealth = Mathf.Round(actor.actorStats.currentMaxHealth);
                actor.actorStats.actualMaxNitro *= 1.15f;
                actor.actorStats.actualMaxNitro = Mathf.Round(actor.actorStats.actualMaxNitro);
                actor.actorStats.CurrentNitro = actor.actorStats.actualMaxNitro;
                actor.actorStats.MoneyGainMultiplier += 0.5f;
                actor.actorStats.ExperienceMultiplier += 0.25f;
                break;

            case RRRiderAttributes.PlayerProfile.VANILLA_1: //lex
                actor.actorStats.currentMaxHealth *= 1.25f;
                actor.actorStats.currentMaxHealth = Mathf.Round(actor.actorStats.currentMaxHealth);
                actor.actorStats.actualMaxNitro *= 0.75f;
                actor.actorStats.actualMaxNitro = Mathf.Round(actor.actorStats.actualMaxNitro);
                actor.actorStats.CurrentNitro = actor.actorStats.actualMaxNitro;
                actor.actorStats.currentCritChargeRate *= 1.15f;
                break;

            case RRRiderAttributes.PlayerProfile.VANILLA_3: //nicole
                actor.actorStats.currentMaxHealth *= 0.75f;
                actor.actorStats.currentMaxHealth = Mathf.Round(actor.actorStats.currentMaxHealth);
                actor.actorStats.currentCritChargeRate *= 0.5f;
                break;

            case RRRiderAttributes.PlayerProfile.NO_GUNS:
                actor.actorStats.actualMaxNitro *= 1.15f;
                actor.actorStats.actualMaxNitro = Mathf.Round(actor.actorStats.actualMaxNitro);
                actor.actorStats.CurrentNitro = actor.actorStats.actualMaxNitro;
                break;
            case RRRiderAttributes.PlayerProfile.STUN_MAN:
                actor.actorStats.currentMaxHealth *= 0.8f;
                actor.actorStats.currentMaxHealth = Mathf.Round(actor.actorStats.currentMaxHealth);
                actor.actorStats.CurrentNitro = actor.actorStats.actualMaxNitro;
                actor.actorStats.currentCritChargeRate += 0.4f;
                actor.actorStats.currentCritDamageMultiplier += 0.5f;
                break;
            case RRRiderAttributes.PlayerProfile.ONE_HEALTH_GROWING:
                actor.actorStats.currentMaxHealth = 25f;
                break;
            case RRRiderAttributes.PlayerProfile.SHOVEL_KNIGHT:
                actor.actorStats.currentMaxHealth *= 0.75f;
                actor.actorStats.crashDmgResistance += -0.15f;
                actor.actorStats.combatDmgResistance += 0.1f;
                break;
            case RRRiderAttributes.PlayerProfile.CRY_BABY_ONE_ARM:
                actor.actorStats.currentMaxHealth *= 0.75f;
                actor.actorStats.currentMaxHealth = Mathf.Round(actor.actorStats.currentMaxHealth);
                actor.actorStats.actualMaxNitro *= 0.8f;
                actor.actorStats.actualMaxNitro = Mathf.Round(actor.actorStats.actualMaxNitro);
                actor.actorStats.currentAttackDamageMultiplier *= 1.25f;
                break;
            case RRRiderAttributes.PlayerProfile.SPEEDRACER:
                actor.actorStats.currentMaxHealth *= 1.5f;
                actor.actorStats.currentMaxHealth = Mathf.Round(actor.actorStats.currentMaxHealth);
                actor.Bike.bikeHasInfiniteNitro = true;
                break;
            case RRRiderAttributes.PlayerProfile.NO_DROPS_MAN:
                actor.actorStats.currentMaxHealth *= 0.95f;
                actor.actorStats.currentMaxHealth = Mathf.Round(actor.actorStats.currentMaxHealth);
                actor.actorStats.actualMaxNitro *= 0.95f;
                actor.actorStats.actualMaxNitro = Mathf.Round(actor.actorStats.actualMaxNitro);
                break;
            case RRRiderAttributes.PlayerProfile.HALLOWEEN:
                actor.actorStats.currentMaxHealth *= 1.35f;
                actor.actorStats.currentMaxHealth = Mathf.Round(actor.actorStats.currentMaxHealth);
                actor.actorStats.actualMaxNitro *= 1.15f;
                actor.actorStats.actualMaxNitro = Mathf.Round(actor.actorStats.actualMaxNitro);
                break;

            case RRRiderAttributes.PlayerProfile.NO_SKILL_TREE:
                actor.actorStats.currentMaxHealth *= 1.25f;
                actor.actorStats.currentMaxHealth = Mathf.Round(actor.actorStats.currentMaxHealth);
                actor.actorStats.actualMaxNitro *= 1.15f;
                actor.actorStats.actualMaxNitro = Mathf.Round(actor.actorStats.actualMaxNitro);
                actor.actorStats.currentCritChargeRate += 0.25f;
                break;
            case RRRiderAttributes.PlayerProfile.ONLY_GUNS:
                break;
            case RRRiderAttributes.PlayerProfile.NO_HEALTH_GAIN:
                actor.actorStats.currentMaxHealth = 500f;
                break;
            case RRRiderAttributes.PlayerProfile.NO_HEALTH:
                actor.actorStats.currentMaxHealth = 25f; //apparently being less than one is useless
                break;
            case RRRiderAttributes.PlayerProfile.INFINITE_NITRO_AND_JUMP:
                actor.actorStats.currentMaxHealth *= 0.4f;
                actor.Bike.bikeHasInfiniteNitro = true;
                actor.Bike.infiniteJumpJetsForBike = true;
                break;
            case RRRiderAttributes.PlayerProfile.CAPTAIN_AMERICA:
                actor.actorStats.actualMaxNitro *= 1.15f;
                actor.actorStats.actualMaxNitro = Mathf.Round(actor.actorStats.actualMaxNitro);
                break;
            case RRRiderAttributes.PlayerProfile.THANOS:
                actor.actorStats.currentMaxHealth *= 0.95f;
                actor.actorStats.currentMaxHealth = Mathf.Round(actor.actorStats.currentMaxHealth);
                actor.actorStats.actualMaxNitro *= 1.15f;
                actor.actorStats.actualMaxNitro = Mathf.Round(actor.actorStats.actualMaxNitro);
                break;
            case RRRiderAttributes.PlayerProfile.PC_MASTER_RACE:
                break;

        }
    }
    #endregion // Unique rider settings

    /// <summary>
    /// This participants associated player.
    /// </summary>
    public int playerIndex;
    /// <summary>
    /// This participants associated actor.
    /// </summary>
    public RRActor actor;

    /// <summary>
    /// Whether the player is riding the bike (not knocked off it).
    /// </summary>
    public bool userIsControllingBike { get { return actor != null && !actor.IsKnockedOffBike; } }

    /// <summary>
    /// Puts the player's bike at a place and rotation once, as the network says it is.
    /// </summary>
    public void SetRotationOnlyOnce(Vector3 position, Vector3 forward, Quaternion rotation)
    {
        actor.Bike.bikeTransform.position = position;
        actor.Bike.bikeTransform.rotation = rotation;
    }

    /// <summary>
    /// This participants stats.
    /// </summary>
    public PlayerStats stats;
    /// <summary>
    /// This participants health.
    /// </summary>
    public PlayerHealthTracker health;

    /// <summary>
    /// This participants camera.
    /// </summary>
    public RRCamera rrCamera;
    /// <summary>
    /// This participants camPivot
    /// </summary>
    public PlayerCameraPivot cameraPivot;
    /// <summary>
    /// This participant's audio listener
    /// </summary>
    public AudioListener audioListener;

    /// <summary>
    /// This participants HUD.
    /// </summary>
    public RRHUD rrHUD;
    /// <summary>
    /// The HUD camera used for this participant.
    /// </summary>
    public Camera hudCamera;

    /// <summary>
    /// This participants post mission HUD.
    /// </summary>
    public RRPostMissionHUD postMissionHUD;

    /// <summary>
    /// This participant's Bike prefab variant.
    /// </summary>
    public RRBikeAttributes bikePrefab;
    /// <summary>
    /// This participant's Rider prefab variant.
    /// </summary>
    public RRRiderAttributes riderPrefab;
    public Helmet helmetPrefab;
    /// <summary>
    /// The player's Jet Bike.
    /// </summary>
    public RRJetBike jetBike;

    /// <summary>
    /// default to keyboard and mouse
    /// </summary>
    public InputSource inputSource = InputSource.MouseAndKeyboard;

    /// <summary>
    /// All of the characters without any skills associated with them
    /// </summary>
    public List<RRRiderAttributes.PlayerProfile> RiderNamesWithNoSkills = new List<RRRiderAttributes.PlayerProfile>();

    /// <summary>
    /// A list of weapon names to keep track of weapons acquired for this player.
    /// </summary>
    private List<string> weaponsAcquiredNames = new List<string>();
    #endregion // Properties

    #region Functions
    /// <summary>
    /// Initialize this participant.
    /// </summary>
    /// <param name="actorPrefab">Prefab for the actor this participant should spawn.</param>
    /// <param name="playerIndex">Index of player.</param>
    /// <returns>Success</returns>
    public bool RRInitializePlayer(RRActor actorPrefab, int playerIndex)
    {
        if (IsRRInitialized)
        {
            return true;
        }
        RiderNamesWithNoSkills.Add(RRRiderAttributes.PlayerProfile.NO_SKILL_TREE);
        RiderNamesWithNoSkills.Add(RRRiderAttributes.PlayerProfile.HALLOWEEN);
        RiderNamesWithNoSkills.Add(RRRiderAttributes.PlayerProfile.NO_DROPS_MAN);

        RiderNamesWithNoSkills.Add(RRRiderAttributes.PlayerProfile.ONE_HEALTH_GROWING);
        RiderNamesWithNoSkills.Add(RRRiderAttributes.PlayerProfile.ONLY_GUNS);
        RiderNamesWithNoSkills.Add(RRRiderAttributes.PlayerProfile.NO_HEALTH_GAIN);
        RiderNamesWithNoSkills.Add(RRRiderAttributes.PlayerProfile.NO_HEALTH);

        RiderNamesWithNoSkills.Add(RRRiderAttributes.PlayerProfile.SPEEDRACER);

        // Save associated player index
        this.playerIndex = playerIndex;

        // Create actor in scene
        actor = GameObject.Instantiate(actorPrefab) as RRActor;
        actor.gameObject.name = string.Format("RRActor_P{0}", playerIndex);
        actor.GetOrAddComponent<TAGPlayer>();
        GameObject.DontDestroyOnLoad(actor);

        // RRDebug: Try to correct bike choices for autopilot actors:
        if (bikePrefab != null)
        {
            actor.motorcycleVariantsPrefabs = new RRBikeAttributes[] { bikePrefab };
        }

        // RRDebug: Try to correct rider choices for autopilot actors:
        if (riderPrefab != null)
        {
            actor.riderVariantsPrefabs = new RRRiderAttributes[] { riderPrefab };
            actor.helmetVariantsPrefabs = new Helmet[] { helmetPrefab };
        }

        // Check debug autopilot.
        switch (playerIndex)
        {
            case 0:
                actor.isAutopilotPlayer = RRDebug.Player1Autopilot;
                break;
            case 1:
                actor.isAutopilotPlayer = RRDebug.Player2Autopilot;
                break;
            case 2:
                actor.isAutopilotPlayer = RRDebug.Player3Autopilot;
                break;
            case 3:
                actor.isAutopilotPlayer = RRDebug.Player4Autopilot;
                break;
        }

        // Make autopilot autopilot.
        if (actor.isAutopilotPlayer)
        {
            inputSource = InputSource.Writeable;
        }

        actor.ActorController.SetInputSource(inputSource);

        // Initialize actor.
        actor.RRInitializeParticipant(this);
        actor.participantName = actor.RiderAttributes.Name;

        //Now that the actor has been initialized, we can initialize an audio listener based on whether this is a splitscreen multiplayer race
        if (playerIndex == 0)
        {
            if (RRGameMode.Current.Players.Count == 1) //only one player, add the audio listener to the rider, so it listens from the ears
            {
                audioListener = actor.RiderAttributes.gameObject.AddComponent<AudioListener>();
            }
            else //splitscreen, add the audio listener to the actor (aka the chassis of the bike) since it's too hard to tell where we are actually listening from when only using the rider
            {
                audioListener = actor.UnchangingElements.gameObject.AddComponent<AudioListener>();
            }
            audioListener.enabled = false;
            Manager<ImpactEffectsManager>.Instance.doSpecialSplitscreenImpactPause = false;
        }
        else
            Manager<ImpactEffectsManager>.Instance.doSpecialSplitscreenImpactPause = true;

        // Fetch the component references.
        health = (PlayerHealthTracker)actor.HealthTracker;
        health.RRInitializeHealthTracker(actor);
        stats = (PlayerStats)actor.actorStats;
        stats.RRInitialize(this);

        // Create HUD objects.
        Canvas rrHUDcanvas = GameObject.Instantiate<Canvas>(actor.UnchangingElements.HUDcanvasPrefab);
        rrHUDcanvas.renderMode = RenderMode.ScreenSpaceCamera;
        rrHUDcanvas.transform.SetParent(actor.transform);
        rrHUD = rrHUDcanvas.GetComponent<RRHUD>();
        rrHUD.RRInitializeHUD(this);

        GameObject hudCameraGO = new GameObject("HUDCamera");
        hudCamera = hudCameraGO.AddComponent<Camera>();
        hudCamera.transform.parent = actor.transform;
        hudCamera.clearFlags = CameraClearFlags.Depth;
        hudCamera.cullingMask = (int)rrHUD.UI_Layers;
        hudCamera.orthographic = true;
        hudCamera.farClipPlane = rrHUDcanvas.planeDistance + 10f;
        rrHUDcanvas.worldCamera = hudCamera;

        // Post Mission HUD:
        Canvas postMissionCanvas = GameObject.Instantiate<Canvas>(actor.UnchangingElements.supplementalPostMissionHUDcanvasPrefab);
        postMissionCanvas.renderMode = RenderMode.ScreenSpaceCamera;
        postMissionCanvas.transform.SetParent(actor.transform);
        postMissionCanvas.worldCamera = hudCamera;
        postMissionCanvas.enabled = false;
        postMissionHUD = postMissionCanvas.GetComponent<RRPostMissionHUD>(); ;
        postMissionHUD.AssociatedActor = actor;

        //At this point, we can initialize any starting stats the player gets
        {
            if (RRGameMode.Current.UseSkillTree)
            {
                //Check to see if the player has any skills
                //Enhance the actor's stats at the beginning of the scene
                if (!RiderNamesWithNoSkills.Contains(riderPrefab.playerProfile))
                {
                    //hacky, but we need to keep track of the state of this every time we initialize a player
                    var skillTreeItems = Manager<RROverseer>.Instance.SkillTreeData.SkillTreeItems;
                    for (int i = 0; i < skillTreeItems.Count; i++)
                    {
                        SkillTreeBase skillTreeItem = skillTreeItems[i];

                        if (skillTreeItem.CurrentSkillRank > 0)
                        {
                            for (int j = 0; j != skillTreeItem.CurrentSkillRank; j++)
                            {
                                skillTreeItem.AddSkillToPlayer(this);
                                skillTreeItem.ApplySkillToPlayer();
                            }
                        }
                    }
                }

                // Enhance the current XP based on amount of XP to keep when restarting.
                stats.currentXP = Mathf.CeilToInt(SavedDataManager.CurrentProfile.CurrentSave.amountOfXPAtDeath * stats.AmountOfXPToKeepWhenRestartingMultiplier);
            }

            if (!OnlineMultiplayerController.onlineModeOn)
                initializeUniqueSettingsForCampaignRider();

            health.SetCurrentHealth(stats.currentMaxHealth);

            stats.CurrentNitro = stats.actualMaxNitro;
        }
        cameraPivot = actor.UnchangingElements.myCameraPivot;

        //Crashed restore from save
        CampaignState restoreState = SavedDataManager.CurrentProfileSave.crashRestoreState;
        if (restoreState != null && RRGameMode.Current is RRGameMode_CampaignNormal)
        {
            if (restoreState.playerStates != null && restoreState.playerStates.Length > 0)
            {
                PlayerState playerState;
                playerState = playerIndex < restoreState.playerStates.Length ? restoreState.playerStates[playerIndex] : restoreState.playerStates[0];

                stats.currentMaxHealth = playerState.playerMaxHealth;
                health.SetCurrentHealth(playerState.playerHealth);
                stats.CurrentNitro = playerState.playerNitro;
                stats.currentMoney = playerState.playerCash;
                stats.currentXP = playerState.playerXP;
            }
        }

        //Assign the weapons the player should start with
        if (RRGameMode.Current == null || RRGameMode.Current.UseSkillTree)
        {
            if (!RRDebug.IgnoreGameModeStartingWeapons)
            {
                SkillTreeDataContainer.WeaponPrefabs weaponPrefabs = Manager<RROverseer>.Instance.SkillTreeData.StartingWeaponPrefabs;

                List<WeaponBase> startingWepsWhoCares = AssignCharacterSpecificWeapons();

                if (!RiderNamesWithNoSkills.Contains(riderPrefab.playerProfile))
                {
                    //Check to see if the player started out with a basic weapon, if so, set those weapons to their
                    //greater version
                    if (SavedDataManager.CurrentProfile.CurrentSave.startWithBasicWeapon)
                    {
                        // if the player starting weps contains the tool weapons, replace with the basic weapons
                        if (startingWepsWhoCares.Contains(weaponPrefabs.Wrench))
                        {
                            startingWepsWhoCares.Remove(weaponPrefabs.Wrench);
                            startingWepsWhoCares.Add(weaponPrefabs.WarHammer);
                        }

                        if (startingWepsWhoCares.Contains(weaponPrefabs.Pipe))
                        {
                            startingWepsWhoCares.Remove(weaponPrefabs.Pipe);
                            startingWepsWhoCares.Add(weaponPrefabs.NailBat);
                        }

                        if (startingWepsWhoCares.Contains(weaponPrefabs.BroomHandle))
                        {
                            startingWepsWhoCares.Remove(weaponPrefabs.BroomHandle);
                            startingWepsWhoCares.Add(weaponPrefabs.Shovel);
                        }

                    }

                    //Check to see if the player started out with a gun, if so add the gun to the player's starting the guns
                    if (SavedDataManager.CurrentProfile.CurrentSave.startWithGun && riderPrefab.playerProfile != RRRiderAttributes.PlayerProfile.NO_GUNS
                        && riderPrefab.playerProfile != RRRiderAttributes.PlayerProfile.SHOVEL_KNIGHT && riderPrefab.playerProfile != RRRiderAttributes.PlayerProfile.SANTA
                        && riderPrefab.playerProfile != RRRiderAttributes.PlayerProfile.ZOMBIE && riderPrefab.playerProfile != RRRiderAttributes.PlayerProfile.CAPTAIN_AMERICA)
                    {
                        if (SavedDataManager.CurrentProfile.CurrentSave.unlockTwoStarGuns)
                            startingWepsWhoCares.Add(weaponPrefabs.Magnum);
                        else
                            startingWepsWhoCares.Add(weaponPrefabs.NineMM);
                    }

                    //Check to see if the player started with a sword, if so add it to the list
                    if (SavedDataManager.CurrentProfile.CurrentSave.startWithSword && riderPrefab.playerProfile != RRRiderAttributes.PlayerProfile.SANTA)
                        startingWepsWhoCares.Add(weaponPrefabs.ShortSword);

                    //Check to see if the player has higher-than-none C4
                    if (SavedDataManager.CurrentProfile.CurrentSave.startwithC4Rank > 0 && riderPrefab.playerProfile != RRRiderAttributes.PlayerProfile.SANTA)
                        startingWepsWhoCares.Add(weaponPrefabs.C4);
                }

                // Save all the weapons we want to start with into an array
                actor.startingWeapons = startingWepsWhoCares.ToArray();
            }
        }

        //Teach the actor's weaponSelectScript where it is at the beginning so that the weapon lists aren't empty
        actor.UnchangingElements.myWeaponSelectScript.SetupStartingWeaponsForPlayerActor();

        //Destroy the DetectZoneForAIProjectileWeapons gameObject if this player is NOT an AI player or online AI
        if (OnlineMultiplayerController.onlineModeOn && actor.IsOnlineAI)
        {
        }
        else
        {
            if (!actor.isAutopilotPlayer)
            {
                GameObject.Destroy(actor.UnchangingElements.myWeaponSelectScript.DetectZoneForAIProjectileWeapons.gameObject);
                GameObject.Destroy(actor.UnchangingElements.myMeleeCombatScript.meleeRangeDetectionScript.gameObject);
                GameObject.Destroy(actor.UnchangingElements.myAIBikeController.collisionAvoidanceTriggerBox);
            }
        }

        //Check to see if this player should have the infinite nitro and jump jets,
        //If NO, then go through the usual steps
        if (riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.INFINITE_NITRO_AND_JUMP)
        {
            //Add a jump jet
            JumpJetsScript jj = GameObject.Instantiate<JumpJetsScript>(Manager<RROverseer>.Instance.GeneralData.JumpJetsPrefab);
            jj.SetupJumpJets(actor);
            actor.jumpJets = jj;

            //Actuate the jet
            actor.jumpJets.RRActuate();

            //Have the jet start with 999 fuel
            actor.jumpJets.ResetJumpJetFuel(0f);
            actor.jumpJets.AddToJumpJetFuel(999);
        }
        else
            //Check to see if the player has a jump jet
            if (SavedDataManager.CurrentProfileSave.startWithJumpJetRank > 0 && !RiderNamesWithNoSkills.Contains(riderPrefab.playerProfile))
        {
            //Add a new jet to their item set up depending upon what level jump jet they have
            JumpJetsScript jj = GameObject.Instantiate<JumpJetsScript>(Manager<RROverseer>.Instance.GeneralData.JumpJetsPrefab);
            jj.SetupJumpJets(actor);
            actor.jumpJets = jj;

            //Actuate the jet
            actor.jumpJets.RRActuate();

            actor.jumpJets.ResetJumpJetFuel(0f);
            actor.jumpJets.AddToJumpJetFuel((int)Mathf.Ceil(SavedDataManager.CurrentProfileSave.startWithJumpJetRank * 25));
        }

        // Subscribe to game mode events.
        RROverseer.GameplayModeStartingAction += this.GameplayModeStartingHandler;
        RROverseer.GameplayModeEndingAction += this.GameplayModeEndingHandler;

        IsRRInitialized = true;

        return true;
    }

    /// <summary>
    /// Assign the character specific weapons
    /// </summary>
    public List<WeaponBase> AssignCharacterSpecificWeapons()
    {
        List<WeaponBase> startingWeaps = new List<WeaponBase>();
        SkillTreeDataContainer.WeaponPrefabs weaponPrefabs = Manager<RROverseer>.Instance.SkillTreeData.StartingWeaponPrefabs;

        switch (riderPrefab.playerProfile)
        {
            case RRRiderAttributes.PlayerProfile.VANILLA_0: //nuria
                startingWeaps.Add(weaponPrefabs.Pipe);
                startingWeaps.Add(weaponPrefabs.BroomHandle);
                break;

            case RRRiderAttributes.PlayerProfile.VANILLA_2: //skirk
                startingWeaps.Add(weaponPrefabs.Wrench);
                startingWeaps.Add(weaponPrefabs.BroomHandle);
                break;

            case RRRiderAttributes.PlayerProfile.VANILLA_1: //lex
                startingWeaps.Add(weaponPrefabs.BroomHandle);
                break;

            case RRRiderAttributes.PlayerProfile.VANILLA_3: //nicole
                startingWeaps.Add(weaponPrefabs.Wrench);
                break;

            case RRRiderAttributes.PlayerProfile.NO_GUNS:
                startingWeaps.Add(weaponPrefabs.Pipe);
                startingWeaps.Add(weaponPrefabs.Wrench);
                startingWeaps.Add(weaponPrefabs.BroomHandle);
                break;

            case RRRiderAttributes.PlayerProfile.ZOMBIE:
                startingWeaps.Add(weaponPrefabs.Machette);
                break;

            case RRRiderAttributes.PlayerProfile.HANS:
                startingWeaps.Add(weaponPrefabs.Pipe);
                startingWeaps.Add(weaponPrefabs.GrapplingHook);
                startingWeaps.Add(weaponPrefabs.Machette);
                break;

            case RRRiderAttributes.PlayerProfile.STUN_MAN:
                startingWeaps.Add(weaponPrefabs.Pipe);
                break;
            case RRRiderAttributes.PlayerProfile.ONE_HEALTH_GROWING:
                startingWeaps.Add(weaponPrefabs.Pipe);
                break;

            case RRRiderAttributes.PlayerProfile.NO_DROPS_MAN:
                startingWeaps.Add(weaponPrefabs.Machette);
                startingWeaps.Add(weaponPrefabs.Pipe);
                startingWeaps.Add(weaponPrefabs.Wrench);
                break;

            case RRRiderAttributes.PlayerProfile.SHOVEL_KNIGHT:
                startingWeaps.Add(weaponPrefabs.ShovelKnightShovel);
                break;
            case RRRiderAttributes.PlayerProfile.CRY_BABY_ONE_ARM:
                startingWeaps.Add(weaponPrefabs.Pipe);
                break;
            case RRRiderAttributes.PlayerProfile.HALLOWEEN:
                startingWeaps.Add(weaponPrefabs.HalloweenSword);
                startingWeaps.Add(weaponPrefabs.Pipe);
                break;
            case RRRiderAttributes.PlayerProfile.SANTA:
                startingWeaps.Add(weaponPrefabs.CandyCane);
                break;

            case RRRiderAttributes.PlayerProfile.NO_SKILL_TREE:
                startingWeaps.Add(weaponPrefabs.Pipe);
                startingWeaps.Add(weaponPrefabs.Wrench);
                startingWeaps.Add(weaponPrefabs.BroomHandle);
                break;
            case RRRiderAttributes.PlayerProfile.ONLY_GUNS:
                startingWeaps.Add(weaponPrefabs.WeakPistolInfiniteAmmo);
                break;

            case RRRiderAttributes.PlayerProfile.NO_HEALTH:
                startingWeaps.Add(weaponPrefabs.BroomHandle);
                startingWeaps.Add(weaponPrefabs.Pipe);
                startingWeaps.Add(weaponPrefabs.Wrench);
                break;
            case RRRiderAttributes.PlayerProfile.NO_HEALTH_GAIN:
                startingWeaps.Add(weaponPrefabs.BroomHandle);
                startingWeaps.Add(weaponPrefabs.Pipe);
                startingWeaps.Add(weaponPrefabs.Wrench);
                break;

            case RRRiderAttributes.PlayerProfile.INFINITE_NITRO_AND_JUMP:
                startingWeaps.Add(weaponPrefabs.GrapplingHook);
                startingWeaps.Add(weaponPrefabs.Wrench);
                startingWeaps.Add(weaponPrefabs.Pipe);
                break;

            case RRRiderAttributes.PlayerProfile.CAPTAIN_AMERICA:
                startingWeaps.Add(weaponPrefabs.CaptainAmericaShield);
                startingWeaps.Add(weaponPrefabs.Pipe);
                startingWeaps.Add(weaponPrefabs.Machette);
                break;

            case RRRiderAttributes.PlayerProfile.PC_MASTER_RACE:
                startingWeaps.Add(weaponPrefabs.Pipe);
                startingWeaps.Add(weaponPrefabs.Machette);
                startingWeaps.Add(weaponPrefabs.Wrench);
                break;

            case RRRiderAttributes.PlayerProfile.THANOS:
                startingWeaps.Add(weaponPrefabs.ThanosGauntlet);
                startingWeaps.Add(weaponPrefabs.Pipe);
                startingWeaps.Add(weaponPrefabs.Machette);
                break;

            case RRRiderAttributes.PlayerProfile.SPEEDRACER:
                startingWeaps.Add(weaponPrefabs.GrapplingHook);
                break;

            default:
                startingWeaps.Add(weaponPrefabs.Pipe); //add the basic weapons prefab if I messed up and didn't assign a character specific weapon
                break;
        }

        return startingWeaps;
    }

    /// <summary>
    /// Teardown this participant.
    /// </summary>
    /// <returns>Success</returns>
    public bool RRTeardownPlayer()
    {
        if (!IsRRInitialized)
        {
            return true;
        }

        // Unsubscribe from game mode events.
        RROverseer.GameplayModeStartingAction -= this.GameplayModeStartingHandler;
        RROverseer.GameplayModeEndingAction -= this.GameplayModeEndingHandler;

        rrHUD.RRTeardownHUD();

        health.RRTeardownHealthTracker();
        stats.RRTeardown();

        actor.RRTeardownParticipant();
        GameObject.Destroy(actor.gameObject);

        LastWeaponInventoryIndex = 0;

        IsRRInitialized = false;

        return true;
    }

    /// <summary>
    /// Is this participant initialized for the current scene?
    /// After this is true, this participant is ready to match to the current scene.
    /// </summary>
    public bool IsRRInitializedForScene { get; private set; }

    /// <summary>
    /// Initialize this participant for the current scene.
    /// </summary>
    /// <param name="rrCameraPrefab"></param>
    /// <returns></returns>
    public bool RRInitializeForScene(RRCamera rrCameraPrefab)
    {
        if (IsRRInitializedForScene)
        {
            return true;
        }

        if (!OnlineMultiplayerController.onlineModeOn)
        {
            {
                actor.SpeedOnActuation = RRGameMode.Current.CurrentMission.PlayersStartingSpeed;
            }

            // Reinitialize actor.
            actor.RRInitializeParticipantForScene();
            // Associate progress bar icon.
            actor.progressBarIconAlive = rrHUD.progressBarPlayerIcons[playerIndex];
            actor.ForceAliveBarIcon();

        }
        else
        {
            // Reinitialize actor.
            actor.RRInitializeParticipantForScene();
            // Associate progress bar icon.
            actor.progressBarIconAlive = OnlineMultiplayerController.Instance.progressBarIconAlive;
        }

        // Make sure we're not knocked off his bike upon starting the scene.
        if (actor.Bike.IsKnockedOffBike && actor.HealthTracker.isAlive && !OnlineMultiplayerController.onlineModeOn)
        {
            PDLogger.Log(actor, "Player started scene knocked off his bike. Putting him back on");
            actor.Bike.RespawnIfKnockedOffBikeBeforeSceneTransition();
        }

        // Create player camera.
        int numberOfPlayers;

        if (!OnlineMultiplayerController.onlineModeOn)
        {
            numberOfPlayers = RRGameMode.Current.Players.Count;
            rrCamera = (RRCamera)GameObject.Instantiate(rrCameraPrefab);
            rrCamera.RRInitializeCamera(this, playerIndex, numberOfPlayers);
            cameraPivot.RRActuateCamPivot(this);
        }
        else
        {
            numberOfPlayers = OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs.Count;

            //If the actor is being controlled over the network, don't actuate the camera
            if (this.actor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_BY_THIS_COMPUTER)
            {
                rrCamera = (RRCamera)GameObject.Instantiate(rrCameraPrefab);
                rrCamera.RRInitializeCamera(this, playerIndex, numberOfPlayers);
                cameraPivot.RRActuateCamPivot(this);
            }
        }

        // Select the starting weapon.
        actor.UnchangingElements.myWeaponSelectScript.SelectWeaponToStartMissionWith();

        // Link HUD to camera.
        if (!OnlineMultiplayerController.onlineModeOn || (this.actor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_BY_THIS_COMPUTER))
        {
            hudCamera.targetDisplay = rrCamera.Camera.targetDisplay;
            hudCamera.rect = rrCamera.Camera.rect;
            // Begin viewing HUD.
            rrHUD.RRInitializeHUDForScene();
        }



        // Check if this player can start the mission with a manual X percentage of nitro
        if (stats.startWithFullNitroTreeAbility) //yes
        {
            stats.AddToNitro(stats.actualMaxNitro * 0.35f); //add fixed 35%
        }

        IsRRInitializedForScene = true;

        return true;
    }

    /// <summary>
    /// Teardown 
    /// </summary>
    /// <returns>Success</returns>
    public bool RRTeardownScene()
    {
        if (!IsRRInitializedForScene)
        {
            return true;
        }

        // Reset the bonuses that only last for this mission
        stats.hasDoubleCashThisMission = false;
        stats.hasDoubleDamageThisMission = false;
        stats.hasTrafficIsOnYourTeamThisMission = false;

        actor.RRTeardownParticipantForScene();
        cameraPivot.RRDeactuateCamPivot();
        if (rrCamera != null) // a player driven over the network has no camera
        {
            rrCamera.RRTeardown(); // be certain to remove camera before HUD
        }
        rrHUD.RRTeardownHUDForScene();

        IsRRInitializedForScene = false;

        return true;
    }

    /// <summary>
    /// Is this participant actuated?
    /// After this is true, this participant's actor is free to be controlled by it's player.
    /// </summary>
    public bool IsRRActuated { get; private set; }

    /// <summary>
    /// Actuate this participant.
    /// </summary>
    /// <returns>Success</returns>
    public bool RRActuatePlayer()
    {
        if (IsRRActuated)
        {
            return true;
        }

        actor.RRActuateParticipant();
        rrHUD.RRActuateHUD();
        health.RRActuateHealthTracker();

        IsRRActuated = true;

        return true;
    }

    /// <summary>
    /// Deactuate this participant.
    /// </summary>
    /// <returns>Success</returns>
    public bool RRDeactuatePlayer()
    {
        if (!IsRRActuated)
        {
            return true;
        }

        rrHUD.RRDeactuateHUD();
        actor.Bike.Rigidbody.velocity = Vector3.zero;
        actor.Bike.SetHighBrakeTorqueAndLowSidewaysFrictionBecauseMovingSlowly();
        actor.Bike.StopAllSkidmarksAndGroundEffects();

        actor.RRDeactuateParticipant();
        health.RRDeactuateHealthTracker();

        IsRRActuated = false;

        return true;
    }

    /// <summary>
    /// Handle GameplayModeStartingAction events from the game mode.
    /// </summary>
    private void GameplayModeStartingHandler()
    {
        if (OnlineMultiplayerController.onlineModeOn
          && actor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_OVER_NETWORK)
        {

        }
        else
        {
            if (audioListener != null)
            {
                audioListener.enabled = true;
            }

            rrHUD.FadeInOrOutMainCanvasGroup(true, 0.2f);
        }
    }

    /// <summary>
    /// Handle GameplayModeEndingAction event from the game mode.
    /// </summary>
    private void GameplayModeEndingHandler()
    {
        if (OnlineMultiplayerController.onlineModeOn
          && actor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_OVER_NETWORK)
        {

        }
        else
        {
            if (audioListener != null)
            {
                audioListener.enabled = false;
            }

            rrHUD.FadeInOrOutMainCanvasGroup(false, 0.2f);
        }
    }

    /// <summary>
    /// This participant's last selected weapon inventory index.
    /// </summary>
    public int LastWeaponInventoryIndex { get; set; }

    /// <summary>
    /// Static queries if there is an unused joystick available, aka an open connection for a new player
    /// This function returns true if there is an unused joystick
    /// </summary>
    /// <returns>Success</returns>
    public static bool IsUnusedJoystickAvailable()
    {
        if (OnlineMultiplayerController.onlineModeOn)
        {
            return false;
        }

        //obviously not the way to make an intuitive data structure, but hey we're doin it

        var players = RRGameMode.Current.Players;

        // A for loop through sources from first joystick to last joystick.
        for (int a = (int)InputSource.Joystick1, c = (int)InputSource.Joystick4; a <= c; a++)
        {
            bool foundMatch = true;

            // Check all participants input sources against joystick.
            for (int b = 0; b < players.Count; b++)
            {
                if ((int)players[b].inputSource == a)
                {
                    // Found a match so move to next joystick.
                    foundMatch = false;
                }
            }

            if (foundMatch)
            {
                // This joystick had no matching participants,
                // so it must be open for a new player.

                return true;
            }
        }

        // No joysticks are available for a new player to connect to.
        return false;
    }

    /// <summary>
    /// Query if atleast one player is still alive
    /// </summary>
    public static bool IsAtLeastOnePlayerAlive()
    {
        var players = RRGameMode.Current.Players;

        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].health.isAlive)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Return the number of living players
    /// </summary>
    public static int GetNumberOfLivingPlayers()
    {
        int numberOfLivingPlayers = 0;
        var players = RRGameMode.Current.Players;

        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].health.isAlive)
            {
                numberOfLivingPlayers++;
            }
        }

        return numberOfLivingPlayers;
    }

    /// <summary>
    /// Set the control method used for this player.
    /// </summary>
    /// <param name="controlMethod">The method to use.</param>
    public void SetControlMethod(ControlMethod controlMethod)
    {
        switch (controlMethod)
        {
            case ControlMethod.MouseAndKeyboard:
                SetInputSource(InputSource.MouseAndKeyboard);
                return;
            case ControlMethod.Joystick:
                if (OnlineMultiplayerController.onlineModeOn)
                {
                    foreach (GUIInputManager.InputData input in GUIInputManager.AllInput)
                    {
                        if (input.provider.IsConnected)
                        {
                            if (OnlineMultiplayerController.Instance.localActorOnThisComputer.AssociatedPlayer.inputSource == input.source || OnlineMultiplayerController.Instance.localActorOnThisComputer.AssociatedPlayer.inputSource == InputSource.MouseAndKeyboard)
                            {
                                SetInputSource(input.source);
                            }
                        }

                    }
                }
                else if (RRGameMode.Current == null)
                {
                    SetInputSource(InputSource.Joystick1);
                }
                else
                {
                    var players = RRGameMode.Current.Players;
                    // A for loop through sources from first joystick to last joystick.
                    for (int a = (int)InputSource.Joystick1, c = (int)InputSource.Joystick4; a <= c; a++)
                    {
                        bool foundMatch = true;

                        // Check all participants input sources against joystick.
                        for (int b = 0; b < players.Count; b++)
                        {
                            if (players[b] == this)
                            {
                                continue;
                            }

                            if ((int)players[b].inputSource == a)
                            {
                                // Found a match so move to next joystick.
                                foundMatch = false;
                            }
                        }

                        if (foundMatch)
                        {
                            // This joystick had no matching participants,
                            // so it must be open for a new player.
                            SetInputSource((InputSource)a);
                            return;
                        }
                    }
                }

                break;
            default:
                PDLogger.LogErrorFormat("Unimplemented {0}: {1}", controlMethod.GetType(), controlMethod);
                return;
        }

        PDLogger.LogWarning("Unable to find an available controller for player: " + actor.name);
    }

    /// <summary>
    /// Set the input source that this player should use.
    /// </summary>
    /// <param name="inputSource">The input source to use.</param>
    public void SetInputSource(InputSource inputSource)
    {
        this.inputSource = inputSource;

        if (this.IsRRInitialized || OnlineMultiplayerController.onlineModeOn)
        {
            // Synchronize actor to use same input source.
            this.actor.ActorController.SetInputSource(inputSource);
            // Refresh the HUD.
            this.rrHUD.UpdateWeaponsInventoryDisplay(this.actor.UnchangingElements.myWeaponSelectScript.IDofWeaponListCurrentlySelected);
        }
    }

    /// <summary>
    /// Performs resurrection.
    /// </summary>
    public void Resurrect()
    {
        if (!health.isAlive)
        {
            // Resurrect player and actor.
            health.isAlive = true;
            health.AddToCurrentHealth(this.stats.currentMaxHealth * 0.3f);
            if (actor.helmet != null)
            {
                actor.RespawnHelmetForPlayerOnRevive();
            }
            else
            {
                actor.RiderAttributes.mainHeadCollider.enabled = true;
            }
            actor.Bike.AttemptRespawnAfterKnockedOffBike(false);
        }
    }

    /// <summary>
    /// Check if this player has acquired a weapon in a weapon group that was dropped.
    /// </summary>
    /// <param name="weaponGroupToEnhance"></param>
    /// <returns>True if a weapon in this group has been acquired.</returns>
    public bool HasAcquiredWeaponInGroup(WeaponGroup weaponGroupToEnhance)
    {
        for (int i = 0; i < weaponGroupToEnhance.weaponsInGroup.Length; i++)
        {
            for (int j = 0; j < weaponsAcquiredNames.Count; j++)
            {
                if (weaponsAcquiredNames[j] == weaponGroupToEnhance.weaponsInGroup[i].WeaponName)
                {
                    return true;
                }
            }
        }
          return false;
    }

    /// <summary>
    /// Player weapon was acquired.
    /// </summary>
    /// <param name="weaponAcquired">The weapon that was acquired.</param>
    public void NotifyPlayerWeaponWasAcquired(WeaponBase weaponAcquired)
    {
        bool isDuplicate = false;
        for (int i = 0; i < weaponsAcquiredNames.Count; i++)
        {
            if (weaponsAcquiredNames[i] == weaponAcquired.WeaponName)
            {
                isDuplicate = true;
                break;
            }
        }
        if (!isDuplicate)
        {
            weaponsAcquiredNames.Add(weaponAcquired.WeaponName);
        }
    }

    #endregion // Functions
}
