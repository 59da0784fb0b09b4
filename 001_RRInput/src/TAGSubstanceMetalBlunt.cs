/// <summary>
/// Melee substance marker; distinct from the sharp metal variant.
/// </summary>
public class TAGSubstanceMetalBlunt : TAGSubstanceAbstractMeleeWpn { }
