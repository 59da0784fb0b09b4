/// <summary>
/// Abstract group base shared by the desert and snowy terrain markers.
/// </summary>
public abstract class TAGSubstanceTerrain : TAGSubstance
{
}
