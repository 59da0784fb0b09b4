using System;

/// <summary>
/// The online results popup; the server closes it for everyone when the next round starts.
/// </summary>
public class GUIMultiplayerStats : GUIPopup
{
    [NonSerialized]
    public bool isShowing;

    public void CloseResultsPopup()
    {
        if (isShowing)
        {
            HideGUIPopup();
        }
    }

    protected override void GUIPopupShowCompleted()
    {
        base.GUIPopupShowCompleted();
        isShowing = true;
    }

    protected override void GUIPopupHideCompleted()
    {
        base.GUIPopupHideCompleted();
        isShowing = false;
    }
}
