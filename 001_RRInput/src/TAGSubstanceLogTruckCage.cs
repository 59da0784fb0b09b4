/// <summary>
/// Vehicle-related substance marker with no members of its own.
/// </summary>
public class TAGSubstanceLogTruckCage : TAGSubstanceAbstractVehicleRelated
{
}
