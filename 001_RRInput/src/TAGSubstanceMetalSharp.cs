/// <summary>
/// Melee substance marker, a separate type from the blunt metal marker.
/// </summary>
public class TAGSubstanceMetalSharp : TAGSubstanceAbstractMeleeWpn { }
