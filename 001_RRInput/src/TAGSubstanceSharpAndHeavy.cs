/// <summary>
/// Melee substance marker with no members beyond its type.
/// </summary>
public class TAGSubstanceSharpAndHeavy : TAGSubstanceAbstractMeleeWpn { }
