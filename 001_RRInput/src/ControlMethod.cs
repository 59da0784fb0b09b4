/// <summary>
/// How a player controls the game: mouse and keyboard, or a joystick.
/// </summary>
public enum ControlMethod
{
    MouseAndKeyboard,
    Joystick
}
