/// <summary>
/// The medal a quick race finish earns.
/// </summary>
public enum QuickRaceTrophy
{
    Gold,
    Silver,
    Bronze
}
