/// <summary>
/// Vehicle-related substance marker, separate from the generic metal vehicle.
/// </summary>
public class TAGSubstanceMetalMotorcycle : TAGSubstanceAbstractVehicleRelated { }
