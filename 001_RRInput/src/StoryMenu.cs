/// <summary>
/// A story scene between missions. Continue and Skip close it and hand control back through the hide callback.
/// </summary>
public class StoryMenu : GUIMenu
{
    protected override void ContinueClicked(int playerIndex)
    {
        HideGUIPopup();
    }

    protected override void DoneClicked(int playerIndex)
    {
        HideGUIPopup();
    }
}
