using System;

/// <summary>
/// "To be continued", shown when a playthrough is beaten; Continue closes it and ends the playthrough through the callback.
/// </summary>
public class ToBeContinuedMenu : GUIMenu
{
    public void Show(Action onHide)
    {
        ShowInternal(onHide, SystemInputOnly);
    }

    protected override void ContinueClicked(int playerIndex)
    {
        HideGUIPopup();
    }
}
