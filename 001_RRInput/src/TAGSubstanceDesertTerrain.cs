/// <summary>
/// Terrain substance marker; matches checks for TAGSubstanceTerrain as well.
/// </summary>
public class TAGSubstanceDesertTerrain : TAGSubstanceTerrain {}
