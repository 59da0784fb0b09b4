using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BradaNo.Tools;
using BradaNo.Tools.Presentation;
using I2.Loc;
using UnityEngine;
using Object = UnityEngine.Object;
using ScriptLocalization = I2.Loc.ScriptLocalization;

public partial class RRMission : MonoBehaviour
{
	#region Fields (Serialized, Public)

	[SerializeField] LocalizedString missionName;
    [SerializeField] LocalizedString descriptionShort;
    [SerializeField] LocalizedString descriptionLong;

    [Tooltip("Whether or not we should use alternate routes.")]
	public AltRouteUseType				AlternateRouteUse;

	[SerializeField, MissionID] int missionID = -1;

	[SerializeField, PDHeader("Traffic Settings")]
	RRTrafficManager.TrafficDensity		trafficDensity;

	[SerializeField] bool				isTrafficCrazy, isCarRainModeOn;

	[Tooltip("Traffic will not start for this many seconds at the start of the mission.")]
	[SerializeField]
	float				delayTrafficFromStartingForThisManySeconds;

	[Tooltip("Whether or not this is a boss mission")]
	[SerializeField]
	public bool		isThisABossMission;

	public bool excludeAssassinFromDialogue;

	public RoadPlacement startPoint;
    public RoadPlacement endPoint;

    [Tooltip("Replace the main road with this one.")]
    public MainRoadReplacement mainRoadReplacement;

    [RoadSelector(RoadSelection.AlternatePaths)]
    public string[] alternatePathsToUse;

    [Tooltip("Any road blockades turned on for this mission should go here to be enabled.")]
    [SerializeField]
    GameObject[]       roadBlockades = null;

    [SerializeField,
    Tooltip("Any dynamic road obstacles turned on for this mission should go here to be enabled.")]
    GameObject[]       dynamicRoadObstalces = null;

    [Tooltip("Starts the players at this speed when mission activates")]
    public float PlayersStartingSpeed;

    [SerializeField, PDHeader("AI Settings"),
    Tooltip("ONLY APPLIES to AI actors who are participants in the mission.")]
	public AIDrivingDifficulty	AIMissionParticipantsDrivingDifficulty = AIDrivingDifficulty.Normal;

	[Tooltip("How aggressively the AI will turn towards the player when he is to your right or left")]
	[SerializeField]
	public AIHorizontalEngagementAggression AIBikeHorizontalEngagementAggression = AIHorizontalEngagementAggression.Normal;

	[Tooltip("How quickly the AI decides to melee attack when in range")]
	public AIBikeController.AIMeleeDifficulty AIBikeMeleeDifficulty = AIBikeController.AIMeleeDifficulty.Normal;

	[Tooltip("The total number of AI allowed to magnet any particular player.")]
	[SerializeField]
	int					maxNumberOfMagnetingAIPerPlayer = 1;

    [SerializeField, PDHeader("AI Settings - Campaign+"),
    Tooltip("The hardest difficulty this mission can have while still being possible to beat - ONLY APPLIES to AI actors who are participants in the mission.")]
    public AIDrivingDifficulty	AIMissionParticipantsDrivingDifficultyCampaignPlus = AIDrivingDifficulty.Easy;

	[SerializeField]
	RRTrafficManager.TrafficDirection rightLanesTrafficDirection = RRTrafficManager.TrafficDirection.Forward;

	[SerializeField]
	RRTrafficManager.TrafficDirection leftLanesTrafficDirection = RRTrafficManager.TrafficDirection.Reverse;

	[SerializeField, Tooltip("The max speed of the NPC cars that drive against the race direction in our scene.")]
	float				reverseTrafficMaxSpeed = 25;

	[SerializeField, Tooltip("The max speed of the NPC cars driving in the direction of the race in our scene.")]
	float				forwardTrafficMaxSpeed = 25;

	[SerializeField, StoryDialogueSetSelector, PDHeader("General Setup")]
	string				storyDialogueSet = string.Empty;

	[Tooltip("The object instantiated at the end of a mission. It doesn't necessarily have any scripts on it, it may just be cosmetic."),
		PDHeader("Misc")]
	[SerializeField]
	protected MissionFinishLine finishLine;

	[Tooltip("If the player(s) successfully complete this mission, this much money will go to their inventory."),
		SerializeField]
	protected int moneyEarnedFromMissionWin = 10;

	[Tooltip("The image that will display over the enemy escape zone/race finish line, etc.")]
	[SerializeField]
	Texture2D endZoneIndicatorTexture;

	[Tooltip("The indicator that will appear over our escape zone/finish line, etc , and be visible to each player.")]
	[SerializeField]
	MultiIndicator endZoneIndicatorPrefab;
	MultiIndicator endZoneMultiIndicator;

	protected string			missionObjectiveText;

    const float       TimeTilDisplayMissionTypeOnHUD = 2;

	protected int				missionRewardNumber;
	protected string			missionRewardString;

	static RRMission	lastActiveMission;
	List<RRParticipant> participantsSortedByStartingPosition;

	StoryMissionDialogueManager storyMissionDialogueManager;

	ReadOnlyCollection<RRParticipant> allParticipantsRO;
	ReadOnlyCollection<RRParticipant> managedParticipantsRO;
	ReadOnlyCollection<RRSummonerBase> summonersRO;

	const float HPPercentDecreaseOnMissionFail_Campaign = 0.25f;
	const float HPPercentDecreaseOnMissionFail_CampaignPlus = 0.4f;
	const float HPPercentDecreaseOnMissionFail_CampaignPlusPlus = 0.6f;

	List<RRParticipant> allParticipants = new List<RRParticipant>(30);
	List<RRParticipant> managedParticipants = new List<RRParticipant>(20);
	List<RRSummonerBase> summoners = new List<RRSummonerBase>(10);

    #endregion

    #region Events

    public static event Action					MissionStartingAction;
	public static event Action<bool>			MissionEndingAction;

	#endregion

	#region Properties

	public ReadOnlyCollection<RRParticipant>	AllParticipants			{ get { return allParticipantsRO ?? (allParticipantsRO = allParticipants.AsReadOnly()); } }
	protected ReadOnlyCollection<RRParticipant>	ManagedParticipants		{ get { return managedParticipantsRO ?? (managedParticipantsRO = managedParticipants.AsReadOnly()); } }
	protected ReadOnlyCollection<RRSummonerBase> Summoners				{ get { return summonersRO ?? (summonersRO = summoners.AsReadOnly()); } }
	public static bool							IsMissionActuated		{ get; private set; }

	public int						ID						{ get { return missionID; } }

	public string					MissionCompletedText	{ get; protected set; }
	public string					MissionCompletedTextSecondary { get; protected set; }

	public float					StartTime				{ get; private set; }
	public float					MissionTime				{ get; private set; }

	public LocalizedString Name { get { return missionName; } }
	public LocalizedString DescriptionShort { get { return descriptionShort; } }
	public LocalizedString DescriptionLong { get { return descriptionLong; } }

    public virtual TypeOfMission	MissionType				{ get { return TypeOfMission.TimedEscort; } }
	public bool						IsStoryMission			{ get { return !string.IsNullOrEmpty(storyDialogueSet); } }

	public bool						IsMissionReversed		{ get { return startPoint.nodeIndex > endPoint.nodeIndex; } }

	public float					DelayBeforeStartingTraffic	{ get { return delayTrafficFromStartingForThisManySeconds; } }

	public string MissionRewardText()
	{
		string rewardString = String.Format(missionRewardString, missionRewardNumber);
		if (string.IsNullOrEmpty(rewardString))
		{
			return string.Empty;
		}
		return rewardString;
	}

	public string MissionRewardUnformatted
	{
		get
		{
			if (string.IsNullOrEmpty(missionRewardString))
			{
				return string.Empty;
			}
			return missionRewardString;
		}
	}

	public int									MissionRewardNumber		{ get { return missionRewardNumber; } }
	public int									MoneyReward				{ get { return moneyEarnedFromMissionWin; } protected set { moneyEarnedFromMissionWin = value;} }

	public int									MaxNumberOfMagnetingAIPerPlayer		{ get { return maxNumberOfMagnetingAIPerPlayer; } }

	#endregion

	public enum Status
	{
		InProgress,
		Won,
		Failed,
	}

	public Status								CurrentMissionStatus	{ get { return currentMissionStatus; } }
	protected Status							currentMissionStatus	= Status.InProgress;

	#region Methods (Static, Public)

	public static string GetLocalizedTypeName(TypeOfMission type)
	{
	    switch (type)
	    {
	        case TypeOfMission.TimeTrial:
	            return ScriptLocalization.Missions_Type.TimeTrial;
	        case TypeOfMission.TimedTakedown:
	            return ScriptLocalization.Missions_Type.TimedTakedown;
	        case TypeOfMission.Takedown:
	            return ScriptLocalization.Missions_Type.Takedown;
	        case TypeOfMission.Race:
	            return ScriptLocalization.Missions_Type.Race;
	        case TypeOfMission.Survival:
	            return ScriptLocalization.Missions_Type.Survival;
            case TypeOfMission.AttractPolice:
                return ScriptLocalization.Missions_Type.AttractPolice;
            case TypeOfMission.EscortToEscapePoint:
                return ScriptLocalization.Missions_Type.Escort;
	        case TypeOfMission.TimedEscort:
	            return ScriptLocalization.Missions_Type.TimedEscort;
	        case TypeOfMission.TakeDownWithEnvironment:
	            return ScriptLocalization.Missions_Type.EnvironmentTakedown;
	            case TypeOfMission.EndingCutscene:
	            return "EndingCutscene";   
	        default:
	            PDLogger.LogErrorFormat("Unimplemented {0}: {1}", type.GetType(), type);
	            return type.ToString();
	    }
	}

	#endregion

	#region Methods

	public int										TrackLength										{ get { return Mathf.Abs(endPoint.nodeIndex - startPoint.nodeIndex); } }
	public bool HasParticipants => ManagedParticipants.Count > 0;

	public virtual RRParticipant FindFurthestNonPlayerMissionParticipant()
	{
		int max = Int32.MinValue;
		RRParticipant furthest = null;

		for (int i = 0; i < ManagedParticipants.Count; i++)
		{
			if (!ManagedParticipants[i].IsPlayer)
				if (ManagedParticipants[i].RoadPosition.PrevNodeIndex > max)
				{
					furthest = ManagedParticipants[i];
					max = ManagedParticipants[i].RoadPosition.PrevNodeIndex;
				}
		}

		return furthest;
	}

	public RRActor FindFurthestPlayer()
	{
		int max = Int32.MinValue;
		RRActor furthest = null;

		ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
		for (int i = 0; i < players.Count; i++)
		{
			RRPlayer player = players[i];
			if (player.actor.RoadPosition.PrevNodeIndex > max)
			{
				furthest = player.actor;
				max = player.actor.RoadPosition.PrevNodeIndex;
			}
		}

		return furthest;
	}

    public virtual bool IsMissionParticipant(RRParticipant participant)
	{
		return false;
	}

    public virtual void EndZoneReached(RRParticipant participantThatCrossedLine) { }

	public virtual RRParticipant FindParticipantInRear(RRParticipant participant)
	{
		int idx = FindParticipantPosition(participant);
		if (idx < 0 || idx == NumParticipants - 1)
			return null;

		return participantsSortedByStartingPosition[idx + 1];
	}

	public virtual int FindParticipantPosition(RRParticipant participant)
	{
		for (int i = 0; i < NumParticipants; i++)
		{
			if (participantsSortedByStartingPosition[i] == participant)
				return i;
		}

		return -1;
	}

	public virtual int NumParticipants { get { return participantsSortedByStartingPosition.Count; } }

	#endregion

	#region Misc cleanup

	public void PlayerAttackingAlly()
	{
		PlayDialogue(StorySegment.DialogueSetType.DamageAlly);
	}

	public void PlayerAttackingBoss()
	{
		PlayDialogue(StorySegment.DialogueSetType.DamageBoss);
	}

	protected bool									HasMissionBeenCompleted					{ get; private set; }

	protected void MissionOver_Win()
    {
        if (HasMissionBeenCompleted)
            return;

		HasMissionBeenCompleted = true;

        PDLogger.LogAlwaysFormat(this, "Mission-Mission won: '{0}'", Name.Value);

        SavedDataManager.SaveCurrentProfileSaveAsync();


		ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
		for (int i = 0; i < players.Count; i++)
		{
			players[i].stats.AddToCash(
				Mathf.CeilToInt(MoneyReward * players[i].stats.MissionCashRewardMultiplier), true);
		}

		missionRewardNumber = MoneyReward;
		missionRewardString = ScriptLocalization.GUI.MissionWinMoneyFormat;

		int lastIndex =
		    (BradaNo.Tools.Manager<RROverseer>.Instance.GameModeData.CampaignNormalData.levelSequence).Count() - 1;

		if (RRGameMode.Current.CurrentLevelIndex != lastIndex - 1)
		{
			BradaNo.Tools.Manager<RROverseer>.Instance.missionWinSound.Play();
			BradaNo.Tools.Manager<RROverseer>.Instance.missionWinSound2.Play();
   		}

		currentMissionStatus = Status.Won;
		MissionEnding(true);
		PlayMissionEndingingDialogue(true);
    }

	protected virtual void MissionOver_Fail()
    {
        if (HasMissionBeenCompleted)
            return;

		if (RRDebug.AlwaysWinMissions)
		{
			PDLogger.Log("Forcibly winning mission because of debug setting");
			MissionCompletedText = "Mission Win Forced";
            MissionCompletedTextSecondary = "Cheater";
            MissionOver_Win();
			return;
		}

		HasMissionBeenCompleted = true;
		PDLogger.LogAlwaysFormat(this, "Mission-Mission failed: '{0}'", Name.Value);

		missionRewardString = string.Empty;
		SavedDataManager.SaveCurrentProfileSaveAsync();

		BradaNo.Tools.Manager<RROverseer>.Instance.missionFailSound1.Play();

		currentMissionStatus = Status.Failed;

		if (RRGameMode.Current.GameType == RRGameMode.Type.Campaign
			|| RRGameMode.Current.GameType == RRGameMode.Type.Campaign_Plus
			|| RRGameMode.Current.GameType == RRGameMode.Type.Campaign_PlusPlus
		    || RRGameMode.Current.GameType == RRGameMode.Type.Endless)
		{
			if (RRGameMode.Current.PlaythroughStatus == RRGameMode.Status.InProgress)
			{
				StartCoroutine(ApplyAndDisplayMissionFailHealthPunishment());
			}
		}

		AnalyticsManager.LogMissionFailed();
        MissionEnding(false);
		PlayMissionEndingingDialogue(false);
    }

	protected void									RestoreDefaultOverheadIndicators			(List<RRParticipant> participants)
	{
		for (int i = 0; i < participants.Count; i++)
		{
			if (participants[i] != null && participants[i].HealthTracker.isAlive)
			{
				participants[i].AttemptToSetDefaultIndicatorTexture();
			}
		}
	}

	#endregion

	#region Methods (Virtual, Protected)

	protected virtual List<RRParticipant>			GetParticipants								()
	{
		return null;
	}

	#endregion

	#region Methods (Coroutine, Protected)

	protected IEnumerator WinMissionIfAnyPlayerGetsTooCloseToEndOfTrack()
	{
		int nodeLimit = endPoint.targetRoad.nodes.Length - 50;
		while (true)
		{
			ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
			for (int i = 0; i < players.Count; i++)
			{
				if (players[i].actor.RoadPosition.NextNodeIndex > nodeLimit)
				{
					PDLogger.LogWarningFormat(players[i].actor, "Player Got too close to end of track! Automatically winning the mission!\nPlayer: '{0}'", players[i].actor.name);
					MissionOver_Win();
				}
			}

			yield return new WaitForSeconds(2);
		}
	}

	#endregion

	#region Methods (Coroutine, Private)

	IEnumerator ApplyAndDisplayMissionFailHealthPunishment()
	{
		ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
		for (int i = 0; i < players.Count; i++)
		{
			float percentage = 0;
		    if (RRGameMode.Current.GameType == RRGameMode.Type.Campaign)
		    {
		        percentage = HPPercentDecreaseOnMissionFail_Campaign;
		    }
		    else if (RRGameMode.Current.GameType == RRGameMode.Type.Campaign_Plus)
		    {
		        percentage = HPPercentDecreaseOnMissionFail_CampaignPlus;
		    }
			else if (RRGameMode.Current.GameType == RRGameMode.Type.Campaign_PlusPlus)
			{
			    percentage = HPPercentDecreaseOnMissionFail_CampaignPlusPlus;
			}
			else if (RRGameMode.Current.GameType == RRGameMode.Type.Endless)
			{
				if ((RRGameMode.Current as RRGameMode_Endless).numberOfLevelsReachedInCurrentEndlessModePlaythrough > 30)
				{
					percentage = 0.9f;
				}
				else if ((RRGameMode.Current as RRGameMode_Endless).numberOfLevelsReachedInCurrentEndlessModePlaythrough > 16)
				{
					percentage = 0.725f;
				}
				else if ((RRGameMode.Current as RRGameMode_Endless).numberOfLevelsReachedInCurrentEndlessModePlaythrough > 14)
				{
					percentage = 0.7f;
				}
				else if ((RRGameMode.Current as RRGameMode_Endless).numberOfLevelsReachedInCurrentEndlessModePlaythrough > 12)
				{
					percentage = 0.65f;
				}
				else if ((RRGameMode.Current as RRGameMode_Endless).numberOfLevelsReachedInCurrentEndlessModePlaythrough > 8)
				{
					percentage = HPPercentDecreaseOnMissionFail_CampaignPlusPlus;
				}
				else if ((RRGameMode.Current as RRGameMode_Endless).numberOfLevelsReachedInCurrentEndlessModePlaythrough > 4)
				{
					percentage = HPPercentDecreaseOnMissionFail_CampaignPlus;
				}
				else
				{
					percentage = HPPercentDecreaseOnMissionFail_Campaign;
				}
			}

			players[i].health.DecreaseMaxPlayerHPByPercentage(percentage);
			missionRewardString = ScriptLocalization.GUI.MissionLossHealthFormat;
			missionRewardNumber = (int)(100 * percentage);
		}
		// let the player hud gui take care of fading
		yield return null;
	}

	void OnMissionStarting()
	{
		if (IsMissionActuated == false)
		{
			IsMissionActuated = true;
			Debug.Log("Mission-Mission starting: " + Name.Value);

			StartCoroutine(MissionTimer_Coroutine());

			if (MissionStartingAction != null)
				MissionStartingAction();

			ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
			for(int i=0; i<players.Count; i++)
			{
				players[i].postMissionHUD.HideMissionFailHUDMessageAndCanvas();
			}
		}
	}

	void MissionEnding(bool didWin)
	{
		// At this point, the root level mission object is still activated.
		ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;

		if (RRDebug.PauseOnMissionEnd)
		{
			BradaNo.Tools.Manager<RROverseer>.Instance.DEBUG_PauseAndSetPositionOfSceneViewCamera(null);
		}

		StopAllCoroutines();
		enabled = false;

		if (IsMissionActuated)
		{
			IsMissionActuated = false;
			PDLogger.LogAlwaysFormat(this, "Mission-Mission ending: '{0}'", Name.Value);

			if (MissionEndingAction != null)
			{
				try
				{
					MissionEndingAction(didWin);
				}
				catch (Exception e)
				{
					PDLogger.LogErrorFormat("MissionEndingAction failed for some reason.\n {0}", e.ToString());
				}
			}
		}
	}


	void GameModeEndingHandler()
	{
		MissionOver_Fail();
	}

	IEnumerator MissionTimer_Coroutine()
	{
		StartTime = Time.realtimeSinceStartup;
		MissionTime = 0;

		while (currentMissionStatus == Status.InProgress)
		{
			yield return new WaitForFixedUpdate();
			MissionTime += Time.fixedDeltaTime;
		}
	}

	#endregion

	#region Methods

	public bool										IsMissionRRInitialized					{ get; private set; }

	void											Start									()
	{
		if (OnlineMultiplayerController.onlineModeOn)
		{
			UnityEngine.Object.Destroy(gameObject);
			return;
		}

		if (IsMissionRRInitialized == false)
		{
			if (RRSceneExtensions.GetCurrent() != RRScene.Unknown)
			{
				PDLogger.LogWarningFormat(this, "Mission-Mission '{0}' was left enabled in the hierarchy. It should be disabled to improve loading performance.", name);
				RRUtility.ErrorPause();
			}

			gameObject.SetActive(false);
		}
	}

    protected virtual void							OnValidate		                        ()
    {
        string missionTypeStr = MissionType.GetDescription();
		string missionNameStr = Name.Value;
		string newName = String.Format("Mission - {0} - {1}", missionTypeStr, missionNameStr);
        if (gameObject.name != newName)
        {
            gameObject.name = newName;
        }


        EnableCorrectRoadMesh();
        EnableDynamicRoadObstacles();

        startPoint.restrictToRoad = true;
        endPoint.restrictToRoad = true;


        startPoint.flipDirection = IsMissionReversed;
        endPoint.flipDirection = !IsMissionReversed;


        if (startPoint.UpdateWorldPlacement(this) == false)
		{
		    return;
		}

        if (endPoint.UpdateWorldPlacement(this) == false)
		{
			return;
		}

        int startNodeIndex = startPoint.nodeIndex;
        int endNodeIndex = endPoint.nodeIndex;
		int nodeDifference = Mathf.Abs(endNodeIndex - startNodeIndex);
		if (nodeDifference < 800)
		{
			const float distanceBetweenNodes = 5f;
			float totalDistance = distanceBetweenNodes * nodeDifference;

			int totalSeconds = 90;
			int distancePerMinute = totalSeconds * 60;
			int totalMinutes = Mathf.FloorToInt((float) totalDistance / (float) distancePerMinute);
			int remainingSeconds = Mathf.RoundToInt(totalDistance / (float) totalSeconds % 60);

			Debug.LogWarningFormat(this, "Mission is extremely short. This is probably a mistake.\nStart: {0}, End: {1}, Length: ~{2:0.00} km (~~{3}m {4}s), Mission: '{5}'", startNodeIndex, endNodeIndex, totalDistance / 1000f, totalMinutes, remainingSeconds, Name.Value);
		}

        SetupFinishLine();
    }

	void SetupFinishLine()
	{
		if (finishLine != null)
		{
			if (finishLine.IsPrefab())
			{
				PDLogger.LogErrorFormat(this, "Mission has a reference to a finish line *prefab*. You need to create and instance of the finish line in the scene and provide reference to that instead.\nMission: '{0}'", Name.Value);
				return;
			}

			WorldPlacement worldPlacement = endPoint.worldPlacement;
			finishLine.transform.position = worldPlacement.position;
			finishLine.transform.rotation = worldPlacement.rotation;
			finishLine.ScaleToRoad(endPoint.targetRoad ?? Manager<RRSceneManager>.Instance.mainRoad);

		}
	}

    void											Reset					                ()
	{
		// Setup end points
		{
			startPoint = new RoadPlacement();

			startPoint.restrictToRoad = true;
			startPoint.hideLanes = true;

			endPoint = new RoadPlacement();

			endPoint.restrictToRoad = true;
			endPoint.hideLanes = true;

			OnValidate();
		}
	}

	protected virtual void							OnDrawGizmos					        ()
	{
		if (this != lastActiveMission)
		{
			EnableCorrectRoadMesh();
			EnableDynamicRoadObstacles();
            lastActiveMission = this;
		}

		float iconSize = 10.0f;
		Vector3 iconOffset = 0.5f * iconSize * Vector3.up;

		WorldPlacement startWorldPlacement = startPoint.worldPlacement;
		Gizmos.DrawIcon(startWorldPlacement.position +
			 iconOffset, "Mission Start.png", false);

		WorldPlacement endWorldPlacement = endPoint.worldPlacement;
		Gizmos.DrawIcon(endWorldPlacement.position +
			iconOffset, "Mission End.png", false);
	}

	#endregion

	#region

	public bool										RRInitializeMission						()
	{
		if (IsMissionRRInitialized)
		{
			return true;
		}

		IsMissionRRInitialized = AttemptRRInitializeMission();
		return IsMissionRRInitialized;
	}

	protected virtual bool							AttemptRRInitializeMission				()
	{
		if (Manager<RRSceneManager>.Instance == null)
		{
			throw new ActivationException(String.Format("Scene '{0}' has no scene manager.", RRSceneExtensions.GetCurrentName()));
		}

		if (!ActivateObjectHierarchy())
		{
			return false;
		}

		RRCamera sceneCurrent = RRGameMode.Current.SceneCamera;
        ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
        for (int i = 0; i < players.Count; i++)
		{
			players[i].RRInitializeForScene(sceneCurrent);
		}

		EnhanceAIDifficultyForSpecificPlayerRiders();
		if (RRGameMode.Current.GameType == RRGameMode.Type.Campaign_Plus
		    || RRGameMode.Current.GameType == RRGameMode.Type.Campaign_PlusPlus)
		{
			EnhanceAIDifficultyForCampaignPlus();
		}
		else if (RRGameMode.Current.GameType == RRGameMode.Type.Endless)
		{
			// This should only happen if they are past level 4
			if ((RRGameMode.Current as RRGameMode_Endless).numberOfLevelsReachedInCurrentEndlessModePlaythrough >
			    4)
			{
				EnhanceAIDifficultyForCampaignPlus();
			}
		}

		SetupMainRoad();
        SetupFinishLine();
        EnableDynamicRoadObstacles();
        UpdatePlayedMissionStats();
		InitializeRRParticipants();
		PlacePlayersAtMissionStartPoint();

		InitializeSummoners();
		SetupTrafficConditions();
		ToggleActorHeadlights(sceneCurrent.Settings.CarHeadlightsOn);
		StartCoroutine(DisplayMissionStartGUI());
		InitializeStoryDialogueManager();
		DEBUG_UpdateDebugInfoForNewMissionOnPlayerHUDs();

		RRGameMode.GameModeEndingAction += GameModeEndingHandler;
		RRGameMode.GameModeFailedAction += GameModeEndingHandler;
		participantsSortedByStartingPosition = GetParticipants();
        if (participantsSortedByStartingPosition != null)
		{
			participantsSortedByStartingPosition.RemoveAll((RRParticipant p) => (p == null));
			participantsSortedByStartingPosition.Sort(new ParticpantRoadPositionComparer());
		}

		ActorHealthTracker.ActorDied_Event += ActorHealthTracker_ActorDied;
		AdvancedCarHealthTracker.AdvancedCarDied_Event += AdvancedCarHealthTracker_AdvancedCarDied_Event;

		SetupEndZoneMultiIndicator();
		ReadOnlyCollection<RRPlayer> gsPlayers = RRGameMode.Current.Players;
		for (int i = 0; i < gsPlayers.Count; i++)
		{
			RRPlayer player = gsPlayers[i];
			player.health.resetPowershieldHP();
		}

		StartCoroutine(UpdateEndZoneMultiIndicator());

		return true;
	}

	public void										RRTeardownMission						()
	{
		if (!IsMissionRRInitialized)
		{
			return;
		}

		Debug.Log("Tearing Down current mission");
		AttemptRRTeardownMission();
		IsMissionRRInitialized = false;
	}

	protected virtual void							AttemptRRTeardownMission				()
	{
		RRGameMode.GameModeEndingAction -= GameModeEndingHandler;
		RRGameMode.GameModeFailedAction -= GameModeEndingHandler;

		ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
		for (int i = 0; i < players.Count; i++)
		{
			players[i].RRTeardownScene();
		}

		for (int i = 0; i < managedParticipants.Count; i++)
		{
			managedParticipants[i].RRTeardownParticipantForScene();
			managedParticipants[i].RRTeardownParticipant();
		}

		for (int i = 0; i < summoners.Count; i++)
		{
			summoners[i].RRTeardownSummoner();
		}

		RRSummonerMaster summonMaster = GetComponentInChildren<RRSummonerMaster>();
		if (summonMaster != null)
		{
			summonMaster.RRTeardownSummonMaster();
		}

		ActorHealthTracker.ActorDied_Event -= ActorHealthTracker_ActorDied;
		AdvancedCarHealthTracker.AdvancedCarDied_Event -= AdvancedCarHealthTracker_AdvancedCarDied_Event;

		storyMissionDialogueManager = null;

		if (endZoneMultiIndicator != null)
		{
			endZoneMultiIndicator.RRTeardown();
		}

		AIDrivingSpeedCalculator.RRTeardown();
	}

	#endregion

	#region Non-derived members cleaned up

	bool											ActivateObjectHierarchy      			()
	{
		Debug.Log("ACTIVATE EVERYTHING in our mission!!!");
		gameObject.SetActive(true);

		if (!gameObject.activeInHierarchy)
		{
			Debug.LogErrorFormat(this, "Mission-Mission '{0}' could not be activated. A parent object is likely disabled.", Name.Value);

			RRUtility.ErrorPause();
			return false;
		}

		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(true);
		}

        return true;
	}

	void UpdatePlayedMissionStats()
	{
		if (ID < 0)
		{
			return;
		}

		if (RRGameMode.Current.IsRestartedMission)
		{
			return;
		}

		SavedDataManager.PlayerSave currentProfileSave = SavedDataManager.CurrentProfileSave;
		currentProfileSave.missionsPlayed.Add(ID);

		List<TypeOfMission> keys = currentProfileSave.missionsPlayedSinceType.Keys.ToList();
		for (int idx = 0; idx < keys.Count; ++idx)
		{
			if (currentProfileSave.missionsPlayedSinceType[keys[idx]] < 4)
			{
				++currentProfileSave.missionsPlayedSinceType[keys[idx]];
			}
		}

		currentProfileSave.missionsPlayedSinceType[MissionType] = 0;

		SavedDataManager.SaveCurrentProfileSettingsAsync();
	}

	void SetupMainRoad()
	{
		EnableCorrectRoadMesh();

		if (mainRoadReplacement != null)
		{
			RoadData mainRoad = BradaNo.Tools.Manager<RRSceneManager>.Instance.mainRoad;
			mainRoad.baseRoadWidth = mainRoadReplacement.baseRoadWidth;
			mainRoad.leftLaneOffsets = mainRoadReplacement.leftLaneOffsets;
			mainRoad.rightLaneOffsets = mainRoadReplacement.rightLaneOffsets;
			mainRoad.trafficLaneRangeOverride = mainRoadReplacement.trafficLaneRangeOverride;

			// Make the same changes to the alt path, a bit of a temporary hack.
			RoadData altPathRoad = BradaNo.Tools.Manager<RRSceneManager>.Instance.mainRoadWithAltPaths;
			altPathRoad.baseRoadWidth = mainRoad.baseRoadWidth;
			altPathRoad.rightLaneOffsets = mainRoad.rightLaneOffsets.ToArray();
			altPathRoad.leftLaneOffsets = mainRoad.leftLaneOffsets.ToArray();
		}
	}

	void EnableCorrectRoadMesh()
	{
		RRSceneManager sceneManager = Manager<RRSceneManager>.Instance;

		if (sceneManager.noMainRoad)
		{
			return;
		}

		if (sceneManager.mainRoadMeshObject == null)
		{
			PDLogger.LogWarning("Main Road Mesh not set in the Scene Manager. If there is no road, please check the No Main Road option.");
			return;
		}

		for (int i = 0; i < sceneManager.allRoadMeshes.Length; i++)
		{
			sceneManager.allRoadMeshes[i].SetActive(false);
		}

		if (mainRoadReplacement != null)
		{
			mainRoadReplacement.roadMeshObject.SetActive(true);
			sceneManager.mainRoadMeshObject.SetActive(false);

			foreach (GameObject additionalObject in sceneManager.mainRoadAdditionalObjects)
			{
				if (additionalObject != null)
				{
					additionalObject.SetActive(false);
				}
			}
		}
		else
		{
			sceneManager.mainRoadMeshObject.SetActive(true);

			MainRoadReplacement[] replacements = FindObjectsOfType<MainRoadReplacement>();
			foreach (MainRoadReplacement replacement in replacements)
			{
				replacement.gameObject.SetActive(false);
			}

			foreach (GameObject additionalObject in sceneManager.mainRoadAdditionalObjects)
			{
				if (additionalObject != null)
				{
					additionalObject.SetActive(true);
				}
			}
		}
	}

	void EnableDynamicRoadObstacles()
	{
		if (OnlineMultiplayerController.onlineModeOn && OnlineMultiplayerController.Instance.thisComputerIsServer)
		{
			return;
		}

		GameObject[] sceneObstacles = Manager<RRSceneManager>.Instance.allDynamicRoadObstacles;
		if (sceneObstacles != null)
		{
			foreach (GameObject obstacle in sceneObstacles)
			{
				obstacle.SetActive(false);
			}
		}

		if (dynamicRoadObstalces != null)
		{
			foreach (GameObject obstacle in dynamicRoadObstalces)
			{
				obstacle.SetActive(true);

				if (sceneObstacles == null || !ArrayExtensions.Contains(sceneObstacles, obstacle))
				{
					PDLogger.LogErrorFormat("Road obstacle {0} exists in mission but not in scene manager.", obstacle.name);
				}
			}
		}
	}

	void GiveJumpJetsToPlayers()
	{
		ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
		for (int i = 0; i < players.Count; i++)
		{
			RRActor actor = players[i].actor;
			if (actor.jumpJets != null)
			{
				actor.jumpJets.gameObject.SetActive(true);
			}
			else
			{
				JumpJetsScript jumpJets = Instantiate(Manager<RROverseer>.Instance.GeneralData.JumpJetsPrefab);
				jumpJets.SetupJumpJets(actor);
				actor.jumpJets = jumpJets;
				actor.jumpJets.RRActuate();
			}
		}
	}

	void Assign_QuickRace_PlayerWeaponLevelsForMission()
	{
		QuickRacePlayerWeaponLevels quickRaceWeaponLevels = (this as RaceMission).quickRaceWeaponLevels;
		if (quickRaceWeaponLevels == null)
		{
			PDLogger.LogErrorFormat(this, "Current quick race mission '{0}' doesn't have its weapon levels prefab reference. This prefab is needed to know what weapons should drop in this quickrace mission.", name);
			RRUtility.ErrorPause();
			return;
		}

		ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
		for (int i = 0; i < players.Count; i++)
		{
			RRPlayer player = players[i];
			for (int iPlayerLevel = 0; iPlayerLevel < player.stats.weaponGroupLevels.Length; iPlayerLevel++)
			{
				for (int iRaceLevel = 0; iRaceLevel < quickRaceWeaponLevels.weaponGroupLevels.Length; iRaceLevel++)
				{
					if (player.stats.weaponGroupLevels[iPlayerLevel].WeaponGroup == quickRaceWeaponLevels.weaponGroupLevels[iRaceLevel].WeaponGroup)
					{
						player.stats.weaponGroupLevels[iPlayerLevel].groupLevel = Mathf.Min(quickRaceWeaponLevels.weaponGroupLevels[iRaceLevel].groupLevel, player.stats.weaponGroupLevels[iPlayerLevel].WeaponGroup.weaponsInGroup.Length - 1);
					}
				}
			}
		}
	}

	void EnhanceAIDifficultyForSpecificPlayerRiders()
	{
		foreach (RRPlayer player in RRGameMode.Current.Players)
		{
			if (player.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.STUN_MAN
				|| player.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.ONE_HEALTH_GROWING
				|| player.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.NO_SKILL_TREE
				|| player.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.NO_HEALTH_GAIN
				|| player.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.CRY_BABY_ONE_ARM
				|| player.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.HALLOWEEN
				|| player.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.NO_DROPS_MAN)
			{
				if (RRGameMode.Current.GameType != RRGameMode.Type.Campaign_Plus &&
					RRGameMode.Current.GameType != RRGameMode.Type.Campaign_PlusPlus &&
					!isThisABossMission &&
					AIMissionParticipantsDrivingDifficulty != AIDrivingDifficulty.VeryHard && 
					AIMissionParticipantsDrivingDifficulty != AIDrivingDifficulty.RooftopsHard)
				{
					AIMissionParticipantsDrivingDifficulty += 1;
				}

				if (AIBikeMeleeDifficulty != AIBikeController.AIMeleeDifficulty.OnlineSuperHard)
				{
					AIBikeMeleeDifficulty += 2;
				}
				break;
			}
		}
	}

	void EnhanceAIDifficultyForCampaignPlus()
	{
		AIMissionParticipantsDrivingDifficulty = AIMissionParticipantsDrivingDifficultyCampaignPlus;

		AIBikeMeleeDifficulty = AIBikeController.AIMeleeDifficulty.VeryHard;

		AIBikeHorizontalEngagementAggression = AIHorizontalEngagementAggression.VeryHard;

		maxNumberOfMagnetingAIPerPlayer = maxNumberOfMagnetingAIPerPlayer + 1;
	}

	void InitializeRRParticipants()
	{
		// HACK HACK HACK
		// This is a pretty costly operation to do just once...
		RRParticipant[] participants = GetComponentsInChildren<RRParticipant>(true);
		for (int i = 0; i < participants.Length; i++)
		{
			allParticipants.Add(participants[i]);

			bool participantHasSummoner = (participants[i].GetComponentInParent<RRSummonerBase>() != null || participants[i].GetComponentInParent<RRSummonerMaster>() != null);
			if (!participantHasSummoner)
			{
				if (participants[i].RRInitializeParticipant(null) && participants[i].RRInitializeParticipantForScene())
				{
					managedParticipants.Add(participants[i]);
				}
				else
				{
					PDLogger.LogWarningFormat(participants[i], "Disabling participant '{0}' because initialization failed.", participants[i].name);
					RRUtility.ErrorPause();
					participants[i].gameObject.SetActive(false);
				}
			}
		}
	}

	void PlacePlayersAtMissionStartPoint()
	{
        startPoint.UpdateWorldPlacement(this);
		endPoint.UpdateWorldPlacement(this);

		var players = RRGameMode.Current.Players;
		var roadData = startPoint.targetRoad;

		var worldPlacements = new WorldPlacement[4];
		var nodeIndexesAtPlacements = new int[4];

		var roadPlacement = startPoint.Copy();
		roadPlacement.flipDirection = false;

		const int SpaceBetweenRowsInNodes = 2;
		int roadRows = Mathf.CeilToInt(players.Count / (float)roadData.NumberOfLanes);

		if (roadRows > 1)
		{
			int numNodesSpannedBetweenRows = (roadRows - 1) * SpaceBetweenRowsInNodes;

			if (roadPlacement.nodeIndex < numNodesSpannedBetweenRows)
			{
				roadPlacement.nodeIndex += numNodesSpannedBetweenRows - roadPlacement.nodeIndex;

				if (roadPlacement.nodeIndex > (roadData.nodes.Length - 1))
				{
					throw new ActivationException(string.Format("This road is too short to even place the players. What'd you break?\nRoad: '{0}', Scene: '{1}'", roadData.roadName, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name));
				}
			}
		}

		int roadLayer = 1 << Manager<RROverseer>.Instance.GeneralData.RoadLayer;

		int roadLaneCounter = roadData.leftLaneOffsets.Length + 1;
		for (int iPlayer = 0; iPlayer < players.Count; ++iPlayer)
		{
			roadPlacement.laneIndex = roadLaneCounter;
			roadPlacement.UpdateWorldPlacement(players[iPlayer].actor);
			worldPlacements[iPlayer] = roadPlacement.worldPlacement;
			nodeIndexesAtPlacements[iPlayer] = roadPlacement.nodeIndex;

			// When hitting the last lane, start back on the next row to handle players >4
			if (roadLaneCounter == roadData.leftLaneOffsets.Length)
			{
				roadPlacement.nodeIndex -= SpaceBetweenRowsInNodes;
			}

			roadLaneCounter++;

			if (roadLaneCounter == (roadData.NumberOfLanes + 1))
			{
				roadLaneCounter = 1;
			}
		}

		for (int iPlayer = 0; iPlayer < players.Count; ++iPlayer)
		{
			bool stillLooking = true;
			bool isFirstHit = true;
			var position = worldPlacements[iPlayer].position;
			int tries = 0;
			while (stillLooking)
			{
				if (tries == 15)
				{
					stillLooking = false;
					worldPlacements[iPlayer].position = startPoint.worldPlacement.position;
					worldPlacements[iPlayer].rotation = startPoint.worldPlacement.rotation;
				}
				else
				{
					tries++;
					RaycastHit hit;
					if (!isFirstHit)
					{
						Vector2 r = UnityEngine.Random.insideUnitCircle.normalized * 2.0f;
						var r3 = new Vector3(r.x, 0.0f, r.y);

						WorldPlacement placement = startPoint.worldPlacement;
						position = placement.position + r3;
					}

					isFirstHit = false;
					Vector3 hitPosition = position + Vector3.up * 3;

					Vector3 roadNodeLeftOrRightCheck = (roadPlacement.targetRoad.nodes)[nodeIndexesAtPlacements[iPlayer]].direction;
					bool mainRaycast = Physics.Raycast(hitPosition, Vector3.down, out hit, 50, roadLayer);

					bool rightRaycast = Physics.Raycast((hitPosition + roadNodeLeftOrRightCheck), Vector3.down, out hit, 50, roadLayer);
					bool leftRayCast = Physics.Raycast((hitPosition - roadNodeLeftOrRightCheck), Vector3.down, out hit, 50, roadLayer);

					if (mainRaycast && rightRaycast && leftRayCast)
					{
						worldPlacements[iPlayer].position = position;
						stillLooking = false;
					}
				}
			}
		}

		// Actuate
		{
			for (int iPlayer = 0; iPlayer < players.Count; ++iPlayer)
			{
				RRActor player = players[iPlayer].actor;
			    var worldPlacement = worldPlacements[iPlayer];

				player.VehicleTransform.rotation = worldPlacement.rotation;
			    Vector3 position = worldPlacement.position;

			    position += player.VehicleTransform.position - player.UnchangingElements.motorcyclePrefabInstantiationPoint.position;

				if (player.VehicleTransform.position != position)
				{
					player.VehicleTransform.position = position;
					player.AIBikeController.DetermineRoadNodesInFrontAndBehindActor(AIBikeController.SearchRadius.All);
					player.AIBikeController.DetermineRoadNodesInFrontAndBehindActorAltPath(AIBikeController.SearchRadius.All);
				}

				player.Bike.Rigidbody.velocity = Vector3.zero;


				players[iPlayer].cameraPivot.SnapCameraPivotObjectToStandardPosition();
				players[iPlayer].cameraPivot.SnapCameraPivotObjectToStandardRotation();
				player.AIBikeController.BreakAllMagnetLinks();
			}
		}
	}

	void InitializeSummoners()
	{
		RRSummonerBase[] summonerBases = GetComponentsInChildren<RRSummonerBase>(true);
		for (int i = 0; i < summonerBases.Length; i++)
		{
			if (summonerBases[i].RRInitializeSummoner())
			{
				summoners.Add(summonerBases[i]);
			}
			else
			{
				PDLogger.LogWarningFormat(summonerBases[i], "Disabling summoner '{0}' because initialization failed.", summonerBases[i].name);
				RRUtility.ErrorPause();
				summonerBases[i].gameObject.SetActive(false);
			}
		}

		RRSummonerMaster summonerMaster = GetComponentInChildren<RRSummonerMaster>();
		if (summonerMaster != null && summonerMaster.RRInitializeSummonMaster() == false)
		{
			PDLogger.LogWarningFormat(summonerMaster, "Disabling summoner master {0} because initialization failed.", summonerMaster.name);
			RRUtility.ErrorPause();
			summonerMaster.gameObject.SetActive(false);
		}

	}

	void SetupTrafficConditions()
	{
		if (Manager<RRTrafficManager>.Instance == null)
		{
			PDLogger.LogWarning(this, "Mission-No traffic manager found in this scene, so this mission will not have traffic.");
			RRUtility.ErrorPause();
			return;
		}

		if (RRGameMode.Current != null && RRGameMode.Current.Players.Count > 0 && RRGameMode.Current.Players[0] != null)
		{
			RRPlayer player1 = RRGameMode.Current.Players[0];
			if (player1.stats.hasTrafficIsOnYourTeamThisMission)
			{
				trafficDensity = RRTrafficManager.TrafficDensity.High;
				rightLanesTrafficDirection = RRTrafficManager.TrafficDirection.Reverse;
				leftLanesTrafficDirection = RRTrafficManager.TrafficDirection.Reverse;
				reverseTrafficMaxSpeed = 50;
				forwardTrafficMaxSpeed = 50;
				isTrafficCrazy = false;
				isCarRainModeOn = false;
			}
		}

		Manager<RRTrafficManager>.Instance.
			ChangeTrafficSettings(trafficDensity, rightLanesTrafficDirection, leftLanesTrafficDirection, reverseTrafficMaxSpeed, forwardTrafficMaxSpeed, isTrafficCrazy, isCarRainModeOn);
	}

	void ToggleActorHeadlights(bool headlightsToggle)
	{
		for (int i = 0; i < allParticipants.Count; i++)
		{
			RRActor actor = allParticipants[i] as RRActor;
			if (actor != null)
			{
				actor.ToggleBikeHeadlights(headlightsToggle);
			}
		}

		// we might not have participants in a quick race loaded into the scene, so we need to do this bit as well:
		ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
		for (int i = 0; i < players.Count; i++)
		{
			players[i].actor.ToggleBikeHeadlights(headlightsToggle);
		}
	}

	protected IEnumerator DisplayMissionStartGUI()
	{
		yield return new WaitForSeconds(TimeTilDisplayMissionTypeOnHUD);
		ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
		for(int i=0; i<players.Count; i++)
		{
			players[i].rrHUD.DisplayMissionObjective(String.Format(ScriptLocalization.Missions.ObjectiveFormat, missionObjectiveText));
		}

		if (isCarRainModeOn)
		{
			for(int i=0; i<players.Count; i++)
			{
				players[i].rrHUD.DisplayNewCarRainHallucinogenicMessage(ScriptLocalization.HUD.CarRainWarning);
			}
		}
		if (isTrafficCrazy)
		{
			for(int i=0; i<players.Count; i++)
			{
				players[i].rrHUD.DisplayNewCarRainHallucinogenicMessage(ScriptLocalization.HUD.CrazyModeWarning);
			}
		}
	}

	public bool										IsMissionRRActuated						{ get; private set; }

	public bool										RRActuateMission						()
	{
		if (IsMissionRRActuated)
		{
			return true;
		}

		IsMissionRRActuated = AttemptRRActuateMission();
		return IsMissionRRActuated;
	}

	protected virtual bool							AttemptRRActuateMission					()
	{
		ActuateParticipants();
		ActuateSummoners();

		OnMissionStarting();

		PlayDialogue(StorySegment.DialogueSetType.MissionBeginning);

		return true;
	}

	public bool RRDeactuateMission()
	{
		if (!IsMissionRRActuated)
		{
			return true;
		}

		IsMissionRRActuated = !AttemptRRDeactuateMission();
		IsMissionActuated = false;
		return !IsMissionRRActuated;
	}

	protected virtual bool AttemptRRDeactuateMission()
	{
		ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
		for (int i = 0; i < players.Count; i++)
		{
			players[i].RRDeactuatePlayer();
			players[i].rrHUD.DisableAllMissionSpecificHUDelements();
			players[i].rrHUD.DestroyExistingEnemyIconsOnProgressBarAndClearList();
		}

		for (int i = 0; i < managedParticipants.Count; i++)
		{
			managedParticipants[i].RRDeactuateParticipant();
			managedParticipants[i].gameObject.SetActive(false);
		}

		for (int i = 0; i < summoners.Count; i++)
		{
			summoners[i].RRDeactuateSummoner();
		}

		RRSummonerMaster summonMaster = GetComponentInChildren<RRSummonerMaster>();
		if (summonMaster != null)
		{
			summonMaster.RRDeactuateSummonMaster();
		}

		MissionProgressBar progressBar = GetComponent<MissionProgressBar>();
		if (progressBar != null)
		{
			progressBar.RRDeactuateProgressBar();
		}

		return true;
	}

	void ActuateParticipants()
	{
		ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
		for (int i = 0; i < players.Count; i++)
		{
			if (players[i].RRActuatePlayer() == false)
			{
				PDLogger.LogWarningFormat(players[i].actor, "Unable to activate player '{0}'.", players[i].actor.name);
				RRUtility.ErrorPause();
				throw new ActivationException("Failed to activate a player actor");
			}
		}

		for (int i = managedParticipants.Count - 1; i >= 0; i--)
		{
			if (managedParticipants[i].RRActuateParticipant() == false)
			{
				PDLogger.LogWarningFormat(managedParticipants[i], "Disabling participant '{0}' because actuation failed.", managedParticipants[i].name);
				RRUtility.ErrorPause();
				managedParticipants[i].RRTeardownParticipant();
				managedParticipants[i].gameObject.SetActive(false);
				managedParticipants.RemoveAt(i);
				continue;
			}
		}
	}

	void ActuateSummoners()
	{
		for (int i = summoners.Count - 1; i >= 0; i--)
		{
			if(summoners[i].IsAutoStarted)
			{
				continue;
			}

			// Since triggers are going to be dependent on the player for activation,
			// we don't want to actuate summoners that are controlled by triggers on start.
			if (summoners[i].GetComponentInChildren<RRSummonerTriggerZone>() != null)
			{
				continue;
			}

			if (summoners[i].RRActuateSummoner() == false)
			{
				PDLogger.LogWarningFormat(summoners[i], "Disabling summoner '{0}' because activation failed.", summoners[i].name);
				RRUtility.ErrorPause();
				summoners[i].gameObject.SetActive(false);
				summoners.RemoveAt(i);
				continue;
			}
		}

		RRSummonerMaster summonMaster = GetComponentInChildren<RRSummonerMaster>();
		if (summonMaster != null)
		{
			summonMaster.RRActuateSummonMaster();
		}
	}

	void InitializeStoryDialogueManager()
	{
		if (string.IsNullOrEmpty(storyDialogueSet) || RRGameMode.Current.GameType == RRGameMode.Type.QuickRace)
		{
			return;
		}

		StoryDialogueSet set = BradaNo.Tools.Manager<RROverseer>.Instance.StoryData.GetDialogueSet(storyDialogueSet);
		PDAssert.IsNotNull(set, string.Format("Dialogue set {1} for mission {0} is null.", Name, storyDialogueSet));

		storyMissionDialogueManager = new StoryMissionDialogueManager(set, this);
	}

	protected void PlayDialogue(StorySegment.DialogueSetType dialogueType)
	{
		if (storyMissionDialogueManager != null)
		{
			storyMissionDialogueManager.PlayDialogue(dialogueType);
		}
	}

	protected virtual void ActorHealthTracker_ActorDied(RRActor actorWhoDied, RRActor actorWhoKilledThem)
	{
		// Originally intended for story missions, but not really anything tying it to that...

		if (actorWhoKilledThem != null && actorWhoKilledThem.IsPlayer && !actorWhoDied.IsPlayer && !actorWhoDied.IsAllyOfPlayer)
		{
			if (IsMissionParticipant(actorWhoDied))
			{
				PlayDialogue(StorySegment.DialogueSetType.KillActor);
			}
		}
	}

	protected virtual void AdvancedCarHealthTracker_AdvancedCarDied_Event(RRAdvancedCar advancedCar, RRActor actorWhoKilledThem)
	{
		if (actorWhoKilledThem != null && actorWhoKilledThem.IsPlayer)
		{
			if (IsMissionParticipant(advancedCar))
			{
				PlayDialogue(StorySegment.DialogueSetType.KillAdvancedCar);
			}
		}
	}

	public void PlayMissionEndingingDialogue(bool didWin)
	{
		if(RRGameMode.Current.GameType == RRGameMode.Type.PerformanceTesting)
		{
			return; //In the performance testing scene, it crashes if dialogue tries to play.
		}
		ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
        players[0].rrHUD.HudCanvas.worldCamera = GUIManager.GUICamera.Camera;

        if (string.IsNullOrEmpty(storyDialogueSet))
		{
			return;
		}

		var dialogueSetType = didWin ? StorySegment.DialogueSetType.MissionEndingWin : StorySegment.DialogueSetType.MissionEndingFail;
		if (!didWin && RRGameMode.Current.PlaythroughStatus == RRGameMode.Status.FailedDied)
		{
			dialogueSetType = StorySegment.DialogueSetType.PlayerDied;
		}

		PlayDialogue(dialogueSetType);
	}

	void SetupEndZoneMultiIndicator()
	{
		if (endZoneIndicatorPrefab == null)
		{
			PDLogger.LogWarningFormat(this, "Asset-MultIndicator prefab is not assigned to '{0}'", name);
			return;
		}

		endZoneMultiIndicator = (Instantiate(endZoneIndicatorPrefab));
		endZoneMultiIndicator.RRInitialize(null);
		if (finishLine != null)
		{
			endZoneMultiIndicator.SetTransformToFollow(finishLine.endZone.transform, 4);
		}

		endZoneMultiIndicator.SetIndicatorTexture(endZoneIndicatorTexture, MultiIndicator.TexturePriority.MISSION_BASED, scaleWithCamDistance: true);
		endZoneMultiIndicator.transform.SetParent(Manager<RRSceneManager>.Instance.DynamicObjectContainer.transform);
	}

	const float DistanceFromEndZoneToSetMultiIndicatorVisible = 2000;
	const float TimeBtwnRecalculateDistToFinishForHUD = 1.5f;
	IEnumerator UpdateEndZoneMultiIndicator()
	{
		RoadNode[] nodes;
		float endNodeDistance = endPoint.targetRoad.nodes[endPoint.nodeIndex].distanceFromStart;

		if (endZoneMultiIndicator == null)
		{
			yield break;
		}

		while (true)
		{
			nodes = endPoint.targetRoad.nodes;
			ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
			for (int i = 0; i < players.Count; i++)
			{
				float playerDistance;

				if (IsMissionReversed)
				{
					int nodeIdx = nodes.Length - players[i].actor.RoadPosition.NextNodeIndex - 1;
					playerDistance = nodes[nodeIdx].distanceFromStart;
					playerDistance += Mathf.Sqrt(players[i].actor.RoadPosition.SqrDistanceToNextNode);
				}
				else
				{
					int nodeIdx = players[i].actor.RoadPosition.NextNodeIndex;
					playerDistance = nodes[nodeIdx].distanceFromStart;
					playerDistance -= Mathf.Sqrt(players[i].actor.RoadPosition.SqrDistanceToNextNode);
				}

				// If we are too far from the target, don't show the indicator
				float absDistToEnd = Mathf.Abs(endNodeDistance - playerDistance);
				if (absDistToEnd >= DistanceFromEndZoneToSetMultiIndicatorVisible)
				{
					endZoneMultiIndicator.SetVisibleToPlayer(i, false);
				}
				// If we're really close to the target, don't show the indicator
				else if (absDistToEnd <= 75)
				{
					endZoneMultiIndicator.SetVisibleToPlayer(i, false);
				}
				// Otherwise, show the indicator
				else
				{
					endZoneMultiIndicator.SetVisibleToPlayer(i, true);
				}
			}

			yield return new WaitForSeconds(TimeBtwnRecalculateDistToFinishForHUD);
		}
	}

	#endregion

	// ReSharper disable Unity.InefficientPropertyAccess
	public virtual void DEBUG_ForceMissionFail()
	{
		if (!RRDebug.IsEditorOrDebugBuild)
		{
			return;
		}
		MissionCompletedText = "DEBUG: Mission Fail Forced";
		MissionOver_Fail();
	}

	public virtual void DEBUG_ForceMissionWin()
	{
		if (!RRDebug.IsEditorOrDebugBuild)
		{
			return;
		}
		MissionCompletedText = "DEBUG: Mission Win Forced";
		MissionOver_Win();
	}
	// ReSharper restore Unity.InefficientPropertyAccess

	void DEBUG_UpdateDebugInfoForNewMissionOnPlayerHUDs()
	{
		if (!RRDebug.IsEditorOrDebugBuild)
		{
			return;
		}

		Group g;
		int idx;
		BradaNo.Tools.Manager<RRSceneManager>.Instance.DetermineMissionGroupAndIndex(this, out g, out idx);

		string debugInfo =
			UnityEngine.SceneManagement.SceneManager.GetActiveScene().name
#if UNITY_EDITOR || RR_DEBUG_REMOTE
			+ "  Group:" + g + "  Mission:" + Name.Value
#endif
			;

		ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
		for (int i = 0; i < players.Count; i++)
		{
			players[i].rrHUD.DEBUG_UpdateSceneAndMissionInfo(debugInfo);
		}
	}

	[ContextMenu("Force This Mission")]
	protected void SetThisMissionAsForced()
	{
	}

	[ContextMenu("Reset Mission ID")]
	protected void ResetMissionID()
	{
		missionID = -1;
	}

	[ContextMenu("Auto-size end zone")]
	protected void AutoSizeEndZone()
	{
		if (finishLine == null)
		{
			return;
		}

		MissionEndZone endZone = finishLine.GetComponentInChildren<MissionEndZone>(true);
		if (endZone == null)
		{
			return;
		}

		BoxCollider boxCollider = endZone.Collider as BoxCollider;
		if (boxCollider == null)
		{
			return;
		}

		RoadNode endNode;
		endPoint.GetRoadNode(out endNode, this);

		const float raiseHeight = 20f;
		const float maxSideDistance = 150f;

		Vector3 origin = endNode.position + raiseHeight * Vector3.up;
		Vector3 sideDirection = Vector3.Cross(endNode.direction, endNode.normal);
		RaycastHit hit;

		Vector3 firstEdge = origin + maxSideDistance * sideDirection;
		if (Physics.Raycast(origin, sideDirection, out hit, maxSideDistance))
		{
			firstEdge = hit.point;
		}

		Vector3 secondEdge = origin - maxSideDistance * sideDirection;
		if (Physics.Raycast(origin, -sideDirection, out hit, maxSideDistance))
		{
			secondEdge = hit.point;
		}

		Vector3 center = 0.5f * (secondEdge + firstEdge);
		center = endZone.transform.InverseTransformPoint(center);
		endZone.transform.SetLocalX(center.x);

		Vector3 scale = endZone.transform.localScale;
		scale.x = (secondEdge - firstEdge).magnitude;
		endZone.transform.localScale = scale;
	}
}
