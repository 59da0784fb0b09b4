using BradaNo.Tools;

/// <summary>
/// Where the game reports its analytics events. No analytics service is reached from here: each event is written to
/// the log.
/// </summary>
public static class AnalyticsManager
{
	public static void LogCampaignEndlessStarted(int playerCount)
	{
		PDLogger.LogFormat("Analytics: campaign endless started with {0} player(s)", playerCount);
	}

	public static void LogCampaignEndlessEnded(bool didUserBeatGame, bool died, bool missionFailed, int playerCount)
	{
		PDLogger.LogFormat("Analytics: campaign endless ended (beat game: {0}, died: {1}, mission failed: {2}) with {3} player(s)",
			didUserBeatGame, died, missionFailed, playerCount);
	}

	public static void LogMissionFailed()
	{
		PDLogger.Log("Analytics: mission failed");
	}
}
