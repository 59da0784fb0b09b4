/// <summary>
/// Which roads of the scene a road selector offers.
/// </summary>
public enum RoadSelection
{
    All,
    AlternatePaths
}
