using System.Globalization;
using UnityEngine;

/// <summary>
/// Extension methods of the game's own.
/// </summary>
public static class RRExtensionMethods
{
    /// <summary>
    /// Plays the source if there is one (a missing source in the Inspector is skipped). A source already playing
    /// goes on unless <paramref name="restartIfPlaying"/> starts it over.
    /// </summary>
    public static void RRPlay(this AudioSource audioSource, bool restartIfPlaying = false)
    {
        if (audioSource == null)
        {
            return;
        }

        if (audioSource.isPlaying && !restartIfPlaying)
        {
            return;
        }

        audioSource.Play();
    }

    /// <summary>
    /// Whether the culture shows the time of day on a 24-hour clock.
    /// </summary>
    public static bool Is24HourTime(this CultureInfo culture)
    {
        return culture.DateTimeFormat.ShortTimePattern.Contains("H");
    }
}
