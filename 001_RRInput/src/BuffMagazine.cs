/// <summary>
/// Names for the buff and debuff states of riders.
/// </summary>
public static class BuffMagazine {

    /// <summary>The capability states of a rider, by buff.</summary>
    public static class CapabilityType {
        /// <summary>No buff or debuff: the rider can do everything.</summary>
        public const RRActor.CapabilityState NONE = RRActor.CapabilityState.NORMAL;
    }
}
