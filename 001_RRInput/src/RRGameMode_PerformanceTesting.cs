/// <summary>
/// The debug game mode as the automated performance test runs it (see AutomatedMissionTestLoader); it reports its own
/// type so that missions can leave out what the test scene can't play (ending dialogue).
/// </summary>
public class RRGameMode_PerformanceTesting : RRGameMode_Debug
{
    public override RRGameMode.Type GameType => RRGameMode.Type.PerformanceTesting;
}
