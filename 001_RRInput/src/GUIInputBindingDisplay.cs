using BradaNo.Tools.Input;
using UnityEngine;

/// <summary>
/// Shows one input binding: the key or button sprite, an overlay sprite and the key's text.
/// </summary>
public class GUIInputBindingDisplay : MonoBehaviour
{
    [SerializeField]
    private UISprite backgroundSprite = null;

    [SerializeField]
    private UISprite overlaySprite = null;

    [SerializeField]
    private UILabel overlayLabel = null;

    [SerializeField]
    private GameObject doubleTapIndicator = null;

    public void UpdateDisplay(BindingDisplayInfo displayInfo)
    {
        if (backgroundSprite != null)
        {
            backgroundSprite.spriteName = displayInfo.backgroundSpriteName;
            backgroundSprite.enabled = !string.IsNullOrEmpty(displayInfo.backgroundSpriteName);
        }
        if (overlaySprite != null)
        {
            overlaySprite.spriteName = displayInfo.overlaySpriteName;
            overlaySprite.enabled = !string.IsNullOrEmpty(displayInfo.overlaySpriteName);
        }
        if (overlayLabel != null)
        {
            overlayLabel.text = displayInfo.overlayText;
        }
        if (doubleTapIndicator != null)
        {
            doubleTapIndicator.SetActive(displayInfo.isDoubleTap);
        }
    }
}
