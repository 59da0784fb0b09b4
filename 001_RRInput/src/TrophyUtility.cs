using BradaNo.Tools;

public static class TrophyUtility
{
    /// <summary>
    /// The worst finishing position (0 is first place, as in RaceResult.finishPosition) that still earns the trophy.
    /// </summary>
    public static int RequiredPositionForTrophy(QuickRaceTrophy trophy)
    {
        switch (trophy)
        {
            case QuickRaceTrophy.Gold:
                return 0;
            case QuickRaceTrophy.Silver:
                return 1;
            case QuickRaceTrophy.Bronze:
                return 2;
            default:
                PDLogger.LogErrorFormat("Unimplemented {0}: {1}", trophy.GetType(), trophy);
                return -1;
        }
    }
}
