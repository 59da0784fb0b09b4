/// <summary>
/// A child of a GUIInteractable that changes its look with the interactable's state.
/// </summary>
public interface IGUIStateful
{
    void GoToState(GUIState state);
}
