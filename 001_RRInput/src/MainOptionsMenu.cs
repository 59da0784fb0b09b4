using UnityEngine;

/// <summary>
/// The options hub of the main menu: opens the video, sound and input options, which come back here.
/// </summary>
public class MainOptionsMenu : GUIMenu
{
    [SerializeField]
    private GUIInteractable videoOptionsButton = null;

    [SerializeField]
    private GUIInteractable soundOptionsButton = null;

    [SerializeField]
    private GUIInteractable inputOptionsButton = null;

    protected override void AttemptInitializeGUIPopup()
    {
        base.AttemptInitializeGUIPopup();
        videoOptionsButton.onClick = VideoOptionsButtonClicked;
        soundOptionsButton.onClick = SoundOptionsButtonClicked;
        inputOptionsButton.onClick = InputOptionsButtonClicked;
    }

    public void Show()
    {
        ShowInternal(null, SystemInputOnly);
    }

    private void VideoOptionsButtonClicked(int playerIndex)
    {
        GUIManager.VideoOptionsMenu.Show();
    }

    private void SoundOptionsButtonClicked(int playerIndex)
    {
        GUIManager.SoundOptionsMenu.Show();
    }

    private void InputOptionsButtonClicked(int playerIndex)
    {
        GUIManager.InputOptionsMenu.Show();
    }

    protected override void BackClicked(int playerIndex)
    {
        GUIManager.MainMenu.Show();
    }
}
