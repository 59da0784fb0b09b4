using System;
using UnityEngine;

/// <summary>
/// The results of a playthrough: how far it got, the cash and XP of its first player. Continue goes on through the callback.
/// </summary>
public class PlaythroughResultsMenu : GUIMenu
{
    [SerializeField]
    private UILabel levelsReachedLabel = null;

    [SerializeField]
    private UILabel cashLabel = null;

    [SerializeField]
    private UILabel xpLabel = null;

    [NonSerialized]
    public bool isShowing;

    public void Show(Action onHide)
    {
        RRGameMode gameMode = RRGameMode.Current;
        RRPlayer player = gameMode != null && gameMode.Players.Count > 0 ? gameMode.Players[0] : null;
        levelsReachedLabel.text = gameMode != null ? (gameMode.CurrentLevelIndex + 1).ToString() : string.Empty;
        cashLabel.text = player != null ? string.Format(I2.Loc.ScriptLocalization.Misc.CashAmountFormat, player.stats.currentMoney) : string.Empty;
        xpLabel.text = player != null ? player.stats.currentXP.ToString() : string.Empty;
        ShowInternal(onHide, SystemInputOnly);
        isShowing = true;
    }

    protected override void ContinueClicked(int playerIndex)
    {
        HideGUIPopup();
    }

    protected override void GUIPopupHideCompleted()
    {
        base.GUIPopupHideCompleted();
        isShowing = false;
    }
}
