/// <summary>
/// Vehicle-related substance marker; empty, matched by its type alone.
/// </summary>
public class TAGSubstanceBikeTire : TAGSubstanceAbstractVehicleRelated
{
}
