using System;

/// <summary>
/// The quick race's level picker. Continue and Back close it and hand control back through the hide callback.
/// </summary>
public class QuickRaceLevelSelectMenu : GUIMenu
{
    [NonSerialized]
    public bool isShowing;

    protected override void GUIPopupShowCompleted()
    {
        base.GUIPopupShowCompleted();
        isShowing = true;
    }

    protected override void ContinueClicked(int playerIndex)
    {
        HideGUIPopup();
    }

    protected override void BackClicked(int playerIndex)
    {
        HideGUIPopup();
    }

    protected override void GUIPopupHideCompleted()
    {
        base.GUIPopupHideCompleted();
        isShowing = false;
    }
}
