/// <summary>
/// The look of a GUI element: idle, normal, pressed, selected, disabled, or its alternate (selected) look.
/// </summary>
public enum GUIState
{
    Idle,
    Normal,
    Pressed,
    Selected,
    Disabled,
    AlternateActive
}
