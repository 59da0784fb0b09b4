using System;
using UnityEngine;

/// <summary>
/// The results of a quick race: the best finish saved for it and the trophy that finish earns. Continue closes it and
/// hands control back through the hide callback.
/// </summary>
public class QuickRaceResultsMenu : GUIMenu
{
    [SerializeField]
    private UILabel resultLabel = null;

    public void Show(int missionID, Action onHide)
    {
        RaceResult result;
        resultLabel.text = SavedDataManager.CurrentProfileSave.quickRaceResults.TryGetValue(missionID, out result)
            ? string.Format("{0}  {1:0.00}  {2}", LocalizationUtility.GetOrdinal(result.finishPosition + 1), result.finishTime, TrophyName(result.finishPosition))
            : string.Empty;
        ShowInternal(onHide, SystemInputOnly);
    }

    /// <summary>The name of the best trophy a finishing position earns, or nothing.</summary>
    private static string TrophyName(int finishPosition)
    {
        if (finishPosition <= TrophyUtility.RequiredPositionForTrophy(QuickRaceTrophy.Gold)) return I2.Loc.ScriptLocalization.Misc.GoldTrophyName;
        if (finishPosition <= TrophyUtility.RequiredPositionForTrophy(QuickRaceTrophy.Silver)) return I2.Loc.ScriptLocalization.Misc.SilverTrophyName;
        if (finishPosition <= TrophyUtility.RequiredPositionForTrophy(QuickRaceTrophy.Bronze)) return I2.Loc.ScriptLocalization.Misc.BronzeTrophyName;
        return string.Empty;
    }

    protected override void ContinueClicked(int playerIndex)
    {
        HideGUIPopup();
    }
}
