namespace Start
{
	/// <summary>
	/// The AI's data in its plainest working form: the speeds the AI riders and cars drive at and rubber-band between,
	/// the gas pedal they hold them with, their lane changes, and the traffic cars' engine. Difficulty modifiers are
	/// left at nothing, so every difficulty drives alike.
	/// </summary>
	static class AI
	{
		internal static void SetData(AIDataContainer ai)
		{
			foreach (var setting in new (string field, object value)[]
			{
				// The speeds, under a bike's top speed: a base speed, and how far rubber-banding takes it down or up.
				("baseSpeed", 30f), ("minimumSpeed", 15f), ("baseGasPedal", 1f),
				("numberOfRoadNodesAwayFromPlayerForStayInFrontAI", 10),
				("stayNearPlayerCatchUpSpeed", 40f), ("stayNearPlayerCatchUpSpeedRooftops", 40f), ("stayNearPlayerCatchUpSpeedAdvancedCars", 40f),
				("stayNearPlayerSlowDownSpeed", 20f), ("maxStayNearPlayerCatchupSpeedWhenPlayerUsingNitro", 35f), ("stayNearPlayerSlowDownSpeedWhenPlayerUsingNitro", 25f),
				("amountOfTimeForSeparatingRacers", 3f), ("amountOfSpeedChangeForSeparatingRacers", 5f),
				("baseSpeedModifierMinimum", -2f), ("baseSpeedModifierMaximum", 2f),
				("distToPlayerToBehaveLikeStayNearPlayer", 100f), ("takedownTargetCatchupGasPedalModifier", 0.2f),
				("takedownParticipantRubberbandingSpeedModifier", 0.5f), ("rooftopsTakedownParticipantRubberbandingSpeedModifier", 0.5f),
				("minimumTakedownParticipantRubberbandingSpeed", 20f), ("maximumTakedownParticipantRubberbandingSpeed", 40f),
				("raceParticipantRubberbandingSpeedModifier", 0.5f),
				("minimumRaceMissionParticipantRubberbandingSpeed", 20f), ("maximumRaceMissionParticipantRubberbandingSpeed", 40f),
				// Magneting: riding alongside a target to fight it.
				("defaultFullyMagnetingDistance", 20f), ("stayNearPlayerMagnetingDistance", 20f), ("maxMagnetingSpeedWhenPlayerUsingNitro", 35f),
				("minimumSpeedOfTargetToMagnet", 5f), ("magnetingSpeedModifier", 0.5f),
				("magnetingBehindFactor", 1f), ("magnetingBehindFactorAdvancedCars", 1f), ("magnetingInFrontFactor", 1f), ("magnetingInFrontFactorAdvanedCars", 1f),
				("minimumMagnetingSpeed", 15f), ("maximumMagnetingSpeed", 40f),
				("meleeDifficultyEasyFrequency", 1.5f), ("meleeDifficultyNormalFrequency", 1f), ("meleeDifficultyHardFrequency", 0.75f),
				("meleeDifficultyVeryHardFrequency", 0.5f), ("meleeDifficultyOnlineSuperHardFrequency", 0.5f),
				// The gas pedal that holds a speed.
				("maximumGasPedalAmount", 1f), ("minimumGasPedalAmount", 0f), ("adjustGasPedalWhenThisCloseToDesiredSpeed", 5f),
				("breakWhenOverTargetSpeedByThisAmountBikers", 5f), ("breakWhenOverTargetSpeedByThisAmountAdvCars", 5f),
				("minimumGasPedalForMaintainingSpeed", 0.5f), ("maintainGasPedalAtThisSpeed", 1f),
				// Cars.
				("minimumTimeBetweenLaneSwitches", 5f), ("maximumTimeBetweenLaneSwitches", 10f), ("advancedCarAttackSteeringAmount", 0.5f),
				("trafficCarMaxMotorTorque", 6500f), ("trafficCarSteeringMultiplier", 150f),
			})
			{
				FirstScene.Set(ai, setting.field, setting.value);
			}
		}
	}
}
