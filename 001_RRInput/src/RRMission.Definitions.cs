public partial class RRMission
{
	public enum AltRouteUseType
	{
		AlwaysUseMainRoute,
		AlwaysUseAltRoute,
		UseAltRouteHalfTheTime,
	}

	public enum TypeOfMission
	{
		TimeTrial,
		TimedTakedown,
		Takedown,
		Race,
		Survival,
        AttractPolice,
        EscortToEscapePoint,
		TimedEscort,
		TakeDownWithEnvironment,
        /// <summary>
        /// GetLocalizedTypeName returns a fixed, unlocalized name for this value.
        /// </summary>
        EndingCutscene
    }

	public enum Group
	{
		A,
		B,
		C,
		D,
		E,
		F,
		QuickRace,
		NULL,
	}

	/// <summary>
	/// Order matters: a difficulty rise adds 1, so Normal becomes SuperNormal; VeryHard and
	/// RooftopsHard are never raised, so a rise cannot cross into the rooftop values or run past
	/// the end.
	/// </summary>
	public enum AIDrivingDifficulty
	{
		VeryEasy,
		Easy,
		LessEasy,
		Normal,
		SuperNormal,
		Hard,
		VeryHard,
		RooftopsEasy,
		RooftopsNormal,
		RooftopsHard
	}

	public enum AIHorizontalEngagementAggression
	{
		VeryEasy,
		Easy,
		Normal,
		Hard,
		VeryHard,
	}

    public enum AIAdvancedCarSideswipeAggression
    {
        None = 0,
        VeryEasy = 1,
        Easy = 2, 
        Normal = 3,
        Hard = 4,
        VeryHard = 5
    }



}
