/// <summary>
/// Abstract group base for tire, vehicle, motorcycle and cage markers.
/// </summary>
public abstract class TAGSubstanceAbstractVehicleRelated : TAGSubstance { }
