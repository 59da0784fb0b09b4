/// <summary>
/// How a mission's spawning relates to the road's alternate paths.
/// </summary>
public static class TrackSpawnManager
{
    /// <summary>
    /// The alternate paths a mission needs, in the mission's own terms (RRMission.AltRouteUseType).
    /// </summary>
    public static class AltTrackPathsNeeded
    {
        /// <summary>The mission keeps to the main route: no alternate path is needed.</summary>
        public const RRMission.AltRouteUseType NONE = RRMission.AltRouteUseType.AlwaysUseMainRoute;
    }
}
