using System;
using UnityEngine;

/// <summary>
/// "To be continued", shown when a playthrough is beaten; Continue closes it and ends the playthrough through the callback.
/// </summary>
public class ToBeContinuedMenu : GUIMenu
{
    [SerializeField]
    private UILabel textLabel = null;

    public void Show(Action onHide)
    {
        textLabel.text = RRGameMode.Current.GameData.ToBeContinuedText;
        ShowInternal(onHide, SystemInputOnly);
    }

    protected override void ContinueClicked(int playerIndex)
    {
        HideGUIPopup();
    }
}
