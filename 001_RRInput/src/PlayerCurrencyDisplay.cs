using UnityEngine;

/// <summary>
/// Shows the cash of one player of the current game mode.
/// </summary>
public class PlayerCurrencyDisplay : MonoBehaviour
{
    [SerializeField]
    private UILabel cashLabel = null;

    private int playerIndex;

    public void Initialize(int playerIndex)
    {
        this.playerIndex = playerIndex;
    }

    public void RefreshDisplay()
    {
        if (RRGameMode.Current == null || playerIndex < 0 || playerIndex >= RRGameMode.Current.Players.Count)
        {
            cashLabel.text = string.Empty;
            return;
        }
        cashLabel.text = string.Format(I2.Loc.ScriptLocalization.Misc.CashAmountFormat, RRGameMode.Current.Players[playerIndex].stats.currentMoney);
    }
}
