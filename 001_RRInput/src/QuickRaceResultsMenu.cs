/// <summary>
/// The results of a quick race. Continue closes it and hands control back through the hide callback.
/// </summary>
public class QuickRaceResultsMenu : GUIMenu
{
    protected override void ContinueClicked(int playerIndex)
    {
        HideGUIPopup();
    }
}
