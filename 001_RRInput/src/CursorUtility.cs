using UnityEngine;

/// <summary>
/// Decides whether the mouse cursor should be shown or hidden, and if so, whether it should be locked to the window or able to go outside.
/// </summary>
public static class CursorUtility
{
    private static bool visible = true;

    private static CursorLockMode lockState;

    private static bool lastFullscreenState;

    static CursorUtility()
    {
        // Ensure the states are set at least once
        ApplyState();

        MonoBehaviourProxy.onUpdate += Update;
        MonoBehaviourProxy.onApplicationFocus += OnApplicationFocus;
    }

    public static bool Visible { get { return visible; } }

    public static void Initialize()
    {
    }

    public static void SetVisibility(bool isVisible, bool force = false)
    {
        visible = isVisible || (!force && RRDebug.DisableCursorHiding);
        lockState = visible == true ? (Screen.fullScreen == true ? CursorLockMode.Confined : CursorLockMode.None) : CursorLockMode.Locked;

        ApplyState();
    }

    private static void ApplyState()
    {
        Cursor.visible = visible;
        Cursor.lockState = lockState;
    }

    private static void Update()
    {
        // Unity sometimes fails to change the cursor when going from fullscreen to windowed and vice versa, so we recheck whenever the fullscreen state changes
        if (Screen.fullScreen != lastFullscreenState)
        {
            lastFullscreenState = Screen.fullScreen;
            ApplyState();
        }
    }

    private static void OnApplicationFocus(bool focus)
    {
        // Sometimes the cursor will go back to visible when focus is regained, so we need to reset it
        // We do not need to reset it when focus is lost, since the cursor will always be shown when focus is lost anyway
        if (focus == true)
        {
            ApplyState();
        }
    }
}
