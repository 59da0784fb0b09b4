using System;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Multi-monitor play (one player per display): activating another display takes the focus away from the game's
/// window, so input and streaming software lose it. This gives the focus back.
/// </summary>
public static class MultiMonitorUtility
{
    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    private static extern IntPtr FindWindow(string className, string windowName);

    [DllImport("user32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool SetForegroundWindow(IntPtr window);

    /// <summary>
    /// Brings the game's main window (titled with the product name) back to the front. Windows only: elsewhere the
    /// window manager keeps the focus on the game.
    /// </summary>
    public static void SetFocusOnWindowForStreaming()
    {
        if (Application.platform != RuntimePlatform.WindowsPlayer)
        {
            return;
        }

        IntPtr window = FindWindow(null, Application.productName);
        if (window == IntPtr.Zero || !SetForegroundWindow(window))
        {
            BradaNo.Tools.PDLogger.LogWarningFormat("Unable to focus the window '{0}'.", Application.productName);
        }
    }
}
