/// <summary>
/// Terrain substance marker, sibling of the desert terrain type.
/// </summary>
public class TAGSubstanceSnowyTerrain : TAGSubstanceTerrain {}
