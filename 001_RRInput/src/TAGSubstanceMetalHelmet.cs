/// <summary>
/// Direct TAGSubstance marker; not a subtype of the helmet marker.
/// </summary>
public class TAGSubstanceMetalHelmet : TAGSubstance { }
