/*
 * Timing of online crashes and falls: how long a client waits before it simulates a crash it was told about, the
 * set-up time of that simulation, and how long a fall off the bike takes to fade out and back in.
 */
public static class MultiplayerManager
{
    /// <summary>Seconds a client waits before simulating another player's crash, so the crash lines up with the network delay.</summary>
    public const float ClientCrashSimulationDelay = 0.1f;

    /// <summary>Seconds the crash simulation uses to put the bike where the crash began.</summary>
    public const float ClientCrashSimulationSetupWait = 0.2f;

    /// <summary>Seconds of the fade when an online player falls off and is put back.</summary>
    public const float PlayerFallTransitionTime = 1f;
}
