/// <summary>
/// Empty vehicle-related substance marker, distinct from the bike tire type.
/// </summary>
public class TAGSubstanceCarTire : TAGSubstanceAbstractVehicleRelated
{
}
