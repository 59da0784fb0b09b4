/// <summary>
/// Vehicle-related substance marker; empty apart from its inheritance chain.
/// </summary>
public class TAGSubstanceMetalVehicle : TAGSubstanceAbstractVehicleRelated { }
