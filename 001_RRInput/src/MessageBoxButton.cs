/// <summary>
/// The buttons of a plain message box, given to ConfirmationDialog.Show as the player it is shown to:
/// an Ok box is answered through the system selection (index 4), by whoever uses the menus.
/// </summary>
public static class MessageBoxButton
{
    public const int Ok = 4;
}
